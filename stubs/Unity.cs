// Stand-in for the Unity engine's object model (UnityEngine): GameObjects with components, the
// lifecycle called by name, coroutines, Invoke and a clock that the host advances. Nothing renders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        internal bool destroyed;
        public virtual string name { get { return ownName; } set { ownName = value; } }

        // As in Unity, a destroyed or missing object tests false.
        public static implicit operator bool(Object o) { return o is not null && !o.destroyed; }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original); }
        public static void Destroy(Object o) { Engine.Destroy(o); }
        /// <summary>
        /// Marks the root of the object's hierarchy as kept, even for a child object; Unity keeps
        /// only root objects, or components on them, and for a child it warns and keeps nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { Engine.RootOf(o).persistent = true; }
        public static T FindObjectOfType<T>() where T : Object { return Engine.Find<T>(); }
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool active = true, persistent;
        public Transform transform;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every new object gets a RectTransform here; in Unity a plain GameObject gets a
            // Transform, so GetComponent<RectTransform>() finds one here where Unity gives null.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activation(this, !was);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Added(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal virtual void Cloned() { }
        internal Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: switching it calls neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property; the frame loop merely skips disabled behaviours from then on.
        /// </summary>
        public bool enabled = true;
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Stored as set and never derived from the parent, so moving a parent leaves its
        /// children's position unchanged, unlike Unity's world position.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
        }

        public void SetAsLastSibling() { SetParent(parentTransform); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Rect rect = new Rect(-50, -50, 100, 100);
    }

    public class YieldInstruction { }
    public class Coroutine : YieldInstruction { internal Engine.Routine routine; }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitUntil : CustomYieldInstruction
    {
        Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.Start(this, (IEnumerator)Engine.Call(this, methodName), methodName);
        }

        public void StopCoroutine(string methodName) { Engine.Stop(r => r.owner == this && r.name == methodName); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
    }

    /// <summary>
    /// The engine's part that the host drives: building a scene, frames and the clock. Not part of
    /// Unity's API; only the host and tests call it.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public string name; public object wait; public double resumeAt; public bool done; }
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

        public const float FrameSeconds = 0.05f;
        public static double time;
        public static string sceneName;
        public static Action<string> SceneBuilder;
        public static bool EchoLogs = true;
        public static List<string> Logs = new List<string>();
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<Object> toDestroy = new List<Object>();
        static string pendingScene;
        static List<GameObject> building;

        /// <summary>Ends everything, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear(); Logs.Clear();
            time = 0; pendingScene = null; sceneName = null;
        }

        /// <summary>Ends the scene's objects (not those kept on load), builds the named scene, then wakes it.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.Where(o => !RootOf(o).persistent).ToList()) Kill(go);
            sceneName = name;
            building = new List<GameObject>();
            SceneBuilder(name);
            List<GameObject> built = building;
            building = null;
            foreach (GameObject go in built)
                if (go.activeInHierarchy) Wake(go);
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameSeconds) Frame();
        }

        public static void Frame()
        {
            time += FrameSeconds;
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.awakened)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e) Start(mb, e, "Start");
                }
            foreach (MonoBehaviour mb in Live()) Call(mb, "Update");
            foreach (Invocation inv in invokes.Where(i => i.at <= time + 0.0001).ToList())
            {
                if (!invokes.Contains(inv) || inv.owner.destroyed) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
            foreach (Routine r in routines.ToList())
                if (!r.done && Ready(r)) Step(r);
            routines.RemoveAll(r => r.done);
            foreach (Object o in toDestroy.ToList())
            {
                // A destroyed component gets neither OnDisable nor OnDestroy here; Unity sends
                // both to an enabled MonoBehaviour on an active object.
                if (o is Component c) { c.gameObject.components.Remove(c); Forget(c); c.destroyed = true; }
                else Kill((GameObject)o);
            }
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        static List<MonoBehaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled).ToList();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            building?.Add(go);
        }

        internal static GameObject RootOf(Object o)
        {
            Transform t = o is Component c ? c.transform : ((GameObject)o).transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        /// <summary>Takes an object out of the scene, to serve as a prefab for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            objects.Remove(go);
            building?.Remove(go);
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
            return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.Where(c => c.gameObject.active).ToList())
                foreach (GameObject g in ActiveTree(child.gameObject)) yield return g;
        }

        static void Wake(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!mb.awakened) { mb.awakened = true; Call(mb, "Awake"); }
                if (mb.enabled && go.activeInHierarchy) Call(mb, "OnEnable");
            }
        }

        internal static void Added(Component c)
        {
            if (building == null && c is MonoBehaviour mb && objects.Contains(c.gameObject) && c.gameObject.activeInHierarchy)
            {
                mb.awakened = true;
                Call(mb, "Awake");
                Call(mb, "OnEnable");
            }
        }

        internal static void Activation(GameObject go, bool nowActive)
        {
            if (building != null || !objects.Contains(go)) return;
            foreach (GameObject g in ActiveTree(go).ToList())
            {
                if (nowActive) Wake(g);
                else foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
                    {
                        Stop(r => r.owner == mb);
                        if (mb.enabled) Call(mb, "OnDisable");
                    }
            }
        }

        internal static void Destroy(Object o)
        {
            if (o && !toDestroy.Contains(o)) toDestroy.Add(o);
        }

        /// <summary>
        /// No OnDestroy message is sent to the ended objects' behaviours here, while Unity sends it
        /// to each awakened MonoBehaviour it destroys.
        /// </summary>
        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy)
                foreach (GameObject g in Tree(go))
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(m => m.enabled && g.activeInHierarchy))
                        Call(mb, "OnDisable");
            go.transform.SetParent(null);
            foreach (GameObject g in Tree(go).ToList())
            {
                foreach (Component c in g.components) { Forget(c); c.destroyed = true; }
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Forget(Component c)
        {
            routines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        internal static T Find<T>() where T : Object
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) return g;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            foreach (Object o in map.Values.ToList())
                for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) is Object target && map.TryGetValue(target, out Object mapped))
                            f.SetValue(o, mapped);
            if (building == null && copy.activeInHierarchy)
                foreach (GameObject g in ActiveTree(copy)) Wake(g);
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity's Instantiate appends "(Clone)" to the
            // copied root.
            GameObject go = new GameObject(source.name) { tag = source.tag, active = source.active };
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)go.transform;
            to.position = from.position; to.localScale = from.localScale; to.anchoredPosition = from.anchoredPosition; to.rect = from.rect;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source.components.Where(c => c != from))
            {
                // MemberwiseClone copies every field, private ones included, and shares lists and
                // other reference objects with the source; Unity copies only serialized fields and
                // gives the copy its own serialized lists and arrays.
                Component clone = c.Copy();
                clone.gameObject = go;
                if (clone is MonoBehaviour mb) { mb.awakened = false; mb.started = false; }
                clone.Cloned();
                go.components.Add(clone);
                map[c] = clone;
            }
            to.SetParent(parent);
            foreach (Transform child in source.transform.children) Copy(child.gameObject, to, map);
            return go;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator body, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine { routine = r };
        }

        internal static void Stop(Predicate<Routine> which)
        {
            foreach (Routine r in routines.Where(r => which(r))) r.done = true;
        }

        static void Step(Routine r)
        {
            if (r.done) return;
            if (!r.body.MoveNext()) { r.done = true; return; }
            r.wait = r.body.Current;
            if (r.wait is WaitForSeconds w) r.resumeAt = time + w.seconds;
            else if (r.wait is IEnumerator nested && !(r.wait is CustomYieldInstruction)) r.wait = Start(r.owner, nested, null);
        }

        static bool Ready(Routine r)
        {
            if (r.wait is WaitForSeconds) return time + 0.0001 >= r.resumeAt;
            if (r.wait is CustomYieldInstruction y) return !y.keepWaiting;
            if (r.wait is Coroutine c) return c.routine == null || c.routine.done;
            return true;
        }

        /// <summary>Calls a method by name, as Unity calls messages, Invoke and StartCoroutine(string).</summary>
        public static object Call(object target, string method, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null) continue;
                try { return m.Invoke(target, args); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return null;
        }
    }
}
