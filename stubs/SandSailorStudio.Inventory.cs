// Stand-in for the game's inventory types, with the members that the plug-in, its example and its tests use.
using System.Runtime.CompilerServices;
using Il2CppInterop.Runtime.InteropTypes;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using UnityEngine;

namespace SandSailorStudio.Inventory;

public class ItemContainerComponent : MonoBehaviour
{
    public ItemContainer container;

    // Does nothing of its own: the plug-in's patches wrap it. Kept out of callers so the patches always run.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize()
    {
    }
}

public class ItemContainer : Il2CppObjectBase
{
    public ItemContainerType containerType;
    public ScriptableObject itemConfig;
}

public class ItemContainerType : ScriptableObject
{
    public Il2CppReferenceArray<StorageClassData> storageClasses;

    public class StorageClassData : Il2CppObjectBase
    {
        public ScriptableObject storageClass;
        public int stackSize;
    }
}
