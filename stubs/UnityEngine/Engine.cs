// Stand-in for the Unity player loop. The host (the example and the tests) drives it: Build runs
// scene-building code with Awake/OnEnable held back until it returns (as a scene load does), Step
// runs frames, scenes maps scene names to their builders, Reset starts a fresh world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static string pendingScene;
        internal static double time;
        static int frame, building;
        static List<Routine> routines = new List<Routine>();
        static List<Routine> invokes = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public string method;
            public int frame;
            public double time;
            public float repeat;
            public bool endOfFrame, done;
        }

        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            foreach (MonoBehaviour b in All()) Wake(b);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(float seconds) { Step((int)Math.Ceiling(seconds / FrameTime)); }

        static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            if (pendingScene != null) LoadScene();
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in All())
                    if (b.awoken && !b.started && Runs(b)) { b.started = again = true; Call(b, "Start"); }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here, and physics steps by that frame's
                // deltaTime; Unity runs FixedUpdate zero or more times per frame on a fixed
                // timestep.
                Send("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            // This loop sends no LateUpdate message, although Unity sends one to each running
            // behaviour after Update.
            Send("Update");
            RunRoutines(false);
            foreach (Routine r in invokes.ToArray())
            {
                if (r.owner.destroyed) r.done = true;
                else if (time + 1e-6 >= r.time)
                {
                    r.done = r.repeat < 0;
                    r.time += r.repeat;
                    Call(r.owner, r.method);
                }
            }
            invokes.RemoveAll(r => r.done);
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            // OnGUI is called once per frame here; Unity calls it once per GUI event, which is
            // usually several times a frame.
            Send("OnGUI");
            RunRoutines(true);
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Input.EndFrame();
        }

        static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (ReferenceEquals(go.transform.parent, null) && !go.keep) DestroyNow(go);
            SceneManager.activeScene = name;
            Action build;
            if (scenes.TryGetValue(name, out build)) Build(build);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (ReferenceEquals(go.transform.parent, null)) DestroyNow(go);
            destroyQueue.Clear();
            routines.Clear();
            invokes.Clear();
            scenes.Clear();
            pendingScene = null;
            SceneManager.activeScene = null;
            time = 0;
            Time.timeScale = 1;
            DG.Tweening.DOTween.KillAll();
            Resources.assets.Clear();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Application.quitRequested = false;
            Screen.width = 800;
            Screen.height = 480;
        }

        static IEnumerable<MonoBehaviour> All()
        {
            return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void Send(string message)
        {
            foreach (MonoBehaviour b in All()) if (b.started && Runs(b)) Call(b, message);
        }

        internal static List<MonoBehaviour> Behaviours(GameObject go)
        {
            List<MonoBehaviour> list = go.components.OfType<MonoBehaviour>().ToList();
            foreach (Transform child in go.transform.children.ToArray()) list.AddRange(Behaviours(child.gameObject));
            return list;
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (building > 0 || b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
            if (Runs(b)) Call(b, "OnEnable");
        }

        // Calls a message method by name (private and inherited ones too) with no or one argument.
        internal static void Call(object target, string name, object arg = null)
        {
            MethodInfo m;
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null) return;
            // The method's return value is dropped, so the body of an IEnumerator Start never runs
            // here; Unity would start it as a coroutine.
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        // An exception in a message method, coroutine or invoke is logged, as Unity logs it.
        static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator it)
        {
            Routine r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { r.done = true; return; }
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, including a nested
            // IEnumerator or a Coroutine, only waits until the next frame; Unity waits for a
            // yielded coroutine to finish and for a condition such as WaitUntil to hold.
            object y = r.it.Current;
            r.frame = frame;
            r.endOfFrame = y is WaitForEndOfFrame;
            r.time = y is WaitForSeconds ? time + ((WaitForSeconds)y).seconds : 0;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || r.endOfFrame != endOfFrame) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else if (endOfFrame || frame > r.frame && time + 1e-6 >= r.time) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines) if (r.owner == owner) r.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Routine { owner = owner, method = method, time = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(r => r.owner == owner && r.method == method);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            Component c = o as Component;
            if (go != null)
            {
                foreach (MonoBehaviour b in Behaviours(go))
                {
                    if (b.awoken && Runs(b)) Call(b, "OnDisable");
                    if (b.awoken) Call(b, "OnDestroy");
                }
                Transform parent = go.transform.parent;
                if (!ReferenceEquals(parent, null)) parent.children.Remove(go.transform);
                Forget(go);
            }
            else if (c != null)
            {
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && Runs((MonoBehaviour)c)) Call(c, "OnDisable");
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        // Takes an object and its children out of the scene: destroyed, or kept as an asset (a prefab).
        internal static void Forget(GameObject go, bool destroy = true)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform.children) Forget(child.gameObject, destroy);
            if (!destroy) return;
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation, bool posed) where T : Object
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                Call(copy, "OnEnable");
                return (T)copy;
            }
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.transform.position = posed ? position : source.transform.position;
            root.transform.rotation = posed ? rotation : source.transform.rotation;
            foreach (MonoBehaviour b in Behaviours(root)) Wake(b);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.transform.GetType(), source.name);
            go.activeSelfValue = source.activeSelfValue;
            go.tag = source.tag;
            go.transform.rotation = source.transform.rotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // As after Unity's deserialization, no public list, array, string, event or serializable
        // class field is left null.
        internal static void InitSerialized(object o)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if ((ft.IsDefined(typeof(SerializableAttribute), false) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Activator.CreateInstance(ft));
                }
        }

        // Copies what Unity serializes: public fields that are not delegates; references into the
        // copied hierarchy point at the copies.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Only public fields are copied, so a private [SerializeField] field, which Unity
            // copies, keeps the value the new instance was constructed with.
            for (Type t = from.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            if (value is UnityEventBase)
            {
                UnityEventBase e = (UnityEventBase)Activator.CreateInstance(value.GetType());
                e.calls.AddRange(((UnityEventBase)value).calls);
                return e;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in (IList)value) copy.Add(Copy(e, map));
                return copy;
            }
            // Any other reference is shared, so original and clone end up with the same instance
            // of a [Serializable] class field or a Dictionary field; Unity gives the clone its own
            // copy of a serializable class and does not copy a Dictionary at all.
            return value;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }
}
