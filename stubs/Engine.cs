// Stand-in for the Unity engine (assembly UnityEngine), not Unity itself: no renderer, no sound.
// It keeps the object hierarchy, the message life cycle, invokes, coroutines and 2D triggers that
// the src/ scripts rely on, and the frame loop (Engine) that the example host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the object, its children and its components' field values to the root.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = original.transform.position;
            if (copy.activeInHierarchy) Engine.Activate(copy, true);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public GameObject gameObject => this;
        internal bool self = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Add(transform);
            Engine.roots.Add(this);
        }

        void Add(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Add(c);
            if (Engine.loaded && activeInHierarchy && c is MonoBehaviour b) Engine.Wake(b);
            return c;
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active { get => self; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive; Unity's
            // default finds components only on active objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null && child.gameObject.activeInHierarchy) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>An active object by name, or by a path from a root such as "Canvas/GameObject".</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            if (names.Length == 1) return Engine.Shown().FirstOrDefault(g => g.name == path);
            GameObject found = Engine.roots.FirstOrDefault(g => g.name == names[0]);
            for (int i = 1; i < names.Length && found != null; i++)
                found = found.transform.children.Select(t => t.gameObject).FirstOrDefault(g => g.name == names[i]);
            return found != null && found.activeInHierarchy ? found : null;
        }

        public void SendMessage(string methodName, object value)
        {
            // A behaviour with no method of that name is skipped silently; Unity's SendMessage
            // with default options logs an error when nothing receives it.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, methodName, value);
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { tag = tag, self = self };
            RectTransform from = (RectTransform)transform, to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.rect = from.rect;
            foreach (Component c in components.Skip(1))
            {
                Component clone = c.Clone();
                if (clone is MonoBehaviour b) b.awoken = b.started = false;
                copy.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy().transform.Attach(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
        /// <summary>
        /// A shallow copy: reference fields still point at the original's objects, whereas Unity's
        /// Instantiate remaps references inside the copied hierarchy to the copies.
        /// </summary>
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Timer { owner = this, name = methodName, at = Engine.time + time, rate = repeatRate });
        public void CancelInvoke(string methodName) => Engine.Stop(Engine.invokes, t => t.owner == this && t.name == methodName);

        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Timer { owner = this, routine = routine });
        public void StartCoroutine(string methodName) =>
            Engine.Run(new Engine.Timer { owner = this, name = methodName, routine = (IEnumerator)Engine.Send(this, methodName, null) });
        public void StopCoroutine(string methodName) => Engine.Stop(Engine.routines, t => t.owner == this && t.name == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.Stop(Engine.routines, t => t.owner == this && t.routine == routine);
    }

    /// <summary>A translation-only hierarchy: position = parent.position + localPosition.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one, localEulerAngles;

        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 right { set => localEulerAngles.z = (float)(Math.Atan2(value.y, value.x) * 180 / Math.PI); }
        public Vector3 up { set => localEulerAngles.z = (float)(Math.Atan2(-value.x, value.y) * 180 / Math.PI); }

        /// <summary>Keeps the world position, as Unity does by default.</summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            Attach(newParent);
            position = world;
            if (was != gameObject.activeInHierarchy) Engine.Activate(gameObject, !was);
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this); else Engine.roots.Add(gameObject);
        }

        /// <summary>Turns the position about the point in the x-y plane and adds the angle to z.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            double a = angle * Math.PI / 180;
            Vector3 d = position - point;
            position = point + new Vector3((float)(d.x * Math.Cos(a) - d.y * Math.Sin(a)), (float)(d.x * Math.Sin(a) + d.y * Math.Cos(a)), d.z);
            // The axis is ignored and the turn is always about z; Unity rotates about the given
            // axis.
            localEulerAngles.z += angle;
        }
    }

    public struct Rect
    {
        public float width, height;
        public Rect(float width, float height) { this.width = width; this.height = height; }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    /// <summary>The frame loop: messages, invokes, coroutines and triggers, in game time.</summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator routine;
            public double at;
            public float rate;
            public int frame;
            public bool dead;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Timer> invokes = new List<Timer>(), routines = new List<Timer>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        internal static bool loaded;
        static int frame;
        public static bool quit;
        public static double time => frame * (double)Time.deltaTime;

        /// <summary>Every active object, parents before children.</summary>
        public static IEnumerable<GameObject> Shown() => roots.ToList().SelectMany(Tree).Where(g => g.activeInHierarchy);

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.Where(c => c.gameObject.self).SelectMany(c => Tree(c.gameObject)));

        static List<MonoBehaviour> Behaviours() => Shown().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>Calls a method of that name if the behaviour has one; errors are logged, as Unity does.</summary>
        internal static object Send(MonoBehaviour b, string methodName, object value = null)
        {
            var key = (b.GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            try { return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception: " + e.InnerException); return null; }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            Send(b, "OnEnable");
        }

        /// <summary>OnEnable or OnDisable through the subtree; disabling stops its coroutines.</summary>
        internal static void Activate(GameObject g, bool on)
        {
            if (!loaded) return;
            foreach (MonoBehaviour b in Tree(g).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (on) { Wake(b); continue; }
                Send(b, "OnDisable");
                Stop(routines, t => t.owner == b);
            }
        }

        internal static void Stop(List<Timer> timers, Func<Timer, bool> match)
        {
            foreach (Timer t in timers.Where(match).ToList()) { t.dead = true; timers.Remove(t); }
        }

        /// <summary>Runs a coroutine to its first yield at once, as Unity does.</summary>
        internal static void Run(Timer t)
        {
            routines.Add(t);
            Step(t);
        }

        static void Step(Timer t)
        {
            bool more;
            try { more = t.routine.MoveNext(); }
            catch (Exception e) { Console.WriteLine("Exception: " + e); more = false; }
            if (!more) { Stop(routines, r => r == t); return; }
            t.frame = frame;
            t.at = time + (t.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>The scene's start: Awake, OnEnable, then OnApplicationPause; Start comes with the first frame.</summary>
        public static void Load()
        {
            loaded = true;
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour b in all) { b.awoken = true; Send(b, "Awake"); }
            foreach (MonoBehaviour b in all) Send(b, "OnEnable");
            Pause(true);
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnApplicationPause", paused);
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnApplicationQuit");
            quit = true;
        }

        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour b in all.Where(b => !b.started)) { b.started = true; Send(b, "Start"); }
            // The enabled flag is not checked; Unity skips Update for a disabled behaviour.
            foreach (MonoBehaviour b in all.Where(b => b.gameObject.activeInHierarchy)) Send(b, "Update");
            foreach (Timer t in invokes.Where(t => t.at <= time).ToList())
            {
                if (t.dead) continue;
                if (t.rate < 0) Stop(invokes, i => i == t); else t.at += t.rate;
                Send(t.owner, t.name);
            }
            foreach (Timer t in routines.Where(t => t.frame < frame && t.at <= time).ToList())
                if (!t.dead && t.owner.gameObject.activeInHierarchy) Step(t);
            // Triggers are checked after Update, invokes and coroutines; Unity runs its physics
            // step and trigger messages before Update.
            Triggers();
            Input.down.Clear();
        }

        static void Triggers()
        {
            List<BoxCollider2D> boxes = Shown().SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    // Overlap uses only box sizes and world positions, ignoring scale, rotation,
                    // isTrigger and Rigidbody2D. Unity needs a trigger collider and a Rigidbody2D
                    // on one side before it sends OnTriggerEnter2D.
                    if (Math.Abs(d.x) * 2 >= a.size.x + b.size.x || Math.Abs(d.y) * 2 >= a.size.y + b.size.y) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    // Only enter messages are sent; Unity also sends OnTriggerExit2D when a pair
                    // separates.
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
            touching = now;
        }
    }
}
