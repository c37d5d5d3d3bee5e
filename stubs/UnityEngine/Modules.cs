// a plain stand-in for Unity's other modules: animation, audio, rendering values, input, AI, events, scenes, UI and text;
// they keep their values and print a short line where a player would see or hear something
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) => events.Add(e);
    }

    public class Animator : Behaviour
    {
        // stand-in for the controller: the clip that each trigger plays, whose events are sent to this object
        [SerializeField] Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        Dictionary<int, object> parameters = new Dictionary<int, object>();

        public void AddClip(string trigger, AnimationClip clip) => clips[trigger] = clip;

        public static int StringToHash(string name)
        {
            int hash = 17;
            foreach (char c in name) hash = hash * 31 + c;
            return hash;
        }

        /// <summary>
        /// Unity runs an Animator Controller; here a trigger only schedules the events of the clip
        /// added for it, and a trigger with no clip does nothing.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[StringToHash(name)] = true;
            if (!clips.TryGetValue(name, out AnimationClip clip)) return;
            foreach (AnimationEvent e in clip.events)
                Engine.After(e.time, this, () => { if (gameObject.activeInHierarchy) SendMessage(e.functionName, e.intParameter); });
        }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out object v) && (bool)v;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only logs the clip name, where Unity plays the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip) Debug.Log("sound: " + clip.name + " (" + name + ")");
        }
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) => Debug.Log("particles: " + name + " x" + count);
    }

    public class Shader : Object { }
    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public int width, height;
        /// <summary>
        /// The depth argument is ignored and Release frees nothing, unlike Unity, which allocates a
        /// depth buffer and GPU memory.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Release() { }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        Dictionary<string, int> ints = new Dictionary<string, int>();
        public Material(Shader shader) { this.shader = shader; }
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material sharedMaterial;
        /// <summary>
        /// Unity gives each renderer its own copy of the material. This stub returns the shared one
        /// itself and creates a material with a null shader when none is set.
        /// </summary>
        public Material material { get => sharedMaterial ??= new Material(null); set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, aspect = 16f / 9;
        public RenderTexture targetTexture;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable here; Unity's values are read-only and report the actual window size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// Kept in memory only and lost when the process ends, unlike Unity, which stores prefs on
        /// disk.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0) => floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => floats[key] = value;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Logs and raises quitting but leaves the process running; Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("application quit");
            quitting?.Invoke();
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Returns true for any name, where Unity returns false for a parameter that is not
        /// exposed; GetFloat finds only names set here.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            Debug.Log("mixer: " + name + " = " + value);
            return true;
        }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // the walkable point under or over the given one: the top of the default-layer collider straight below
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // areaMask is ignored, and no baked navmesh is used as in Unity.
            hit = default;
            if (!Physics.Raycast(sourcePosition + Vector3.up * maxDistance, Vector3.down, out RaycastHit ground, 2 * maxDistance, 1)
                || Vector3.Distance(ground.point, sourcePosition) > maxDistance) return false;
            hit.position = ground.point;
            return true;
        }
    }

    // walks its transform straight toward the destination, on the ground plane
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool isStopped;
        Vector3 target;
        bool hasPath;

        public Vector3 destination { get => hasPath ? target : transform.position; set { target = value; hasPath = true; } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        /// <summary>
        /// Unity's agents follow a path around obstacles; here nothing is avoided.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (NavMeshAgent agent in FindObjectsOfType<NavMeshAgent>())
            {
                Vector3 to = agent.target - agent.transform.position;
                to.y = 0;
                float distance = to.magnitude;
                if (!agent.enabled || agent.isStopped || !agent.hasPath || distance <= agent.stoppingDistance) continue;
                agent.transform.position += to / distance * Mathf.Min(agent.speed * dt, distance - agent.stoppingDistance);
                agent.transform.rotation = Quaternion.LookRotation(to);
            }
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction action;
            public TValue ReadValue<TValue>() => action.ReadValue<TValue>();
        }

        public struct CompositeSyntax
        {
            internal InputAction action;
            public CompositeSyntax With(string name, string binding)
            {
                action.parts[name] = binding;
                return this;
            }
        }

        public string name;
        InputActionType type;
        string binding;
        Dictionary<string, string> parts = new Dictionary<string, string>();
        Vector2 current;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            this.binding = binding;
        }

        // only the 2DVector composite: Up, Down, Left, Right
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax { action = this };

        internal bool Uses(string path) => binding == path || parts.ContainsValue(path);

        Vector2 Read()
        {
            if (binding != null) return InputSystem.Control(binding);
            float Part(string n) => parts.TryGetValue(n, out string p) ? InputSystem.Control(p).x : 0;
            return new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down"));
        }

        public TValue ReadValue<TValue>()
        {
            Vector2 v = enabled ? current : Vector2.zero;
            return typeof(TValue) == typeof(float) ? (TValue)(object)v.x : (TValue)(object)v;
        }

        bool Actuated(Vector2 v) => type == InputActionType.Button ? v.magnitude >= 0.5f : v != Vector2.zero;

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            current = Read();
            InputSystem.actions.Add(this);
        }

        public void Disable()
        {
            if (!enabled) return;
            bool was = Actuated(current);
            InputSystem.actions.Remove(this);
            enabled = false;
            current = Vector2.zero;
            if (was) Fire(canceled);
        }

        internal void Update()
        {
            Vector2 old = current;
            current = Read();
            if (!Actuated(old) && Actuated(current)) { Fire(started); Fire(performed); }
            else if (Actuated(old) && !Actuated(current)) Fire(canceled);
            else if (type == InputActionType.Value && Actuated(current) && current != old) Fire(performed);
        }

        // an exception in a callback is logged, as the input system does
        void Fire(Action<CallbackContext> callback)
        {
            try { callback?.Invoke(new CallbackContext { action = this }); }
            catch (Exception e) { Debug.Log("Exception in " + name + " callback: " + e.Message); }
        }
    }

    // the devices: control values by path, such as <Keyboard>/w or <Mouse>/delta (stand-in API)
    public static class InputSystem
    {
        static Dictionary<string, Vector2> controls = new Dictionary<string, Vector2>();
        internal static List<InputAction> actions = new List<InputAction>();

        internal static Vector2 Control(string path) => controls.TryGetValue(path, out Vector2 v) ? v : Vector2.zero;

        public static void SetControl(string path, Vector2 value)
        {
            controls[path] = value;
            foreach (InputAction action in actions.ToList())
                if (action.enabled && action.Uses(path)) action.Update();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        // the scene's content is built by whoever listens, as a scene file would be read
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        static int pending = -1;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (pending < 0) return;
            int index = pending;
            pending = -1;
            Engine.Clear();
            Debug.Log("scene loaded: " + index);
            Engine.loading++;
            sceneLoaded?.Invoke(new Scene { buildIndex = index }, LoadSceneMode.Single);
            Engine.loading--;
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                Engine.Activate(g, true);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float current;
        /// <summary>
        /// Unity clamps the value to its range and invokes onValueChanged only when the value
        /// changes; this stub does neither.
        /// </summary>
        public float value { get => current; set { current = value; onValueChanged.Invoke(value); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
        public void SetText(string value) => text = value;
    }
}
