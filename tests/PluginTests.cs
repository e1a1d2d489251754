using System;
using System.IO;
using SandSailorStudio.Inventory;
using Xunit;

namespace StackStorageAuthority.Tests;

// The loader's part, once for the whole run: writes the plug-in's settings file, then loads the plug-in.
public sealed class LoadedPlugin
{
    public LoadedPlugin()
    {
        string folder = Path.Combine("BepInEx", "config");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, Plugin.PluginGuid + ".cfg"), "[General]\n# Small and Medium Items keep their defaults.\nLarge Items = 4\n[Vehicles]\nSled Multiplier = 2\n");
        Output = Host.Capture(() => new Plugin().Load());
    }

    public string Output { get; }
}

// One collection, so that no two tests that change a setting or read the console run at once.
[CollectionDefinition("Plugin")]
public sealed class PluginCollection : ICollectionFixture<LoadedPlugin>
{
}

internal static class Host
{
    internal static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    internal static int[] Initialize(ItemContainerComponent component)
    {
        component.Initialize();
        return Scene.StackSizes(component);
    }
}

[Collection("Plugin")]
public sealed class LoadTests
{
    private readonly LoadedPlugin loaded;

    public LoadTests(LoadedPlugin loaded) { this.loaded = loaded; }

    [Fact]
    public void LoadBindsSettingsFromTheConfigFileOrTheirDefaults()
    {
        Assert.Equal(new[] { 3, 10, 4, 5, 2 }, new[] { Plugin.SmallMultiplier.Value, Plugin.MediumMultiplier.Value, Plugin.LargeMultiplier.Value, Plugin.CartMultiplier.Value, Plugin.SledMultiplier.Value });
        Assert.Contains("[Info   :StackStorageAuthority] Loaded. ", loaded.Output);
    }
}
