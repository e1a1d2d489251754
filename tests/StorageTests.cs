/*
 * Checks stack sizes after Initialize against the shared fixture's settings: Small 3, Medium 10,
 * Large 4, Cart 5 and Sled 2. Building containers are scaled by their item config name, and
 * vehicle containers by their container type and stack size. Every class joins the Plugin
 * collection, so all share the loaded plug-in and none runs alongside a test that changes a
 * setting or captures the console.
 */
using System;
using SandSailorStudio.Inventory;
using UnityEngine;
using Xunit;

namespace StackStorageAuthority.Tests;

[Collection("Plugin")]
public sealed class BuildingStorageTests
{
    [Fact]
    public void InitializeScalesFromTheFirstSeenOriginal()
    {
        ItemContainerComponent seeds = Scene.Container(new GameObject("Storehouse"), "Storage_Seeds", 20, 1);
        // A second call still gives 60 and 3, not 180 and 9: the factor of 3 applies to the
        // original 20 and 1 each time and never compounds.
        Assert.Equal(new[] { 60, 3 }, Host.Initialize(seeds));
        Assert.Equal(new[] { 60, 3 }, Host.Initialize(seeds));
    }

    [Fact]
    public void ContainersSharingATypeKeepTheirOwnLimitsAndLeaveTheTypeToCarts()
    {
        GameObject building = new GameObject("Storehouse");
        ItemContainerComponent seeds = Scene.Container(building, "Storage_Seeds", 20);
        ItemContainerComponent stone = Scene.Container(building, "Storage_Stone_Raw", 20);
        ItemContainerComponent cart = Scene.Container(Scene.Vehicle("Cart"), "Cart_MediumItems", 20);
        // All three containers share one type. Stone's 80 is 20 × 4 from the original, not from
        // seeds' 60, and seeds still reads 60. The cart's 1000 is 20 × 10 × 5, so the building
        // calls left the shared 20 untouched.
        seeds.container.containerType = stone.container.containerType = cart.container.containerType;
        Host.Initialize(seeds);
        Assert.Equal(new[] { 80 }, Host.Initialize(stone));
        Assert.Equal(new[] { 60 }, Scene.StackSizes(seeds));
        Assert.Equal(new[] { 1000 }, Host.Initialize(cart));
    }

    [Theory]
    [InlineData("Storage_Wood_LongSticks", 20, 200)]
    [InlineData("Storage_Stone_Raw", 20, 80)]
    [InlineData("Storage_WarehouseJotunBlood", 1, 31)]
    [InlineData("storage_seeds", 20, 20)]
    [InlineData("Storage_Unknown", 20, 20)]
    public void ItemConfigNameChoosesTheFirstMatchingList(string name, int original, int expected)
    {
        // The factors 10, 4 and 3 match the Medium, Large and Small settings. The lower-case name
        // and the unknown name both keep 20, so name matching is case sensitive.
        Assert.Equal(new[] { expected }, Host.Initialize(Scene.Container(new GameObject("Storehouse"), name, original)));
    }

    [Fact]
    public void ContainerWithoutItemConfigKeepsItsSizes()
    {
        ItemContainerComponent component = Scene.Container(new GameObject("Storehouse"), "Storage_Seeds", 20);
        component.container.itemConfig = null;
        Assert.Equal(new[] { 20 }, Host.Initialize(component));
    }

    [Fact]
    public void OverflowingStackSizeThrows()
    {
        ItemContainerComponent component = Scene.Container(new GameObject("Storehouse"), "Storage_Seeds", int.MaxValue / 2);
        // 1073741823 × 3 exceeds int.MaxValue, and Initialize throws OverflowException instead of
        // wrapping to a negative size.
        Assert.Throws<OverflowException>(() => component.Initialize());
    }
}

[Collection("Plugin")]
public sealed class VehicleStorageTests
{
    [Theory]
    [InlineData("Cart_Wooden", 1000)]
    [InlineData("Sled_Wooden", 400)]
    public void InitializeGivesTheContainerAScaledCopyAndNoBuildingRules(string vehicle, int expected)
    {
        ItemContainerComponent component = Scene.Container(Scene.Vehicle(vehicle), "Vehicle_MediumItems", 20);
        // The config is renamed to a building config whose factor is 3, yet the result is 20 × 10
        // × 5 for the cart and 20 × 10 × 2 for the sled. Building name rules are therefore skipped
        // under a vehicle.
        component.container.itemConfig.name = "Storage_Seeds";
        string log = Host.Capture(() => component.Initialize());
        Assert.Equal(new[] { expected }, Scene.StackSizes(component));
        Assert.Contains("Vehicle limits applied: " + vehicle + ", Vehicle_MediumItems, multiplier ", log);
    }

    [Theory]
    [InlineData("Cart_SmallItems", 1, 50)]
    [InlineData("Cart_SmallItems", 10, 50)]
    [InlineData("Cart_LargeItems", 4, 20)]
    [InlineData("Cart_MediumItems", -1, -1)]
    [InlineData("Cart_MediumItems", int.MaxValue, int.MaxValue)]
    [InlineData("Cart_Tools", 20, 20)]
    public void ContainerTypeAndStackSizeChooseTheFactor(string type, int original, int expected)
    {
        // Cart_SmallItems reaches 50 from both 1 and 10, so stack size as well as type picks the
        // factor. Large gives 20 × 5. Both -1 and int.MaxValue come back unchanged with no
        // overflow, and an unlisted type keeps 20.
        Assert.Equal(new[] { expected }, Host.Initialize(Scene.Container(Scene.Vehicle("Cart"), type, original)));
    }

    [Theory]
    [InlineData(0, 200)]
    [InlineData(1000, 20000)]
    public void MultiplierIsClampedTo1Through100(int setting, int expected)
    {
        // CartMultiplier is static and read by other tests, so it is restored in finally even when
        // the assertion fails. Setting 0 acts as 1 (20 × 10 × 1 = 200), and 1000 acts as 100
        // (20000).
        int saved = Plugin.CartMultiplier.Value;
        Plugin.CartMultiplier.Value = setting;
        try { Assert.Equal(new[] { expected }, Host.Initialize(Scene.Container(Scene.Vehicle("Cart"), "Cart_MediumItems", 20))); }
        finally { Plugin.CartMultiplier.Value = saved; }
    }

    [Fact]
    public void VehicleThatIsNeitherCartNorSledKeepsItsSizes()
    {
        // A Wagon still carries a CartStructure but is neither a cart nor a sled, and its
        // Storage_Seeds config is not scaled either.
        Assert.Equal(new[] { 20 }, Host.Initialize(Scene.Container(Scene.Vehicle("Wagon"), "Storage_Seeds", 20)));
    }

    [Fact]
    public void SharedTypeIsLeftAloneAndEachContainerCopiesItOnce()
    {
        GameObject cart = Scene.Vehicle("Cart");
        ItemContainerComponent first = Scene.Container(cart, "Cart_MediumItems", 20);
        ItemContainerComponent second = Scene.Container(cart, "Cart_MediumItems", 20);
        ItemContainerType original = first.container.containerType;
        second.container.containerType = original;
        // The first call swaps in a copy. A repeat keeps that same copy at 1000 rather than
        // scaling it again, the second container gets a copy of its own, and the shared original
        // stays at 20.
        Host.Initialize(first);
        ItemContainerType copy = first.container.containerType;
        Assert.Equal(new[] { 1000 }, Host.Initialize(first));
        Assert.Same(copy, first.container.containerType);
        Assert.Equal(new[] { 1000 }, Host.Initialize(second));
        Assert.NotSame(copy, second.container.containerType);
        Assert.Equal(20, original.storageClasses[0].stackSize);
    }
}
