/*
 * Acts as loader and game for a console run: loads the plug-in, builds a storehouse, a cart and a
 * sled with named containers, and initializes each one, printing the parent, the container and the
 * stack sizes before and after each call.
 */
using System;
using SandSailorStudio.Inventory;
using UnityEngine;

namespace StackStorageAuthority;

// Plays the host's part: the mod loader loads the plug-in, then the game initializes the containers of a
// storage building, a cart and a sled.
internal static class Program
{
    private static void Main()
    {
        new Plugin().Load();
        GameObject building = new GameObject("Storehouse");
        ItemContainerComponent seeds = Scene.Container(building, "Storage_Seeds", 20, 1);
        Initialize(seeds);
        // The same seeds container is initialized twice, so the second printed line shows what a
        // repeat call does to sizes that were already handled.
        Initialize(seeds);
        Initialize(Scene.Container(building, "Storage_WarehouseJotunBlood", 1));
        Initialize(Scene.Container(building, "Storage_Unknown", 20, 1));
        GameObject cart = Scene.Vehicle("Cart_Wooden");
        Initialize(Scene.Container(cart, "Cart_MediumItems", 20));
        Initialize(Scene.Container(cart, "Cart_SmallItems", 1, 10));
        Initialize(Scene.Container(cart, "Cart_LargeItems", 4));
        Initialize(Scene.Container(Scene.Vehicle("Sled_Wooden"), "Sled_MediumItems", 20));
    }

    private static void Initialize(ItemContainerComponent component)
    {
        // StackSizes reads the container's type at call time, so the before list must be built
        // ahead of Initialize.
        string before = string.Join(", ", Scene.StackSizes(component));
        component.Initialize();
        Console.WriteLine(component.gameObject.parent.name + ", " + component.gameObject.name + ": " + before + " -> " + string.Join(", ", Scene.StackSizes(component)));
    }
}
