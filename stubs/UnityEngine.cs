// Stand-in for the Unity engine: named objects and their copies, game objects under a parent, and their
// components.
using System.Collections.Generic;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine;

public class Object : Il2CppObjectBase
{
    public string name { get; set; }

    public static T Instantiate<T>(T original) where T : Object
    {
        // The copy keeps the original's name, whereas Unity's Instantiate appends "(Clone)" to it.
        T copy = (T)original.MemberwiseClone();
        copy.Pointer = NewPointer();
        return copy;
    }
}

public class ScriptableObject : Object
{
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name, GameObject parent = null)
    {
        this.name = name;
        this.parent = parent;
    }

    public GameObject parent { get; }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T();
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public T GetComponentInParent<T>() where T : Component
    {
        for (GameObject current = gameObject; current != null; current = current.parent)
            foreach (Component component in current.components) if (component is T found) return found;
        return null;
    }
}

public class MonoBehaviour : Component
{
}

public static class Mathf
{
    public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
}
