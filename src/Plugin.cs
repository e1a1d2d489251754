/*
 * Raises storage stack limits when containers initialize, using multipliers from the plugin
 * configuration. Load binds the settings and applies the Harmony patches. After each
 * ItemContainerComponent.Initialize, the postfix first passes the component to VehicleRules, and
 * only components without a cart parent get building rules. For those, StorageRules picks a size
 * from the container's item config name, and the container gets a private copy of its container
 * type. Each storage class's size is recomputed from the first size recorded for it, so
 * initializing again never compounds.
 */
using System.Collections;
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Unity.IL2CPP;
using HarmonyLib;
using Il2CppInterop.Runtime.InteropTypes.Arrays;
using SandSailorStudio.Inventory;
using UnityEngine;

namespace StackStorageAuthority;

/// <summary>
/// The static config entries are set in Load and read by the patches on every Initialize, so a
/// changed value applies at the next Initialize.
/// </summary>
[BepInPlugin(PluginGuid, PluginName, PluginVersion)]
public sealed class Plugin : BasePlugin
{
    internal const string PluginGuid = "jdoe.ASKA.StackStorageAuthority";
    internal const string PluginName = "StackStorageAuthority";
    internal const string PluginVersion = "0.2.0";
    internal static ManualLogSource Log = null!;
    internal static ConfigEntry<int> SmallMultiplier = null!;
    internal static ConfigEntry<int> MediumMultiplier = null!;
    internal static ConfigEntry<int> LargeMultiplier = null!;
    internal static ConfigEntry<int> CartMultiplier = null!;
    internal static ConfigEntry<int> SledMultiplier = null!;

    public override void Load()
    {
        Log = base.Log;
        SmallMultiplier = Config.Bind("General", "Small Items", 3, "Multiplier for small-item building storage.");
        MediumMultiplier = Config.Bind("General", "Medium Items", 10, "Multiplier for medium-item building storage.");
        LargeMultiplier = Config.Bind("General", "Large Items", 5, "Multiplier for large-item building storage.");
        CartMultiplier = Config.Bind("Vehicles", "Cart Multiplier", 5, "Cart stack multiplier; use identical settings on both peers.");
        SledMultiplier = Config.Bind("Vehicles", "Sled Multiplier", 3, "Sled stack multiplier; use identical settings on both peers.");
        // Applies every Harmony patch class in this assembly, including both Initialize patches on
        // ItemContainerComponent.
        new Harmony(PluginGuid).PatchAll();
        Log.LogInfo("Loaded. Disable ExpandedBuildingStorage and ExpandedCartStorage. Buildings, carts and sleds enabled; multiplayer validation required.");
    }
}

/// <summary>
/// Maps an item config name to a stack size, matching names exactly and case-sensitively.
/// </summary>
internal static class StorageRules
{
    private static readonly string[] Small =
    {
        "Storage_Seeds","Storage_FoodFarm","Storage_Wood_Fibers","Fishing_Baits","Storage_FoodAll",
        "Storage_AllNonFood","Storage_WorkshopSmallItems","Storage_Vegetables","Storage_Fruits",
        "Storage_GathererMaterials","Storage_Leather_Scraps","Storage_Food_RawRedMeat_Bone",
        "Storage_WarehouseResin","Storage_StoneAndMetal_Small","Storage_Food_WarehouseCheese",
        "Storage_CoalMakerPile_Output","Storage_Food_Cooked","Storage_WarehouseCrawlerResources",
        "Storage_WarehouseDye","Storage_WarehouseSmallCraftingMaterials","Storage_WarehouseFoodSilo",
        "Storage_Wood_FibersResinConeReedsSeeds","Storage_WorkshopSmallItems_L1","Storage_WorkshopLinenThread",
        "Storage_Crawler_Resources","Storage_StoneAndMetalAndBlood_Small",
    };
    /// <summary>
    /// Medium is tested before Large, so a name found in both lists gets the medium multiplier.
    /// </summary>
    private static readonly string[] Medium =
    {
        "Storage_Wood_Bark","Storage_Wood_Sticks","Storage_Wood_Firewood","Storage_Wood_Thatch",
        "Storage_Wood_LongSticks","Fishing_WoodRodFishes","Storage_FurnitureFireWood","Storage_Horns",
        "Storage_Leather_HidePelt_T2","Storage_Food_SmolkrPenHorns","Storage_Arrows",
        "Storage_ClothingMaterials","Storage_WorkshopMediumItems_L1","Storage_Leather_HidePelt_T1",
        "Storage_Leather_CuredHidePeltT1","Storage_Leather_CuredHidePeltT2","Storage_WorkshopLinen",
    };
    private static readonly string[] Large =
    {
        "Storage_Food_DeerLeg","Storage_Stone_Raw","Storage_Carpenter_LargeOutput","Storage_Carpenter_LongOutput",
        "Storage_ExplodingSack","Storage_Wood_Timber","Storage_Wood_LongSticks","Storage_Wood_LongSticksL0",
        "Storage_Wood_HardWoodLog","Storage_Wood_HardWoodLongSticks",
    };
    /// <summary>
    /// These names are raised by adding rather than multiplying, and they are checked before the
    /// other lists.
    /// </summary>
    private static readonly string[] SingleSmall =
    {
        "Storage_WarehouseJotunBlood","Warehouse_Storage_OreBloom","Storage_Carpenter_SmallOutput","Storage_Bloomery_Ore_L1",
    };
    /// <summary>
    /// Returns original for a null container, a missing item config or an unlisted name. With the
    /// defaults, a Small name with 20 gives 60, and a SingleSmall name with 1 gives 1 + 10 * 3 =
    /// 31. The checked arithmetic throws OverflowException instead of wrapping.
    /// </summary>
    internal static int StackSizeFor(ItemContainer container, int original)
    {
        if (container == null || container.itemConfig == null) return original;
        string id = container.itemConfig.name;
        if (Matches(SingleSmall, id)) return checked(original + 10 * Plugin.SmallMultiplier.Value);
        if (Matches(Small, id)) return checked(original * Plugin.SmallMultiplier.Value);
        if (Matches(Medium, id)) return checked(original * Plugin.MediumMultiplier.Value);
        if (Matches(Large, id)) return checked(original * Plugin.LargeMultiplier.Value);
        return original;
    }
    private static bool Matches(string[] names, string value) { foreach (string name in names) if (string.Equals(name, value, System.StringComparison.Ordinal)) return true; return false; }
}

[HarmonyPatch(typeof(ItemContainerComponent), nameof(ItemContainerComponent.Initialize))]
internal static class ItemContainerComponentInitializePatch
{
    /// <summary>
    /// Keyed by the native pointer of each storage-class entry, holding its first-seen stack size,
    /// so Initialize running again on an entry scales from the stored value instead of
    /// multiplying an already raised one.
    /// </summary>
    private static readonly Hashtable OriginalStackSizes = new Hashtable();
    /// <summary>
    /// Pointers of container-type copies made here; a container already holding one of these is not
    /// copied again.
    /// </summary>
    private static readonly HashSet<nint> Copies = new HashSet<nint>();
    [HarmonyPostfix]
    private static void Postfix(ItemContainerComponent __instance)
    {
        if (__instance == null || __instance.container == null) return;
        // Apply returns true for any component under a CartStructure, even when it changed
        // nothing, so cart components never receive building rules.
        if (VehicleRules.Apply(__instance)) return;
        ItemContainerType containerType = __instance.container.containerType;
        if (containerType == null || containerType.storageClasses == null) return;
        Il2CppReferenceArray<ItemContainerType.StorageClassData> classes = containerType.storageClasses;
        // A container whose limits change scales its own copy of the type, so the shared asset keeps
        // its original limits for containers with other item names and for carts. A size of 1 left
        // unchanged means every size is left unchanged.
        if (!Copies.Contains(containerType.Pointer) && StorageRules.StackSizeFor(__instance.container, 1) != 1)
        {
            // The copy gets a new array of new StorageClassData objects holding the same class and
            // size, so the loop below changes only this copy's entries. Null entries stay null.
            ItemContainerType copy = Object.Instantiate(containerType);
            copy.storageClasses = new Il2CppReferenceArray<ItemContainerType.StorageClassData>(classes.Length);
            for (int i = 0; i < classes.Length; i++)
            {
                if (classes[i] == null) continue;
                copy.storageClasses[i] = new ItemContainerType.StorageClassData();
                copy.storageClasses[i].storageClass = classes[i].storageClass;
                copy.storageClasses[i].stackSize = classes[i].stackSize;
            }
            // A later Initialize on this container finds the copy's pointer in Copies and skips
            // this block.
            __instance.container.containerType = copy;
            Copies.Add(copy.Pointer);
            classes = copy.storageClasses;
        }
        for (int i = 0; i < classes.Length; i++)
        {
            ItemContainerType.StorageClassData data = classes[i];
            if (data == null) continue;
            nint key = data.Pointer;
            // Hashtable returns null for a missing key, so the first visit records the current
            // size. For a fresh copy, that is the size copied from the original asset.
            object stored = OriginalStackSizes[key];
            int originalStackSize;
            if (stored == null)
            {
                originalStackSize = data.stackSize;
                OriginalStackSizes[key] = originalStackSize;
            }
            else originalStackSize = (int)stored;
            // Always scaled from the recorded size: a recorded 20 with a small multiplier of 3
            // gives 60 on every run, not 180 on the second.
            data.stackSize = StorageRules.StackSizeFor(__instance.container, originalStackSize);
        }
    }
}
