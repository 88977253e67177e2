// A plain stand-in for the Unity engine, which these machines lack: only what src/ and the example
// call, and Engine.Step, one frame: Awake and Start, OnTriggerEnter2D, FixedUpdate, Update, Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    /// <summary>
    /// Only a null check; Unity's conversion is also false for a destroyed object.
    /// </summary>
    public static implicit operator bool(Object o) => o != null;
    /// <summary>
    /// Takes only GameObjects: a component passed here throws, while Unity destroys just that
    /// component.
    /// </summary>
    public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);
    // A copy is active, even of an inactive prefab, and holds copies of its components.
    public static T Instantiate<T>(T original) where T : Object
    {
        var o = original as GameObject;
        var c = new GameObject(o.name) { tag = o.tag, layer = o.layer };
        c.transform.position = o.transform.position;
        foreach (var k in o.components.Skip(1)) c.components.Add(k.CopyTo(c));
        return c as T;
    }
}

public static class Engine
{
    internal static List<GameObject> objects = new(), doomed = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Reset() => objects.Clear();
    internal static List<T> All<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToList();
    static void SendAll(string message) { foreach (var b in All<MonoBehaviour>()) if (b.started) b.Send(message); }

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        var fresh = All<MonoBehaviour>().Where(b => !b.started).ToList();
        foreach (var b in fresh) b.Send("Awake");
        foreach (var b in fresh) { b.started = true; b.Send("Start"); }
        var colliders = All<Collider2D>();
        // No Rigidbody2D is needed, unlike Unity, and these messages come before FixedUpdate
        // rather than after; no OnTriggerExit2D is sent.
        var overlapping = colliders.SelectMany(a => colliders.Where(b => a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b)), (a, b) => (a, b)).ToHashSet();
        foreach (var (a, b) in overlapping.Except(touching))
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>()) m.Send("OnTriggerEnter2D", b);
        touching = overlapping;
        SendAll("FixedUpdate");
        SendAll("Update");
        foreach (var o in doomed) { Remove(o); o.transform.SetParent(null); }
        doomed.Clear();
    }

    static void Remove(GameObject o)
    {
        objects.Remove(o);
        foreach (var child in o.transform.children) Remove(child.gameObject);
    }
}

public class GameObject : Object
{
    public string tag;
    public int layer;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Only sets the flag: no OnEnable or OnDisable, and children of an inactive object stay
    /// active, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.activeSelf && o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject o)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = o;
        if (c is MonoBehaviour b) b.started = false;
        return c;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
    internal void Send(string message, params object[] args) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Transform parent;
    internal List<Transform> children = new();

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        // Parent rotation and scale are ignored; Unity applies them.
        set => localPosition = parent == null ? value : value - parent.position;
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Transform FindChild(string name) => children.Find(t => t.gameObject.name == name);

    public void SetParent(Transform p)
    {
        var keep = position;
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
        position = keep;
    }
}

public record struct Vector2(float x, float y);
public record struct Bounds(Vector3 size);
public record struct LayerMask(int value);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 down => new(0, -1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var d = target - current;
        float length = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
    }
}

public class Sprite { public Bounds bounds; }
public class Camera : Component { public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
public class Animator : Component { public string state; public void Play(string stateName) => state = stateName; }
public class TextMesh : Component { public string text; }
public class SpriteRenderer : Component { public Sprite sprite; public Material material = new(); }

public class AudioSource : Component
{
    public bool isPlaying;
    /// <summary>
    /// No clip plays and isPlaying stays true until Stop; in Unity it turns false when the clip
    /// ends.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Material : Dictionary<string, float>
{
    public float GetFloat(string name) => this.GetValueOrDefault(name);
    public void SetFloat(string name, float value) => this[name] = value;
}

public class Collider2D : Component
{
    public bool isTrigger;
    public Vector2 offset, size = new(1, 1);

    internal bool Overlaps(Collider2D o) => Overlaps(o.transform.position.x + o.offset.x, o.transform.position.y + o.offset.y, o.size);
    internal bool Overlaps(float x, float y, Vector2 s) =>
        Math.Abs(x - transform.position.x - offset.x) * 2 <= size.x + s.x && Math.Abs(y - transform.position.y - offset.y) * 2 <= size.y + s.y;
}

public static class Physics2D
{
    /// <summary>
    /// Tests a square of side 2 × radius, where Unity tests a circle.
    /// </summary>
    public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask) => Engine.All<Collider2D>()
        .FirstOrDefault(c => (layerMask.value >> c.gameObject.layer & 1) == 1 && c.Overlaps(point.x, point.y, new Vector2(2 * radius, 2 * radius)));
}

public class ParticleSystem : MonoBehaviour
{
    public bool loop = true, playOnAwake = true;
    public float duration = 1;
    public bool isPlaying;
    float playedFor;
    void Awake() { if (playOnAwake) Play(); }
    void Update() { playedFor += Time.deltaTime; if (!loop && playedFor >= duration) Stop(); }
    public void Play() { isPlaying = true; playedFor = 0; }
    public void Stop() => isPlaying = false;
}

public static class Time { public static float deltaTime; }
public static class Mathf { public static float Round(float f) => (float)Math.Round(f); }
public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class PlayerPrefs
{
    static Dictionary<string, int> ints = new();
    /// <summary>
    /// Kept in memory only and lost at exit; Unity saves them to disk.
    /// </summary>
    public static int GetInt(string key, int defaultValue) => ints.GetValueOrDefault(key, defaultValue);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
