// Stand-in for Il2CppInterop's array of game objects, kept in a managed array.
namespace Il2CppInterop.Runtime.InteropTypes.Arrays;

public sealed class Il2CppReferenceArray<T> : Il2CppObjectBase where T : Il2CppObjectBase
{
    private readonly T[] items;

    public Il2CppReferenceArray(long size) { items = new T[size]; }

    public int Length => items.Length;

    public T this[int index] { get => items[index]; set => items[index] = value; }
}
