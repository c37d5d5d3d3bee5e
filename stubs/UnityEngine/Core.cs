// a plain stand-in for Unity's object model: objects, components, transforms, messages,
// coroutines and the frame loop (Engine), in simulated time
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool IsDead => destroyed;
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.IsDead;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This stub gives only the name, while Unity's Object.ToString also appends the type in
        /// parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Engine.Clone(original, null, t => { t.position = position; t.rotation = rotation; });
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) Engine.After(t, null, () => Engine.toDestroy.Add(obj));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            foreach (FieldInfo f in Engine.SerializedFields(type))
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            if (c is MonoBehaviour b && activeInHierarchy && Engine.loading == 0) Engine.Wake(b);
            return c;
        }

        /// <summary>
        /// This stub matches the whole name only, while Unity's GameObject.Find treats a name
        /// containing '/' as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // sends a message to every script on this object, with the argument where the method takes one
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script has is ignored here, unlike Unity, whose default
            // SendMessageOptions.RequireReceiver logs an error when nothing receives the message.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsDead => destroyed || gameObject == null;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b && b.awake && gameObject.activeInHierarchy)
                {
                    Engine.Send(b, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float waitUntil;
        internal int waitFrame;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Advance(this, c);
            return c;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            // the IEnumerator method of that name, with or without its one argument
            MethodInfo m = Engine.Methods(GetType()).First(x => x.Name == methodName && x.ReturnType == typeof(IEnumerator)
                && x.GetParameters().Length == (value == null ? 0 : 1));
            return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
        }

        public void StopCoroutine(Coroutine routine) => coroutines.Remove(routine);

        public void Invoke(string methodName, float time)
            => Engine.After(time, this, () => Engine.Send(this, methodName));
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => parentTransform == null ? LocalToParent(p) : parentTransform.TransformPoint(LocalToParent(p));
        Vector3 LocalToParent(Vector3 p) => localPosition + localRotation * Vector3.Scale(localScale, p);
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 inParent = localRotation * Vector3.Scale(localScale, v);
            return parentTransform == null ? inParent : parentTransform.TransformVector(inParent);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            return Unscale(Quaternion.Inverse(localRotation) * (inParent - localPosition));
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 inParent = parentTransform == null ? v : parentTransform.InverseTransformVector(v);
            return Unscale(Quaternion.Inverse(localRotation) * inParent);
        }
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        Vector3 Unscale(Vector3 v) => new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        internal IEnumerable<Transform> Hierarchy() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Hierarchy()));

        public new T GetComponentInChildren<T>()
            => Hierarchy().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).FirstOrDefault();

        public new T GetComponentInParent<T>()
        {
            // This stub returns components from inactive objects too, while Unity's
            // GetComponentInParent<T>() by default returns them only from active GameObjects.
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime, time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    // the engine's part: object lists, messages and the frame loop (not a Unity API)
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static int loading, frame;
        static List<(float due, Object owner, Action action)> timers = new List<(float, Object, Action)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // methods of a type and its base types, most derived first
        internal static IEnumerable<MethodInfo> Methods(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All)) yield return m;
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo m))
                messages[(type, name)] = m = Methods(type).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return m;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        // an exception in a message is logged, not fatal, as in unity
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.Log("Exception in " + b.GetType().Name + "." + m.Name + ": " + e.InnerException.Message + e.InnerException.StackTrace.Split('\n')[0]); }
        }

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Message(b.GetType(), name);
            if (m != null) Call(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awake) { b.awake = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        // runs Awake/OnEnable or OnDisable through the active part of a hierarchy
        internal static void Activate(GameObject g, bool on)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (on) Wake(b);
                else if (b.awake) { b.coroutines.Clear(); if (b.enabled) Send(b, "OnDisable"); }
            }
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.active) Activate(child.gameObject, on);
        }

        internal static void After(float delay, Object owner, Action action) => timers.Add((Time.time + delay, owner, action));

        internal static void Advance(MonoBehaviour b, Coroutine c)
        {
            if (!c.routine.MoveNext()) { b.coroutines.Remove(c); return; }
            // Anything yielded other than WaitForSeconds, including a nested Coroutine or
            // IEnumerator, waits just one frame here, whereas Unity waits for a nested coroutine
            // to finish.
            c.waitUntil = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            c.waitFrame = frame + 1;
        }

        // instantiate: clones the hierarchy with its serialized fields, references inside it pointing at the clones
        internal static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            loading++;
            GameObject copy = CopyObject(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            loading--;
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            place?.Invoke(copy.transform);
            if (loading == 0 && copy.activeInHierarchy) Activate(copy, true);
            return (T)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array a)
            {
                // Arrays get copied with remapped elements, but a serialized List or plain
                // serializable class ends up shared by reference between original and clone here,
                // while Unity's Instantiate gives the clone its own copy.
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // the scripts in play, each checked as it comes since earlier ones may change the scene
        static IEnumerable<MonoBehaviour> Behaviours()
            => objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.destroyed && b.gameObject.activeInHierarchy);

        static void Each(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled)) Send(b, message);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.awake && b.enabled)) { b.started = true; Send(b, "Start"); }
        }

        // one frame of fixed length: FixedUpdate, physics, Update, coroutines and timers, LateUpdate, then destruction and scene loads
        public static void Step()
        {
            // Every frame in this stub is exactly one fixed step, so deltaTime always equals
            // fixedDeltaTime times timeScale and FixedUpdate runs once per Update; in Unity frame
            // time varies and FixedUpdate may run zero or several times per frame.
            float dt = Time.fixedDeltaTime * Time.timeScale;
            frame++;
            RunStarts();
            Time.deltaTime = dt;
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.Step(dt);
            }
            Time.time += dt;
            RunStarts();
            Each("Update");
            AI.NavMeshAgent.Step(dt);
            foreach (MonoBehaviour b in Behaviours())
                foreach (Coroutine c in b.coroutines.ToList())
                    if (c.waitFrame <= frame && c.waitUntil <= Time.time + 1e-4f && b.coroutines.Contains(c)) Advance(b, c);
            foreach (var timer in timers.Where(t => t.due <= Time.time + 1e-4f).ToList())
            {
                timers.Remove(timer);
                if (ReferenceEquals(timer.owner, null) || timer.owner) timer.action();
            }
            Each("LateUpdate");
            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o) DestroyNow(o);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime)); i++) Step();
        }

        internal static void DestroyNow(Object o)
        {
            // Destroyed scripts receive OnDisable but never OnDestroy in this stub, whereas Unity
            // also calls OnDestroy on scripts that were awake.
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Activate(g, false);
                g.transform.parent = null;
                foreach (Transform t in g.transform.Hierarchy().ToList())
                {
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awake && b.enabled && c.gameObject.activeInHierarchy) Send(b, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static void Clear()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            timers.Clear();
        }
    }
}
