// Stand-in for the Unity player loop: a small driver that runs frames (Start, FixedUpdate, Update,
// coroutines, LateUpdate, end of frame, destroys, scene loads), the lifecycle messages,
// coroutines and yield instructions, Instantiate as a deep copy, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int lastStepFrame = -1;
        internal bool done;
    }

    /// <summary>
    /// The frame driver of the stand-in engine: tests and the start program call Frame/Run to let time pass.
    /// </summary>
    public static class PlayerLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        /// <summary>Clears every object, coroutine, pref, input and the time; the active scene gets the given name.</summary>
        public static void Reset(string sceneName = "Scene")
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.timeSinceLevelLoad = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
            Input.ResetValues();
            Resources.Clear();
            SceneManagement.SceneManager.ResetTo(sceneName);
            Application.ResetValues();
            Screen.ResetValues();
            Holders.ResetValues();
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // deltaTime is dt times timeScale with no cap; Unity limits it to
            // Time.maximumDeltaTime, so a long frame advances Unity's game time by less than it
            // does here.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            Behaviour[] all = Behaviours();
            foreach (Behaviour b in all)
            {
                if (b is MonoBehaviour mb && Live(b) && !b.started)
                {
                    b.started = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator e)
                    {
                        StartCoroutine(mb, e);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame here, with the same dt as Update; Unity runs
            // it on Time.fixedDeltaTime, zero or more times per frame depending on how much time
            // has built up.
            CallAll("FixedUpdate");
            CallAll("Update");
            StepCoroutines(false);
            CallAll("LateUpdate");
            StepCoroutines(true);
            ProcessDestroys();
            SceneManagement.SceneManager.Tick();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Run(int frames, float dt = 1f / 30f)
        {
            for (int i = 0; i < frames; i++)
            {
                Frame(dt);
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void RunSeconds(float seconds, float dt = 1f / 30f)
        {
            float end = Time.unscaledTime + seconds - dt * 0.5f;
            while (Time.unscaledTime < end)
            {
                Frame(dt);
            }
        }

        /// <summary>Runs frames until the condition holds; false when it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float dt = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Frame(dt);
            }
            return condition();
        }

        internal static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToArray();

        internal static void Register(GameObject go) => objects.Add(go);

        private static Behaviour[] Behaviours() =>
            objects.Where(o => !o.destroyed).SelectMany(o => o.components).OfType<Behaviour>().ToArray();

        private static bool Live(Behaviour b) => !b.destroyed && b.enabledCalled;

        private static void CallAll(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b is MonoBehaviour mb && Live(b) && b.started)
                {
                    Call(mb, message);
                }
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b)
            {
                UpdateState(b);
            }
        }

        internal static void RefreshBehaviour(Behaviour b) => UpdateState(b);

        internal static void RefreshActivation(GameObject go)
        {
            if (go == null || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    UpdateState(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActivation(child.go);
            }
        }

        private static void UpdateState(Behaviour b)
        {
            if (b.destroyed || b.go == null || !objects.Contains(b.go))
            {
                return;
            }
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "Awake");
                }
                if (b.destroyed)
                {
                    return;
                }
                active = b.go.activeInHierarchy;
            }
            bool shouldEnable = active && b.enabled;
            if (shouldEnable && !b.enabledCalled)
            {
                b.enabledCalled = true;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "OnEnable");
                }
            }
            else if (!shouldEnable && b.enabledCalled)
            {
                b.enabledCalled = false;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "OnDisable");
                }
            }
            if (!active && b is MonoBehaviour owner)
            {
                StopCoroutines(owner);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            string key = type.FullName + ":" + name + ":" + paramCount;
            if (!methodCache.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethod);
                }
                methodCache[key] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // A message by name (SendMessage): a method with no parameter or with one.
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            object[] args = new[] { value };
            if (m == null || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                m = FindMethod(mb.GetType(), name, 0);
                args = null;
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e)
                {
                    StartCoroutine(mb, e);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void Step(Coroutine c)
        {
            c.lastStepFrame = Time.frameCount;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    if (c.stack.Count > 0)
                    {
                        c.stack.Pop();
                    }
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                        return;
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = cur;
                if (cur is WaitForSeconds w)
                {
                    c.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingOn;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || c.lastStepFrame == Time.frameCount)
            {
                return false;
            }
            switch (w)
            {
                case WaitForSeconds _:
                    return Time.time >= c.resumeAt;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction y:
                    return !y.keepWaiting;
                default:
                    return true;
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c))
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        DestroyNow(entry.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.go);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.go?.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Transform || c.destroyed)
            {
                return;
            }
            if (c is Behaviour b)
            {
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    if (b is MonoBehaviour mb)
                    {
                        Call(mb, "OnDisable");
                    }
                }
                if (b.awoken && b is MonoBehaviour owner)
                {
                    Call(owner, "OnDestroy");
                }
                if (b is MonoBehaviour m)
                {
                    StopCoroutines(m);
                }
            }
            c.destroyed = true;
        }

        // On a scene load: everything not marked DontDestroyOnLoad.
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parentTransform == null && !o.dontDestroyOnLoad).ToArray())
            {
                DestroyNow(go);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component sourceComponent && !(pair.Key is Transform))
                {
                    CopyFields(sourceComponent, pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            string scene = parent != null ? parent.go.sceneName : SceneManagement.SceneManager.GetActiveScene().name;
            foreach (var pair in map)
            {
                if (pair.Value is GameObject g)
                {
                    g.sceneName = scene;
                }
            }
            if (parent != null)
            {
                root.transform.parentTransform = parent;
                parent.children.Add(root.transform);
                if (worldPositionStays && position == null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            foreach (var pair in map)
            {
                if (pair.Value is GameObject g)
                {
                    objects.Add(g);
                }
            }
            RefreshActivation(root);
            return original is Component ? (Object)map[original] : root;
        }

        private static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(true)
            {
                name = src.name,
                tag = src.tag,
                layer = src.layer,
                isStatic = src.isStatic,
                activeSelfFlag = src.activeSelfFlag
            };
            map[src] = go;
            foreach (Component c in src.components.Where(x => !x.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c is Transform t)
                {
                    var transformCopy = (Transform)copy;
                    go.transformComponent = transformCopy;
                    transformCopy.localPosition = t.localPosition;
                    transformCopy.localRotation = t.localRotation;
                    transformCopy.localScale = t.localScale;
                    if (t is RectTransform)
                    {
                        CopyFields(t, transformCopy, map);
                    }
                }
                else if (c is Behaviour b)
                {
                    SetEnabledSilently((Behaviour)copy, b.enabled);
                }
            }
            foreach (Transform child in src.transform.children.Where(x => !x.destroyed))
            {
                GameObject childCopy = CopyTree(child.go, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static readonly FieldInfo enabledField = typeof(Behaviour).GetField("enabledFlag", BindingFlags.Instance | BindingFlags.NonPublic);

        private static void SetEnabledSilently(Behaviour b, bool value) => enabledField.SetValue(b, value);

        private static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        // Fields are copied as in Unity: public and [SerializeField] ones of the project's scripts, all of the engine's types.
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map, engine));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t))
            {
                return true;
            }
            // Unity serializes no nested collections, so it skips an array or List whose elements
            // are arrays or Lists (for example int[][] or List<int[]>); this recursion accepts
            // such a field, and it is deep-copied.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Remap(object value, Dictionary<object, object> map, bool engine)
        {
            // A null stays null in the clone; Unity's serializer has no null for a field of a
            // [Serializable] plain class without SerializeReference, so Unity's clone gets a new
            // default instance instead.
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (value is Object || t.IsPrimitive || t.IsEnum || value is string || value is Delegate)
            {
                return value is Object && map.TryGetValue(value, out object mapped) ? mapped : value;
            }
            // The map makes a plain object that is reached twice share one copy, so shared
            // references and cycles survive the copy; Unity's serializer, without
            // SerializeReference, gives each field its own copy.
            if (map.TryGetValue(value, out object done))
            {
                return done;
            }
            if (value is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                map[value] = copy;
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Remap(a.GetValue(i), map, engine), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map, engine));
                }
                return list;
            }
            // A struct is returned as the same boxed value, so Object references inside it still
            // point into the source tree; Unity remaps references inside serialized structs to the
            // clone's own objects, as it does for any other field.
            if (t.IsValueType || (!engine && !Serializable(t)) || (engine && !IsEngineType(t) && !t.IsDefined(typeof(SerializableAttribute), false)))
            {
                return value;
            }
            object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[value] = obj;
            CopyFields(value, obj, map);
            return obj;
        }
    }
}
