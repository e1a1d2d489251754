/*
 * Gives cart and sled containers their own container-type copy with stack sizes scaled by the
 * vehicle multipliers. It runs before and after each Initialize. A dictionary of copies keeps a
 * container from being scaled twice.
 */
using System.Collections.Generic;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using SandSailorStudio.Inventory;
using SSSGame;
using UnityEngine;

namespace StackStorageAuthority;

internal static class VehicleRules
{
    private static readonly Dictionary<nint, ItemContainerType> Copies = new Dictionary<nint, ItemContainerType>();

    /// <summary>
    /// Returns false only when no CartStructure parent is found; every other path returns true.
    /// </summary>
    internal static bool Apply(ItemContainerComponent component)
    {
        CartStructure cart = component.GetComponentInParent<CartStructure>();
        if (cart == null) return false;
        string name = cart.gameObject.name;
        // Sled is tested first, so a name containing both words uses the sled multiplier.
        bool isSled = name.Contains("Sled");
        if (!isSled && !name.Contains("Cart")) return true;
        ItemContainer container = component.container;
        if (container == null || container.containerType == null) return true;
        ItemContainerType original = container.containerType;
        // The container already holds a copy made here, as when the postfix runs after the prefix.
        if (Copies.ContainsKey(original.Pointer)) return true;
        Il2CppReferenceArray<ItemContainerType.StorageClassData> sourceClasses = original.storageClasses;
        if (sourceClasses == null) return true;
        int multiplier = Mathf.Clamp(isSled ? Plugin.SledMultiplier.Value : Plugin.CartMultiplier.Value, 1, 100);
        bool medium = original.name.Contains("MediumItems");
        bool small = original.name.Contains("SmallItems");
        if (!medium && !small && !original.name.Contains("LargeItems")) return true;
        ItemContainerType copy = Object.Instantiate(original);
        Il2CppReferenceArray<ItemContainerType.StorageClassData> copiedClasses = new Il2CppReferenceArray<ItemContainerType.StorageClassData>(sourceClasses.Length);
        for (int i = 0; i < sourceClasses.Length; i++)
        {
            ItemContainerType.StorageClassData source = sourceClasses[i];
            if (source == null) continue;
            // Because && binds tighter than ||, medium types get ten times the multiplier, and
            // small types get it only for size-1 entries. With a cart multiplier of 5, a medium
            // size of 4 gives 200.
            long factor = multiplier * (medium || small && source.stackSize == 1 ? 10L : 1L);
            ItemContainerType.StorageClassData data = new ItemContainerType.StorageClassData();
            data.storageClass = source.storageClass;
            // Sizes of zero or less are copied unchanged, and the long product is capped at
            // int.MaxValue before the cast.
            data.stackSize = source.stackSize <= 0 ? source.stackSize : (int)System.Math.Min(int.MaxValue, source.stackSize * factor);
            copiedClasses[i] = data;
        }
        copy.storageClasses = copiedClasses;
        container.containerType = copy;
        Copies.Add(copy.Pointer, copy);
        Plugin.Log.LogInfo("Vehicle limits applied: " + name + ", " + original.name + ", multiplier " + multiplier);
        return true;
    }
}

[HarmonyPatch(typeof(ItemContainerComponent), nameof(ItemContainerComponent.Initialize))]
internal static class VehicleInitializePatch
{
    [HarmonyPrefix]
    private static void Prefix(ItemContainerComponent __instance) { if (__instance != null) VehicleRules.Apply(__instance); }
}
