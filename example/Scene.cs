/*
 * Builds test scenes. A vehicle is a GameObject carrying CartStructure. A container is a child
 * GameObject whose ItemContainerComponent holds a new ItemContainerType and an item config, both
 * named like the object, with one storage class per given stack size, in order. StackSizes reads
 * the sizes back through the container's current type. Each call makes a fresh type, so containers
 * share one only where a caller assigns it.
 */
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using SandSailorStudio.Inventory;
using SSSGame;
using UnityEngine;

namespace StackStorageAuthority;

// Builds what the game would: a vehicle, and a container under a parent whose item config and container type
// carry the given name.
internal static class Scene
{
    internal static GameObject Vehicle(string name)
    {
        GameObject vehicle = new GameObject(name);
        vehicle.AddComponent<CartStructure>();
        return vehicle;
    }

    internal static ItemContainerComponent Container(GameObject parent, string name, params int[] stackSizes)
    {
        ItemContainerType type = new ItemContainerType();
        type.name = name;
        // Calling with no stack sizes gives an empty storageClasses array, not null.
        type.storageClasses = new Il2CppReferenceArray<ItemContainerType.StorageClassData>(stackSizes.Length);
        for (int i = 0; i < stackSizes.Length; i++)
        {
            type.storageClasses[i] = new ItemContainerType.StorageClassData();
            type.storageClasses[i].stackSize = stackSizes[i];
        }
        // Parenting to the given object is what lets GetComponentInParent walk up from the
        // component to a vehicle's CartStructure.
        ItemContainerComponent component = new GameObject(name, parent).AddComponent<ItemContainerComponent>();
        component.container = new ItemContainer();
        component.container.containerType = type;
        component.container.itemConfig = new ScriptableObject();
        component.container.itemConfig.name = name;
        return component;
    }

    internal static int[] StackSizes(ItemContainerComponent component)
    {
        Il2CppReferenceArray<ItemContainerType.StorageClassData> classes = component.container.containerType.storageClasses;
        int[] sizes = new int[classes.Length];
        for (int i = 0; i < sizes.Length; i++) sizes[i] = classes[i].stackSize;
        return sizes;
    }
}
