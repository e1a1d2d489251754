// Stand-in for BepInEx's log source: each message goes to the console under the source's name.
using System;

namespace BepInEx.Logging;

public sealed class ManualLogSource
{
    private readonly string sourceName;

    public ManualLogSource(string sourceName) { this.sourceName = sourceName; }

    public void LogInfo(object data) { Console.WriteLine("[Info   :" + sourceName + "] " + data); }
}
