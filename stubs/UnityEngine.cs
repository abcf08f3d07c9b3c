// A plain stand-in for Unity, written from what these scripts call; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Keeps every GameObject in one static list; Time.Frame advances the clock, calls Start once, then
/// Update and due invokes, then destroys what is due. Only six key codes exist, unlike Unity's full
/// set.
/// </summary>
public enum KeyCode { A, D, Space, LeftArrow, RightArrow, UpArrow }

public class HideInInspector : Attribute
{
}

public class Object
{
    public string name;
    internal bool destroyed;
    static readonly List<(Object target, float time)> doomed = new();

    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override string ToString() => name;

    /// <summary>
    /// Makes an empty object named with (Clone) at the position, copying no components and ignoring
    /// rotation, whereas Unity copies the whole original.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = new GameObject(original.name + "(Clone)");
        clone.transform.localPosition = position;
        return clone;
    }

    public static void Destroy(Object obj, float t = 0) => doomed.Add((obj, Time.time + t));

    /// <summary>
    /// Marks only the object and its own components; children stay alive, while Unity destroys them
    /// too, and a destroyed component stays in its object's list.
    /// </summary>
    public static void DestroyImmediate(Object obj)
    {
        obj.destroyed = true;
        if (obj is GameObject g)
        {
            GameObject.all.Remove(g);
            g.components.ForEach(c => c.destroyed = true);
        }
    }

    internal static void DestroyDue()
    {
        foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
        {
            doomed.Remove(d);
            DestroyImmediate(d.target);
        }
    }

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static T[] FindObjectsOfType<T>() => Resources.Find<T>(g => g.activeSelf);
}

public sealed class GameObject : Object
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    internal bool kept;
    public string tag;
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public bool activeSelf = true;
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.name = name;
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => all.Find(g => g.activeSelf && g.name == name);

    /// <summary>
    /// Throws when no script has the method, where Unity only logs an error for a missing receiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        if (components.OfType<MonoBehaviour>().Count(b => b.Call(methodName, value)) == 0)
        {
            throw new MissingMethodException(name, methodName);
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    public T[] GetComponentsInChildren<T>() => Tree(transform).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    static IEnumerable<Transform> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t);
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    internal IEnumerable<Transform> children => GameObject.all.Select(g => g.transform).Where(t => t.parent == this);
    public Vector3 position => parent ? parent.position + localPosition : localPosition;
    public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
}

public class MonoBehaviour : Component
{
    internal bool started;
    readonly List<(string method, float time, float repeat)> invokes = new();

    public static void print(object message) => Console.WriteLine(message);

    internal bool Call(string methodName, object value = null)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        return method != null;
    }

    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add((methodName, Time.time + time, repeatRate));
    public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

    internal void CallDueInvokes()
    {
        foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
        {
            invokes.Remove(due);
            if (due.repeat > 0)
            {
                invokes.Add((due.method, due.time + due.repeat, due.repeat));
            }
            Call(due.method);
        }
    }
}

public static class Time
{
    public static float time;
    public static float timeScale = 1;

    // The stand-in's own: one frame of that length, with these keys held.
    public static void Frame(float seconds, params KeyCode[] keys)
    {
        (Input.before, Input.held) = (Input.held, keys);
        time += seconds * timeScale;
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => b && !b.started))
        {
            b.started = true;
            b.Call("Start");
        }
        foreach (var b in behaviours.Where(b => b))
        {
            b.Call("Update");
            b.CallDueInvokes();
        }
        Object.DestroyDue();
    }
}

public static class Input
{
    internal static KeyCode[] held = { }, before = { };
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => GetKey(key) && !before.Contains(key);
}

public static class Application
{
    public static bool quitRequested;
    public static void Quit() => quitRequested = true;
}

public static class Resources
{
    public static T[] FindObjectsOfTypeAll<T>() => Find<T>(g => true);
    internal static T[] Find<T>(Func<GameObject, bool> where) => GameObject.all.Where(where).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public override string ToString() => $"({x}, {y})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x}, {y}, {z})";
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
    public override string ToString() => $"({x}, {y}, {width}, {height})";
}

public struct Bounds
{
    public Vector3 min;
}

public class RectTransform
{
    public Vector2 anchorMax, offsetMax;
}

public class Sprite : Object
{
    public Texture2D texture;
}

public class Texture2D : Object
{
}

public class AudioClip : Object
{
}

public class PhysicsMaterial2D : Object
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color;
}

public class AudioSource : Component
{
    public AudioClip clip;
    public bool isPlaying;
    public List<AudioClip> oneShots = new();
    public void Play() => isPlaying = true;
    public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
}

public class Animator : Component
{
    public Dictionary<string, object> parameters = new();
    public void SetFloat(string name, float value) => parameters[name] = value;
    public void SetBool(string name, bool value) => parameters[name] = value;
    public void SetTrigger(string name) => parameters[name] = true;
    public void ResetTrigger(string name) => parameters[name] = false;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public bool isKinematic;
}

public class Collider2D : Component
{
    public bool enabled = true;
    public PhysicsMaterial2D sharedMaterial;
    public Bounds bounds;
}

public class Collision2D
{
    public GameObject gameObject;
}

public static class Physics2D
{
    /// <summary>
    /// Does nothing here, while Unity stops the two colliders touching.
    /// </summary>
    public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
    {
    }
}
