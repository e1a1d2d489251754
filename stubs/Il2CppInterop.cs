// Stand-in for Il2CppInterop's base of every game object: each object has a Pointer of its own, as a
// native object would.
using System.Threading;

namespace Il2CppInterop.Runtime.InteropTypes;

public class Il2CppObjectBase
{
    private static long lastPointer;

    public nint Pointer { get; internal set; } = NewPointer();

    internal static nint NewPointer() => (nint)Interlocked.Increment(ref lastPointer);
}
