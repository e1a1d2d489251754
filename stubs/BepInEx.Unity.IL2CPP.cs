// Stand-in for BepInEx's IL2CPP plug-in base: the log is named after the plug-in, and the config file is
// BepInEx/config/<GUID>.cfg under the working directory.
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx.Unity.IL2CPP;

public abstract class BasePlugin
{
    protected BasePlugin()
    {
        BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
        Log = new ManualLogSource(info.Name);
        Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
    }

    public ManualLogSource Log { get; }
    public ConfigFile Config { get; }

    public abstract void Load();
}
