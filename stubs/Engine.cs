// Stand-in for the Unity engine's host part, not a Unity API: the live scene, Instantiate and Destroy,
// the frame loop (Start, Update, coroutines, triggers, destroys) and calling scripts' methods by name.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public int frame;
            public float time;
        }

        const float Eps = 0.001f;
        static List<GameObject> scene = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        static bool loading;
        static int frame;

        public static IEnumerable<GameObject> Live() { return scene.ToArray(); }
        internal static void Register(GameObject g) { scene.Add(g); }

        internal static void Added(Component c)
        {
            if (!loading && scene.Contains(c.gameObject)) Call(c, "Awake");
        }

        /// <summary>
        /// Destroys the last scene, builds the next one, then wakes its scripts.
        /// </summary>
        public static void Load(System.Action build)
        {
            foreach (GameObject g in scene.ToArray()) Kill(g);
            routines.Clear(); destroys.Clear(); touching.Clear();
            AudioSource.played.Clear();
            Time.time = 0; Time.timeScale = 1; frame = 0;
            loading = true;
            build();
            loading = false;
            foreach (GameObject g in scene.ToArray()) Awake(g);
        }

        /// <summary>
        /// A prefab: built like a scene object, but not live.
        /// </summary>
        public static GameObject Prefab(GameObject g)
        {
            scene.Remove(g);
            foreach (Transform c in g.transform.children) Prefab(c.gameObject);
            return g;
        }

        static void Awake(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Call(c, "Awake");
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started) { b.started = true; Call(b, "Start"); }
            }
            foreach (MonoBehaviour b in Running()) if (b.started) Call(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner) routines.Remove(r);
                else if (frame >= r.frame && Time.time + Eps >= r.time) Step(r);
            }
            Triggers();
            foreach (var d in destroys.ToArray())
            {
                if (Time.time + Eps >= d.Value) { destroys.Remove(d); Kill(d.Key); }
            }
            Input.keyDown = KeyCode.None;
        }

        static List<MonoBehaviour> Running()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(e);
            routines.Add(r);
            Step(r);
        }

        /// <summary>
        /// Runs a coroutine to its next wait; a yielded IEnumerator runs to its end first.
        /// </summary>
        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                if (!top.MoveNext()) { r.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { r.stack.Push(inner); continue; }
                r.frame = frame + 1;
                r.time = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
            routines.Remove(r);
        }

        static void Triggers()
        {
            Collider2D[] all = Object.FindObjectsOfType<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    if (System.Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && System.Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b))) Touch(a, b, "OnTriggerEnter2D");
                    }
                }
            }
            foreach (var p in touching)
            {
                if (!now.Contains(p) && p.Item1 && p.Item2) Touch(p.Item1, p.Item2, "OnTriggerExit2D");
            }
            touching = now;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            a.gameObject.SendMessage(message, b);
            b.gameObject.SendMessage(message, a);
        }

        internal static void Destroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)obj;
            scene.Remove(g);
            foreach (Component k in g.components) k.destroyed = true;
            foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
            g.transform.parent = null;
        }

        /// <summary>
        /// Calls a method by name, as Unity does, converting a typed argument to its parameter; an
        /// exception is logged and play goes on.
        /// </summary>
        internal static bool Call(Component c, string methodName, object value = null)
        {
            if (!methods.TryGetValue((c.GetType(), methodName), out MethodInfo m))
            {
                for (System.Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                }
                methods[(c.GetType(), methodName)] = m;
            }
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                object arg = ps.Length == 0 ? null : To(value, ps[0].ParameterType);
                m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.InnerException ?? e);
            }
            return true;
        }

        static object To(object value, System.Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? System.Enum.Parse(type, s) : System.Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Instantiate: copies the hierarchy and its components. References into the copied
        /// hierarchy point at the copies, others stay; the game's plain values and arrays are copied.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var originals = new List<GameObject>();
            Collect(original, originals);
            foreach (GameObject g in originals)
            {
                map[g] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
                foreach (Component c in g.components) map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            foreach (var pair in map.ToArray()) CopyFields(pair.Key, pair.Value, map);
            GameObject copy = (GameObject)map[original];
            copy.transform.parent = parent;
            copy.name = original.name + "(Clone)";
            foreach (GameObject g in originals) scene.Add((GameObject)map[g]);
            foreach (GameObject g in originals) Awake((GameObject)map[g]);
            return copy;
        }

        static void Collect(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform c in g.transform.children) Collect(c.gameObject, list);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (System.Type t = from.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Object) return v;
            System.Type t = v.GetType();
            if (v is System.Array a)
            {
                System.Array c = (System.Array)a.Clone();
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList c = (IList)System.Activator.CreateInstance(t);
                foreach (object e in list) c.Add(CopyValue(e, map));
                return c;
            }
            if (t.Assembly != typeof(Engine).Assembly || t.IsEnum) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
