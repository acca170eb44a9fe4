// Plain stand-in of the Unity engine's player loop (frames, lifecycle messages, coroutines, Destroy, Instantiate, Time, Input), not a rebuild: written from what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Coroutine
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new();
    internal double wakeAt;
    internal WWW www;
    internal int frame;
    internal bool done;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
}

public enum KeyCode { None = 0, Escape = 27 }

public static class Input
{
    internal static HashSet<KeyCode> down = new(), next = new HashSet<KeyCode>();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public static class PlayerLoop
{
    internal static readonly List<GameObject> all = new();
    internal static readonly List<Object> pending = new();
    static readonly List<Coroutine> routines = new();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    static double now;
    static int frame;

    public static IEnumerable<GameObject> Roots => all.Where(g => g.transform.par == null).ToArray();

    public static GameObject Find(string name)
    {
        foreach (GameObject r in Roots) { GameObject g = FindIn(r, name); if (g != null) return g; }
        return null;
    }

    static GameObject FindIn(GameObject g, string name)
    {
        if (!g.activeInHierarchy) return null;
        if (g.name == name) return g;
        foreach (Transform k in g.transform.kids) { GameObject r = FindIn(k.gameObject, name); if (r != null) return r; }
        return null;
    }

    public static void PressKey(KeyCode key) { Input.next.Add(key); }

    public static void Run(float seconds, float deltaTime = 0.02f)
    {
        for (double t = deltaTime; t <= seconds + 1e-5; t += deltaTime) Step(deltaTime);
    }

    public static void Step(float deltaTime = 0.02f)
    {
        frame++;
        now += deltaTime;
        // realtimeSinceStartup follows the simulated clock here, unlike Unity, where it is
        // wall-clock time that runs on independently of frames.
        Time.time = Time.realtimeSinceStartup = (float)now;
        Time.deltaTime = deltaTime;
        Input.down = Input.next;
        Input.next = new HashSet<KeyCode>();
        // Each frame only Start, Update and coroutine steps run; FixedUpdate and LateUpdate, which
        // Unity also calls, are never sent.
        var list = all.ToArray().SelectMany(g => g.comps.OfType<MonoBehaviour>().ToArray()).ToArray();
        foreach (MonoBehaviour m in list)
            if (Live(m) && !m.started) { m.started = true; Send(m, "Start", null); }
        foreach (MonoBehaviour m in list)
            if (Live(m) && m.started) Send(m, "Update", null);
        foreach (Coroutine co in routines.ToArray())
        {
            if (co.done) continue;
            if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
            else if (co.frame < frame && now >= co.wakeAt - 1e-5 && (co.www == null || co.www.isDone)) Advance(co);
        }
        routines.RemoveAll(c => c.done);
        Input.down.Clear();
        while (pending.Count > 0) { Object o = pending[0]; pending.RemoveAt(0); Kill(o); }
    }

    // a behaviour that Destroy marked gets no more frames before it goes
    static bool Live(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabled && m.gameObject.activeInHierarchy && !pending.Contains(m);

    public static void Reset()
    {
        foreach (GameObject g in Roots) Kill(g);
        all.Clear(); pending.Clear(); routines.Clear();
        Input.down.Clear(); Input.next.Clear();
        now = 0; frame = 0;
        Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
    }

    // Lifecycle: Awake once when first active in hierarchy, then OnEnable/OnDisable as (active && enabled) changes.
    internal static void Sync(MonoBehaviour m)
    {
        if (m.destroyed) return;
        if (!m.awoken && m.gameObject.activeInHierarchy) { m.awoken = true; Send(m, "Awake", null); }
        bool act = !m.destroyed && m.gameObject.activeInHierarchy;
        if (act && m.enabled != m.on || !act && m.on) { m.on = !m.on; Send(m, m.on ? "OnEnable" : "OnDisable", null); }
        if (!act) StopAll(m);
    }

    internal static void Refresh(GameObject g)
    {
        foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour m) Sync(m);
        foreach (Transform k in g.transform.kids.ToArray()) Refresh(k.gameObject);
    }

    static MethodInfo Method(Type type, string name, int arity)
    {
        if (methods.TryGetValue((type, name, arity), out MethodInfo mi)) return mi;
        for (Type t = type; t != null && mi == null; t = t.BaseType)
            mi = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arity);
        return methods[(type, name, arity)] = mi;
    }

    internal static void Send(object target, string name, object value)
    {
        MethodInfo mi = value != null ? Method(target.GetType(), name, 1) : null;
        object[] args = mi != null ? new[] { value } : null;
        if (mi == null) mi = Method(target.GetType(), name, 0);
        if (mi == null) return;
        try { mi.Invoke(target, args); }
        catch (Exception e) { Console.WriteLine("Exception: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e)); }
    }

    internal static Coroutine StartRoutine(MonoBehaviour m, IEnumerator routine)
    {
        if (!m || !m.gameObject.activeInHierarchy)
        {
            Console.WriteLine("Coroutine couldn't be started because the game object '" + m.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = m };
        co.stack.Push(routine);
        routines.Add(co);
        Advance(co);
        return co;
    }

    internal static void StopAll(MonoBehaviour m) { foreach (Coroutine co in routines) if (co.owner == m) co.done = true; }

    static void Advance(Coroutine co)
    {
        while (!co.done && co.stack.Count > 0)
        {
            IEnumerator e = co.stack.Peek();
            bool more;
            try { more = e.MoveNext(); }
            catch (Exception x) { Console.WriteLine("Exception: " + x); co.done = true; return; }
            if (co.done) return;
            if (!more) { co.stack.Pop(); continue; }
            object y = e.Current;
            if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
            co.frame = frame;
            co.wakeAt = y is WaitForSeconds w ? now + w.seconds : now;
            co.www = y as WWW;
            return;
        }
        co.done = true;
    }

    internal static void Kill(Object o)
    {
        // Destroying a Transform is ignored without a message, unlike Unity, which refuses it with
        // an error.
        if (o.destroyed || o is Transform) return;
        var gos = new List<GameObject>();
        if (o is GameObject g) Walk(g, gos);
        List<Component> comps = o is Component c ? new() { c } : gos.SelectMany(x => x.comps).ToList();
        foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>())
            if (m.on && !m.destroyed) { m.on = false; Send(m, "OnDisable", null); }
        foreach (Component x in comps)
        {
            if (x is MonoBehaviour m && !m.destroyed) { StopAll(m); if (m.awoken) Send(m, "OnDestroy", null); }
            x.destroyed = true;
        }
        foreach (GameObject x in gos) { x.destroyed = true; all.Remove(x); }
        if (o is Component k) k.go.comps.Remove(k);
        else if (o is GameObject r && r.transform.par != null) { r.transform.par.kids.Remove(r.transform); r.transform.par = null; }
        o.destroyed = true;
    }

    static void Walk(GameObject g, List<GameObject> l)
    {
        l.Add(g);
        foreach (Transform k in g.transform.kids) Walk(k.gameObject, l);
    }

    // Instantiate: copies the tree, then every component's fields (from its own type up to Component), remapping references into the tree.
    internal static Object Clone(Object original)
    {
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        var map = new Dictionary<Object, Object>();
        GameObject copy = CopyTree(src, null, map);
        // Every instance field declared from the component's own type up to Behaviour, private
        // ones included, is copied, unlike Unity, which copies only serialized fields and leaves
        // the rest as a new instance has them.
        foreach (var pair in map.ToArray())
        {
            if (pair.Key is Transform st)
            {
                var dt = (Transform)pair.Value;
                dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.localRotation = st.localRotation;
            }
            else if (pair.Key is Component)
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
        }
        Refresh(copy);
        return original is GameObject ? copy : map[original];
    }

    static GameObject CopyTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
    {
        // A copy keeps the source's name, unlike Unity, which appends "(Clone)" to the name of the
        // instantiated root.
        var g = new GameObject(src.name) { self = src.self };
        map[src] = g;
        map[src.transform] = g.transform;
        foreach (Component c in src.comps)
        {
            if (c is Transform || c.destroyed) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g;
            g.comps.Add(n);
            map[c] = n;
        }
        if (parent != null) { g.transform.par = parent.transform; parent.transform.kids.Add(g.transform); }
        foreach (Transform k in src.transform.kids) CopyTree(k.gameObject, g, map);
        return g;
    }

    static object Remap(object v, Dictionary<Object, Object> map)
    {
        if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
        if (v is Array a)
        {
            var b = (Array)a.Clone();
            if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
                for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
            return b;
        }
        if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
        {
            var n = (IList)Activator.CreateInstance(v.GetType());
            foreach (object e in l) n.Add(Remap(e, map));
            return n;
        }
        return v;
    }
}
