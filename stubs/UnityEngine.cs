// Stand-in for the Unity engine: only the members called here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    /// <summary>
    /// This stub only tests for null, while Unity also treats a destroyed object as false.
    /// </summary>
    public static implicit operator bool(Object o) => o != null;
    /// <summary>
    /// The body is empty here, while in Unity it keeps the object alive across scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }
}

public class Component : Object
{
    public GameObject gameObject;
    public GameObject transform => gameObject;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component { }

// Here a GameObject is its own transform.
public class GameObject : Object
{
    List<Component> components = new();
    List<GameObject> children = new();
    public Vector3 localPosition;
    public GameObject transform => this;
    public void SetParent(GameObject parent) => parent.children.Add(this);
    public GameObject(string name) => this.name = name;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type, true);
        component.gameObject = this;
        components.Add(component);
        Call(component, "Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// includeInactive is ignored because this stub has no inactive objects, while Unity skips
    /// inactive children unless it is true.
    /// </summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive) =>
        components.OfType<T>().Concat(children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();

    public void SendMessage(string methodName) => components.ForEach(c => Call(c, methodName));

    static void Call(Component c, string method) =>
        c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
}

public struct Vector3 { public float x, y, z; }

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Max(float a, float b) => Math.Max(a, b);
}

public static class Time { public static float time; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine(message);
}

public class Shader : Object
{
    public static Dictionary<string, Shader> Loaded = new();
    public static Shader Find(string name) => Loaded.TryGetValue(name, out var shader) ? shader : null;
}

public class Material : Object { public Shader shader; }

public class Renderer : Component { public Material[] sharedMaterials; }

// A bundle here is a text file, one asset a line: "<TypeName> <name>".
public class AssetBundle
{
    string[] lines;
    public static AssetBundle LoadFromFile(string path) => new() { lines = File.ReadAllLines(path) };

    public T[] LoadAllAssets<T>() where T : Object, new() =>
        lines.Select(l => l.Split(new[] { ' ' }, 2)).Where(p => p[0] == typeof(T).Name).Select(p => new T { name = p[1] }).ToArray();
}

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class MinAttribute : Attribute { public MinAttribute(float min) { } }
