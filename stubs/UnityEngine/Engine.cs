// Stand-in for the Unity engine: the player loop (lifecycle messages, coroutines, invokes, fixed
// steps, end-of-frame destroys and scene loads), Instantiate's cloning and the serializer
// defaults. Engine itself is not Unity API: it holds the few calls the host makes in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool buildingAsset, buildingScene, inFixed;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Object> destroyQueue = new List<Object>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Timer> timers = new List<Timer>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
        internal static float gameTime, fixedTime, frameDelta, realTime, accumulator;
        internal static int frame, fixedStep;
        /// <summary>Exceptions thrown by the game's messages, logged as Unity logs them.</summary>
        public static readonly List<string> Errors = new List<string>();

        class Timer { public MonoBehaviour owner; public string method; public float at, rate; public int frame; }

        // ---- host-only calls ----
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
        /// <summary>Builds a prefab template: no lifecycle, not in the scene, kept across loads.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAsset = true;
            try { return build(); } finally { buildingAsset = false; }
        }
        public static void PressKey(KeyCode key) { keysNext.Add(key); }
        /// <summary>Every live scene object, active or not.</summary>
        public static IEnumerable<GameObject> AllObjects() { return objects.ToList(); }
        public static void RunSeconds(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) RunFrame();
        }
        /// <summary>Back to a clean engine (for tests): no objects, scenes, timers or prefs cache; Random reseeded.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear(); components.Clear(); behaviours.Clear(); destroyQueue.Clear();
            coroutines.Clear(); timers.Clear(); scenes.Clear(); Errors.Clear();
            pendingScene = null; keysNow.Clear(); keysNext.Clear();
            gameTime = fixedTime = frameDelta = realTime = accumulator = 0; frame = fixedStep = 0;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f;
            Physics.Reset();
            Random.Seed(1);
            PlayerPrefs.Reload();
            UICamera.lastEventPosition = Vector2.zero;
            UnityEngine.Purchasing.GOIAP.answerPaid = false;
        }

        public static void RunFrame()
        {
            keysNow = keysNext;
            keysNext = new HashSet<KeyCode>();
            frame++;
            // Each frame advances exactly 1/60 of a real second here, so frame length never
            // varies; Unity measures how long each frame really took.
            float realDt = 1f / 60f;
            realTime += realDt;
            float dt = realDt * Time.timeScale;
            RunStarts();
            if (Time.timeScale > 0)
            {
                accumulator += dt;
                for (int steps = 0; accumulator >= Time.fixedDeltaTime; steps++)
                {
                    // After 20 fixed steps in one frame, the remaining backlog is dropped here;
                    // Unity limits catch-up through Time.maximumDeltaTime, which this Time class
                    // does not have.
                    if (steps == 20) { accumulator = 0; break; }
                    accumulator -= Time.fixedDeltaTime;
                    inFixed = true;
                    fixedStep++;
                    fixedTime += Time.fixedDeltaTime;
                    RunStarts();
                    Broadcast("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Resume(c => c.wait == Wait.Fixed && c.step < fixedStep);
                    inFixed = false;
                }
            }
            gameTime += dt;
            frameDelta = dt;
            RunStarts();
            Broadcast("Update");
            Resume(c => (c.wait == Wait.Frame && c.frame < frame)
                || (c.wait == Wait.Scaled && c.frame < frame && c.until <= gameTime)
                || (c.wait == Wait.Real && c.until <= realTime));
            foreach (Timer t in timers.ToList())
            {
                if (!timers.Contains(t) || t.at > gameTime || t.frame >= frame) continue;
                if (t.rate >= 0) t.at += Math.Max(t.rate, 0.0001f); else timers.Remove(t);
                Call(t.owner, t.method, null);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> queue = destroyQueue;
                destroyQueue = new List<Object>();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => ReferenceEquals(g.transform.parent, null) && !g.dontDestroy).ToList()) DestroyNow(go);
            int first = objects.Count;
            buildingScene = true;
            try { scenes[name](); } finally { buildingScene = false; }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.activeInHierarchy) AwakeObject(go);
        }

        // ---- lifecycle ----
        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
        }
        internal static void Added(Component c)
        {
            if (!buildingScene && !c.gameObject.isAsset && c.gameObject.activeInHierarchy && c is MonoBehaviour mb) AwakeBehaviour(mb);
        }
        static void AwakeBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable", null); }
        }
        static void AwakeObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) AwakeBehaviour(mb);
        }
        static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            AwakeObject(go);
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }
        static void DisableTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Disable(mb);
            foreach (Transform child in go.transform.children.ToList()) DisableTree(child.gameObject);
        }
        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            CancelInvokes(mb, null);
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null); }
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset || buildingScene) return;
            if (nowActive) AwakeTree(go); else DisableTree(go);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject.isAsset || buildingScene || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) AwakeBehaviour(mb);
            else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null); }
        }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.started && Runs(mb)) { mb.started = true; Call(mb, "Start", null); }
        }
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && Runs(mb) && Find(mb.GetType(), message, 0) != null) Call(mb, message, null);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed) destroyQueue.Add(obj);
        }
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.SetParent(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- messages ----
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }
        internal static object Call(object target, string name, object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; args != null && i < args.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
                    args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                string text = e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + name + ": " + e.InnerException.Message;
                Errors.Add(text + "\n" + e.InnerException.StackTrace);
                Console.Error.WriteLine(text);
                return null;
            }
        }
        /// <summary>Sends a message to every behaviour of the object that has the method; returns how many had it.</summary>
        public static int Send(GameObject go, string method, object[] args)
        {
            int count = 0;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && Find(mb.GetType(), method, args == null ? 0 : args.Length) != null)
                {
                    count++;
                    Call(mb, method, args == null ? null : (object[])args.Clone());
                }
            return count;
        }

        // ---- coroutines and invokes ----
        internal enum Wait { None, Frame, Scaled, Real, Fixed }
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            // A coroutine starts here even when its owner's object is inactive; Unity refuses to
            // start a coroutine on an inactive object and logs an error.
            Coroutine co = new Coroutine { owner = owner, routine = routine, name = name };
            if (routine == null) return co;
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Errors.Add(e.ToString());
                Console.Error.WriteLine(e.GetType().Name + " in coroutine of " + co.owner.GetType().Name + ": " + e.Message);
                more = false;
            }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            // Only WaitForSeconds, WaitForSecondsRealtime and WaitForFixedUpdate are recognised
            // here; anything else, including a nested IEnumerator or a Coroutine, waits a single
            // frame, whereas Unity waits until that nested routine has finished.
            object y = co.routine.Current;
            co.frame = frame;
            co.step = fixedStep;
            if (y is WaitForSeconds ws) { co.wait = Wait.Scaled; co.until = gameTime + ws.seconds; }
            else if (y is WaitForSecondsRealtime wr) { co.wait = Wait.Real; co.until = realTime + wr.seconds; }
            else if (y is WaitForFixedUpdate) co.wait = Wait.Fixed;
            else co.wait = Wait.Frame;
        }
        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                if (due(co)) Advance(co);
            }
        }
        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && (name == null || c.name == name)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            timers.Add(new Timer { owner = owner, method = method, at = gameTime + time, rate = rate, frame = frame });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            // An unknown scene name throws here; Unity's SceneManager.LoadScene logs an error
            // instead and leaves the current scene as it is.
            if (!scenes.ContainsKey(name)) throw new ArgumentException("no scene named " + name);
            pendingScene = name;
        }

        // ---- Instantiate ----
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) Serializer.CopyFields(pair.Key, pair.Value, map);
            root.name = source.name + "(Clone)";
            if (position.HasValue) { root.transform.localPos = position.Value; root.transform.localRot = rotation.Value; }
            if (!ReferenceEquals(parent, null)) root.transform.SetParent(parent);
            if (!root.isAsset && !buildingScene) AwakeTree(root);
            return (T)map[original];
        }
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPos = source.transform.localPos;
            go.transform.localRot = source.transform.localRot;
            go.transform.localScl = source.transform.localScl;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }
    }

    /// <summary>Which fields Unity serializes, its defaults for new components, and field copying for Instantiate.</summary>
    static class Serializer
    {
        static Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }
        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct counts as serializable here; Unity serializes primitives, enums and its
            // own structs such as Vector3, but a custom struct only when it is marked
            // [Serializable].
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays or lists whose elements are themselves arrays or lists, such as int[][], pass
            // this check here, though Unity does not serialize nested collections.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (IsList(t)) return Serializable(t.GetGenericArguments()[0]);
            return PlainClass(t);
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        static bool PlainClass(Type t) { return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly; }
        static object New(Type t)
        {
            return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Null arrays, lists, strings and [Serializable] class fields get the empty value the inspector leaves.</summary>
        internal static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (PlainClass(t) && depth < 4)
                {
                    // Nested [Serializable] fields are filled in only four levels deep here;
                    // Unity's serializer continues to a depth of ten.
                    object value = New(t);
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map));
        }
        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            object instance = New(value.GetType());
            CopyFields(value, instance, map);
            return instance;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal Engine.Wait wait;
        internal float until;
        internal int frame, step;
        internal bool done;
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public static class Time
    {
        public static float time { get { return Engine.inFixed ? Engine.fixedTime : Engine.gameTime; } }
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : Engine.frameDelta; } }
        public static float unscaledDeltaTime { get { return 1f / 60f; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None, D, E, R, S }
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysNow.Contains(key); }
    }

    /// <summary>
    /// The game may set this, but nothing reads it: RunFrame always steps 1/60 of a second, whereas
    /// Unity paces its frames by this rate.
    /// </summary>
    public static class Application { public static int targetFrameRate = -1; }
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
    /// <summary>Draws nothing: there is no renderer.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad goes, then the scene is built.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
