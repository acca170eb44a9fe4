// Plain stand-in of the Unity engine's object model (Object, GameObject, components, Transform), not a rebuild: written from what src/ calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }

    public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
    public static void Destroy(Object o) { if (o) PlayerLoop.pending.Add(o); }
    public static void DestroyImmediate(Object o) { if (o) PlayerLoop.Kill(o); }
    public static Object Instantiate(Object original)
    {
        return original is GameObject || original is Component ? PlayerLoop.Clone(original) : (Object)original.MemberwiseClone();
    }
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
}

public class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool self = true;
    public Transform transform { get; }

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = new Transform { go = this };
        comps.Add(transform);
        PlayerLoop.all.Add(this);
    }

    public bool activeSelf => self;
    public bool activeInHierarchy => !destroyed && self && (transform.par == null || transform.par.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (self == value) return;
        self = value;
        PlayerLoop.Refresh(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        c.go = this;
        comps.Add(c);
        if (c is MonoBehaviour m) PlayerLoop.Sync(m);
        return c;
    }

    public T GetComponent<T>() where T : class
    {
        foreach (Component c in comps) if (!c.destroyed && c is T t) return t;
        return null;
    }

    public T GetComponentInChildren<T>() where T : class
    {
        if (!activeInHierarchy) return null;
        T r = GetComponent<T>();
        for (int i = 0; r == null && i < transform.kids.Count; i++) r = transform.kids[i].gameObject.GetComponentInChildren<T>();
        return r;
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
    {
        var l = new List<T>();
        Collect(l, includeInactive);
        return l.ToArray();
    }

    void Collect<T>(List<T> l, bool inactive) where T : class
    {
        if (!inactive && !activeInHierarchy) return;
        foreach (Component c in comps) if (!c.destroyed && c is T t) l.Add(t);
        foreach (Transform k in transform.kids) k.gameObject.Collect(l, inactive);
    }

    public void SendMessage(string method, object value = null)
    {
        if (!activeInHierarchy) return;
        // A message that no component handles is dropped silently, unlike Unity, whose SendMessage
        // by default logs an error when nothing receives it.
        foreach (Component c in comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) PlayerLoop.Send(c, method, value);
    }

    public void SendMessageUpwards(string method, object value = null)
    {
        for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(method, value);
    }
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, started, on;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public T GetComponent<T>() where T : class => go.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class => go.GetComponentsInChildren<T>(includeInactive);
    public void SendMessage(string method, object value = null) { go.SendMessage(method, value); }
    public void SendMessageUpwards(string method, object value = null) { go.SendMessageUpwards(method, value); }
}

public class Behaviour : Component
{
    bool _enabled = true;
    public bool enabled
    {
        get { return _enabled; }
        set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour m) PlayerLoop.Sync(m); }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartRoutine(this, routine);
    public void StopAllCoroutines() { PlayerLoop.StopAll(this); }
}

public class BoxCollider : Behaviour { }

public class MeshRenderer : Component { public Material material; }

public class Transform : Component, IEnumerable
{
    internal Transform par;
    internal readonly List<Transform> kids = new();
    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Quaternion localRotation { get; set; }
    public int childCount => kids.Count;
    public Transform GetChild(int i) => kids[i];
    public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

    public Transform parent
    {
        get { return par; }
        // localPosition, localRotation and localScale stay as they are, unlike Unity, whose parent
        // setter keeps the world position and so changes the local values.
        set
        {
            if (value == par) return;
            if (par != null) par.kids.Remove(this);
            par = value;
            if (value != null) value.kids.Add(this);
            PlayerLoop.Refresh(go);
        }
    }
}
