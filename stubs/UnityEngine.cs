// Stand-in for the Unity engine's UnityEngine API: only the members the game's scripts call, worked out
// from their callers. Engine.cs beside it does the host's part (scene, frame loop, input).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return (bool)a ? (bool)b && ReferenceEquals(a, b) : !(bool)b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static GameObject Instantiate(GameObject original, Transform parent = null) { return Engine.Copy(original, parent); }
        public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        bool active = true;
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.Register(this);
        }

        public void SetActive(bool value) { active = value; }
        public bool CompareTag(string t) { return tag == t; }
        /// <summary>
        /// Only a plain name matches here, while Unity's GameObject.Find also accepts a
        /// slash-separated path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            T c = GetComponent<T>();
            return c != null || transform.parent == null ? c : transform.parent.gameObject.GetComponentInParent<T>();
        }

        /// <summary>
        /// Calls the method by name on each script, private ones too; false when none has it.
        /// </summary>
        public bool SendMessage(string methodName, object value = null)
        {
            // Unity's SendMessage returns nothing and logs an error when no script has the method.
            // This stub instead returns whether any script had it.
            bool found = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                found |= Engine.Call(b, methodName, value);
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            // Setting the parent keeps localPosition, so the world position shifts with the new
            // parent. Unity's parent setter keeps the world position instead.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Only offsets are summed, and the parent's rotation and scale are ignored, unlike
            // Unity. For example, a parent at (2,0) with local (1,0) gives (3,0).
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The rect is always centred on a fixed middle pivot, with sizeDelta as its size. In Unity
        /// it also depends on the anchors and the pivot.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = System.Math.Clamp(t, 0, 1);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
        public static float Distance(Vector2 a, Vector2 b) { return (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        /// <summary>
        /// Unity prints each channel with three decimals, as RGBA(1.000, 1.000, 1.000, 1.000). Here
        /// the floats print as they are, so white prints as RGBA(1, 1, 1, 1).
        /// </summary>
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Linear between keys, clamped at the ends.
        /// </summary>
        public float Evaluate(float t)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (t <= keys[i].time)
                {
                    if (i == 0) return keys[0].value;
                    Keyframe a = keys[i - 1], b = keys[i];
                    // This is a straight-line blend, where Unity follows the keys' tangents. For
                    // example, keys (0,0) and (2,10) at t=0.5 give 0 + 10*0.5/2 = 2.5.
                    return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// A box of this size, centred on its object.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
    }

    public class SpriteMask : Component
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public string state;
        public string trigger;
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string stateName) { state = stateName; }
        public void SetBool(string param, bool value) { bools[param] = value; }
        public void SetTrigger(string param) { trigger = param; }
    }

    /// <summary>
    /// No sound device: the clips played are kept for the host to show.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public static List<string> played = new List<string>();
        public void PlayOneShot(AudioClip clip) { played.Add(clip.name); }
    }

    public class Camera : Behaviour
    {
        public static Camera main = new Camera();
        /// <summary>
        /// Screen units are world units here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public enum KeyCode { None, H, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static KeyCode keyDown;
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
    }

    public static class Time
    {
        public const float step = 0.1f;
        public static float timeScale = 1;
        public static float time;
        /// <summary>
        /// Each frame is a fixed 0.1 s scaled by timeScale, so a timeScale of 0 gives 0. Unity
        /// measures the real frame time instead.
        /// </summary>
        public static float deltaTime { get { return step * timeScale; } }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Application
    {
        /// <summary>
        /// Both paths are the working directory here. Unity points dataPath at the project's Assets
        /// folder and persistentDataPath at a per-user folder.
        /// </summary>
        public static string dataPath = System.IO.Directory.GetCurrentDirectory();
        public static string persistentDataPath = dataPath;
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.Error.WriteLine(message); }
        public static void LogError(object message) { System.Console.Error.WriteLine("Error: " + message); }
    }

    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
    public class ContextMenu : System.Attribute { public ContextMenu(string name) { } }
    public class Tooltip : System.Attribute { public Tooltip(string tooltip) { } }

    /// <summary>
    /// Serializes the fields Unity would (public and [SerializeField], not [NonSerialized]), through Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(System.Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(System.NonSerializedAttribute))).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }
}
