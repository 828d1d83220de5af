// Stand-in for the Unity engine: a plain copy of only the members this game calls, not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    static bool Gone(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Destroys the object and detaches it from its parent at once, whereas Unity delays
    /// destruction until after the current Update loop.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
      obj.transform.SetParent(null);
      obj.Kill();
    }

    public static GameObject Instantiate(GameObject original, RectTransform parent)
    {
      Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
      GameObject copy = original.Clone(copies);
      foreach (KeyValuePair<Object, Object> pair in copies)
      {
        for (Type type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
        {
          foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
          }
        }
      }
      copy.transform.SetParent(parent);
      foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>())
      {
        behaviour.Call("Awake");
      }
      return copy;
    }

    static object Remap(object value, Dictionary<Object, Object> copies)
    {
      if (value is Object obj && copies.TryGetValue(obj, out Object copy))
      {
        return copy;
      }
      if (value is IList list && value.GetType().IsGenericType)
      {
        IList copyList = (IList) Activator.CreateInstance(value.GetType());
        foreach (object item in list)
        {
          copyList.Add(Remap(item, copies));
        }
        return copyList;
      }
      return value;
    }
}

public class GameObject : Object
{
    public RectTransform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
      this.name = name;
      Engine.objects.Add(this);
      transform = (RectTransform) Add(new RectTransform());
    }

    public bool activeSelf { get; private set; } = true;

    public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
      T component = (T) Add(new T());
      (component as MonoBehaviour)?.Call("Awake");
      return component;
    }

    Component Add(Component component)
    {
      component.gameObject = this;
      component.name = name;
      components.Add(component);
      if (component is MonoBehaviour behaviour)
      {
        Engine.behaviours.Add(behaviour);
      }
      return component;
    }

    internal GameObject Clone(Dictionary<Object, Object> copies)
    {
      GameObject copy = new GameObject(name);
      copies[this] = copy;
      copies[transform] = copy.transform;
      foreach (Component component in components.Skip(1))
      {
        copies[component] = copy.Add((Component) Activator.CreateInstance(component.GetType()));
      }
      transform.children.ForEach(child => child.gameObject.Clone(copies));
      return copy;
    }

    internal void Kill()
    {
      destroyed = true;
      components.ForEach(component => component.destroyed = true);
      transform.children.ForEach(child => child.gameObject.Kill());
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class RectTransform : Component
{
    public Vector2 anchoredPosition;
    public Vector3 localScale = Vector3.one;
    internal RectTransform parent;
    internal List<RectTransform> children = new List<RectTransform>();

    public Vector3 position
    {
      get => parent == null ? (Vector3) anchoredPosition : parent.position + (Vector3) anchoredPosition;
      // Positions are plain sums of parent offsets; unlike in Unity, scale, rotation, pivots and
      // anchors play no part.
      set => anchoredPosition = parent == null ? value : value - parent.position;
    }

    public int childCount => children.Count;

    public RectTransform GetChild(int index) => children[index];

    public void SetParent(RectTransform newParent)
    {
      parent?.children.Remove(this);
      parent = newParent;
      parent?.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    internal bool started;

    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
      Coroutine coroutine = new Coroutine(this, routine);
      Engine.coroutines.Add(coroutine);
      coroutine.Step();
      return coroutine;
    }
}

public class YieldInstruction
{
    internal Func<bool> done;
}

public class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    Stack<IEnumerator> routines = new Stack<IEnumerator>();
    YieldInstruction waiting;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
      this.owner = owner;
      routines.Push(routine);
      done = () => routines.Count == 0;
    }

    internal void Step()
    {
      if (waiting != null && !waiting.done())
      {
        return;
      }
      waiting = null;
      while (routines.Count > 0)
      {
        IEnumerator routine = routines.Peek();
        if (!routine.MoveNext())
        {
          routines.Pop();
        }
        else if (routine.Current is IEnumerator nested)
        {
          routines.Push(nested);
        }
        else
        {
          waiting = routine.Current as YieldInstruction;
          return;
        }
      }
    }
}

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 one => new Vector2(1, 1);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 one => new Vector3(1, 1, 1);

    public static Vector3 zero => new Vector3(0, 0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public static class Time
{
    /// <summary>
    /// Writable here and set by Engine.Tick; Unity's Time.deltaTime is read-only and set by the
    /// engine each frame.
    /// </summary>
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// Only raises quitting; unlike Unity, it does not end the program, so the caller's loop must
    /// stop itself.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public static class Random
{
    static System.Random generator = new System.Random();

    /// <summary>
    /// Backed by System.Random, so a given seed gives a different sequence than Unity's generator
    /// would.
    /// </summary>
    public static void InitState(int seed) => generator = new System.Random(seed);

    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
}

public class Sprite : Object
{
}

public class AudioClip : Object
{
}

// Stand-in for the sound device: it logs what it would play.
public class AudioSource : Component
{
    public AudioClip clip;

    public void Play() => PlayOneShot(clip);

    public void PlayOneShot(AudioClip sound) => Debug.Log("Sound: " + sound.name);
}

public class Canvas : Component
{
    public float scaleFactor = 1;
}

public class CanvasGroup : Component
{
    public bool blocksRaycasts = true;
}

// Host hooks: the example and the tests run frames and clear the scene through these.
public static class Engine
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static List<Coroutine> coroutines = new List<Coroutine>();

    public static void Tick(float deltaTime)
    {
      Time.deltaTime = deltaTime;
      behaviours.RemoveAll(behaviour => behaviour.destroyed);
      foreach (MonoBehaviour behaviour in behaviours.ToArray())
      {
        if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
        {
          behaviour.started = true;
          behaviour.Call("Start");
        }
      }
      foreach (MonoBehaviour behaviour in behaviours.ToArray())
      {
        if (behaviour.started && behaviour.gameObject.activeInHierarchy)
        {
          behaviour.Call("Update");
        }
      }
      // Coroutines stop here only when their owner is destroyed, whereas Unity also stops them
      // when the object is deactivated.
      coroutines.RemoveAll(coroutine => coroutine.owner.destroyed || coroutine.done());
      coroutines.ToList().ForEach(coroutine => coroutine.Step());
    }

    public static void Clear()
    {
      objects.ForEach(obj => obj.Kill());
      objects.Clear();
      behaviours.Clear();
      coroutines.Clear();
    }
}
