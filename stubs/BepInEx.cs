// Stand-in for the BepInEx mod loader's plug-in attribute.
using System;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public sealed class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version)
    {
        this.GUID = GUID;
        this.Name = Name;
    }

    public string GUID { get; }
    public string Name { get; }
}
