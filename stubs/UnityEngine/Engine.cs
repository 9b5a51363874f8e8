// Stand-in for the Unity player loop: object registry, lifecycle messages in Unity's order, the
// frame clock that the host steps, coroutines, Invoke, the main-thread SynchronizationContext,
// scene loading from factories that the host registers, and the placeholder rules for scene and
// prefab content. The host (the start, or a test) drives it through this class.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        private static readonly List<(Object obj, float time)> _delayedDestroys = new List<(Object, float)>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> _sceneFactories = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Component> _pending = new List<Component>();
        private static readonly MainContext _context = new MainContext();
        private static int _batchDepth;
        private static int _scene;
        private static string _pendingScene;
        private static List<GameObject> _building;

        public static string ActiveSceneName { get; private set; }
        public static IReadOnlyList<GameObject> Objects => _objects;

        /// <summary>Exceptions thrown by game code inside engine callbacks (Unity logs and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Where Debug.Log and friends print.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Raised whenever a Text's content changes.</summary>
        public static event Action<UnityEngine.UI.Text> TextChanged;

        /// <summary>Run once per frame after Update (DOTween's update).</summary>
        internal static event Action FrameHook;

        /// <summary>Run by Reset, for stand-ins that keep their own state.</summary>
        internal static event Action ResetHook;

        /// <summary>Starts (or restarts) the engine on the calling thread, which becomes the main thread.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (var go in _objects)
            {
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _operations.Clear();
            _delayedDestroys.Clear();
            _destroyQueue.Clear();
            _pending.Clear();
            _sceneFactories.Clear();
            Errors.Clear();
            _batchDepth = 0;
            _scene = 0;
            _pendingScene = null;
            _building = null;
            ActiveSceneName = null;
            _context.Clear();
            Time.Reset();
            Input.Reset();
            if (persistentDataPath != null) Application.persistentDataPath = persistentDataPath;
            ResetHook?.Invoke();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static void RegisterScene(string name, Action build) => _sceneFactories[name] = build;

        /// <summary>Loads a scene at once (the player's first scene).</summary>
        public static void LoadScene(string name) => DoLoadScene(name);

        /// <summary>Steps one frame of the player loop, advancing the clock by dt seconds.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            _context.Run();
            foreach (var b in _behaviours.ToArray())
            {
                if (Object.Alive(b) && b.awoken && !b.started && Active(b))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
            // No FixedUpdate is sent and no physics step runs in this stub, whereas Unity calls
            // FixedUpdate on its fixed timestep before Update.
            RunMessage("Update");
            RunCoroutines(false);
            RunInvokes();
            foreach (var op in _operations.ToArray())
            {
                if (op.Poll())
                {
                    _operations.Remove(op);
                    op.Finish();
                }
            }
            FrameHook?.Invoke();
            RunMessage("LateUpdate");
            RunCoroutines(true);
            foreach (var d in _delayedDestroys.ToArray())
            {
                if (Time.time >= d.time)
                {
                    _delayedDestroys.Remove(d);
                    Destroy(d.obj, 0);
                }
            }
            while (_destroyQueue.Count > 0)
            {
                var obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (_pendingScene != null)
            {
                var name = _pendingScene;
                _pendingScene = null;
                DoLoadScene(name);
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationFocus/OnApplicationPause/OnApplicationQuit to every live behaviour.</summary>
        public static void SendApplicationMessage(string message, params object[] args)
        {
            foreach (var b in _behaviours.ToArray())
                if (Object.Alive(b) && b.awoken) Call(b, message, args);
        }

        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>
        /// Presses the active Button or Toggle on the newest object named name; "NAME#N" presses
        /// the N-th such button, oldest first (the N-th row of a list).
        /// </summary>
        public static bool Tap(string name)
        {
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out var n) && n > 0)
            {
                foreach (var go in _objects.ToArray())
                    if (go.name == name.Substring(0, hash) && go.activeInHierarchy && Press(go, false) && --n == 0) return Press(go, true);
                return false;
            }
            for (var i = _objects.Count - 1; i >= 0; i--)
            {
                var go = _objects[i];
                if (go.name == name && go.activeInHierarchy && Press(go, true)) return true;
            }
            return false;
        }

        private static bool Press(GameObject go, bool press)
        {
            foreach (var c in go.components)
            {
                try
                {
                    if (c is UnityEngine.UI.Button button && button.isActiveAndEnabled && button.interactable)
                    {
                        if (press) button.onClick.Invoke();
                        return true;
                    }
                    if (c is UnityEngine.UI.Toggle toggle && toggle.isActiveAndEnabled && toggle.interactable)
                    {
                        if (press) toggle.isOn = !toggle.isOn;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    // Unity logs a handler's exception and goes on
                    ReportException(e);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Types text into the InputField (or Text) on the newest object named name.</summary>
        public static bool Type(string name, string text)
        {
            for (var i = _objects.Count - 1; i >= 0; i--)
            {
                var go = _objects[i];
                if (go.name != name || !go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is UnityEngine.UI.InputField field)
                    {
                        field.text = text;
                        return true;
                    }
                    if (c is UnityEngine.UI.Text label)
                    {
                        label.text = text;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>The newest live component of type T, on an object named name if one is given.</summary>
        public static T Find<T>(string name = null) where T : class
        {
            for (var i = _objects.Count - 1; i >= 0; i--)
            {
                if (name != null && _objects[i].name != name) continue;
                if (_objects[i].GetComponentStrict(typeof(T)) is T found) return found;
            }
            return null;
        }

        internal static void RaiseTextChanged(UnityEngine.UI.Text text) => TextChanged?.Invoke(text);
        internal static void OnFrame(Action hook) => FrameHook += hook;
        internal static void OnReset(Action hook) => ResetHook += hook;

        // ---------------------------------------------------------------- registry and lifecycle

        internal static void Register(GameObject go)
        {
            go.scene = _scene;
            _objects.Add(go);
            _building?.Add(go);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            go.placeholder = true;
            _objects.Remove(go);
        }

        private static bool Active(MonoBehaviour b) =>
            b.enabledValue && !b.pendingWake && b.go != null && b.go.activeInHierarchy;

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!required.type.IsAbstract && go.GetComponentStrict(required.type) == null)
                    AddComponent(go, required.type);
            _batchDepth++;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            EndBatch();
            return c;
        }

        private static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            _pending.Add(c);
            if (c is MonoBehaviour b)
            {
                b.pendingWake = true;
                _behaviours.Add(b);
            }
        }

        private static void EndBatch()
        {
            if (--_batchDepth > 0) return;
            _batchDepth++;
            for (var i = 0; i < _pending.Count; i++)
                if (_pending[i].go.placeholder && Object.Alive(_pending[i])) FillFields(_pending[i]);
            var woken = _pending.ToArray();
            _pending.Clear();
            _batchDepth--;
            foreach (var c in woken)
                if (c is MonoBehaviour b) b.pendingWake = false;
            foreach (var c in woken)
                if (c is MonoBehaviour b && Object.Alive(b)) Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (b.pendingWake || !b.go.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (Object.Alive(b) && Active(b) && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Call(b, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfValue == value) return;
            var was = go.activeInHierarchy;
            go.activeSelfValue = value;
            if (was == go.activeInHierarchy) return;
            foreach (var b in BehavioursIn(go.transform))
            {
                if (!Object.Alive(b) || b.go.activeInHierarchy != value) continue;
                if (value) Wake(b);
                else
                {
                    Disable(b);
                    StopAllCoroutines(b);
                }
            }
        }

        internal static void SetEnabled(Behaviour behaviour, bool value)
        {
            if (behaviour.enabledValue == value) return;
            behaviour.enabledValue = value;
            if (!(behaviour is MonoBehaviour b) || b.go == null || !b.go.activeInHierarchy) return;
            if (value) Wake(b);
            else Disable(b);
        }

        private static List<MonoBehaviour> BehavioursIn(Transform root)
        {
            var list = new List<MonoBehaviour>();
            void Walk(Transform t)
            {
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour b) list.Add(b);
                foreach (var child in t.children.ToArray()) Walk(child);
            }
            Walk(root);
            return list;
        }

        internal static void Reparent(Transform t, Transform parent)
        {
            t.parentValue?.children.Remove(t);
            t.parentValue = parent;
            parent?.children.Add(t);
        }

        internal static void Destroy(Object obj, float t)
        {
            // Destroying a Transform is silently skipped here, whereas Unity refuses it and logs
            // an error telling the caller to destroy the game object instead.
            if (!Object.Alive(obj) || obj is Transform) return;
            if (t > 0) _delayedDestroys.Add((obj, Time.time + t));
            else if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Disable(b);
                    if (b.awoken) Call(b, "OnDestroy");
                    Forget(b);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (!(obj is GameObject go))
            {
                obj.destroyed = true;
                return;
            }
            var behaviours = BehavioursIn(go.transform);
            foreach (var b in behaviours) Disable(b);
            foreach (var b in behaviours)
                if (b.awoken && Object.Alive(b)) Call(b, "OnDestroy");
            Reparent(go.transform, null);
            void Kill(Transform t)
            {
                foreach (var child in t.children.ToArray()) Kill(child);
                foreach (var comp in t.gameObject.components)
                {
                    if (comp is MonoBehaviour mb) Forget(mb);
                    comp.destroyed = true;
                }
                t.gameObject.destroyed = true;
                _objects.Remove(t.gameObject);
            }
            Kill(go.transform);
        }

        private static void Forget(MonoBehaviour b)
        {
            _behaviours.Remove(b);
            StopAllCoroutines(b);
            _invokes.RemoveAll(i => i.behaviour == b);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // For a child object this stub marks the whole root as kept, whereas Unity warns that
            // DontDestroyOnLoad works only for root objects and leaves the object to be unloaded.
            var root = go.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.scene = -1;
        }

        internal static void SendMessage(GameObject go, string methodName)
        {
            var received = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && HasMethod(b, methodName))
                {
                    received = true;
                    Call(b, methodName);
                }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---------------------------------------------------------------- messages by name

        private static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                if (found != null) break;
            }
            _methods[key] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour b, string name) => FindMethod(b.GetType(), name, 0) != null;

        /// <summary>Calls a message method if the behaviour has one; an exception is logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
                return null;
            }
        }

        internal static void ReportException(Exception e)
        {
            Errors.Add(e);
            Log("Exception: " + e);
        }

        private static void RunMessage(string name)
        {
            foreach (var b in _behaviours.ToArray())
                if (Object.Alive(b) && b.started && Active(b)) Call(b, name);
        }

        // ---------------------------------------------------------------- Invoke

        private sealed class InvokeEntry
        {
            public MonoBehaviour behaviour;
            public string method;
            public float time;
            public float repeat;
        }

        internal static void Invoke(MonoBehaviour b, string method, float time, float repeat)
        {
            if (b.go == null)
            {
                Debug.LogWarning("Invoke of " + method + " on a behaviour that is not on a game object is ignored");
                return;
            }
            _invokes.Add(new InvokeEntry { behaviour = b, method = method, time = Time.time + time, repeat = repeat });
        }

        private static void RunInvokes()
        {
            foreach (var entry in _invokes.ToArray())
            {
                if (!_invokes.Contains(entry) || Time.time < entry.time || !entry.behaviour.go.activeInHierarchy) continue;
                if (entry.repeat >= 0) entry.time += Math.Max(entry.repeat, 0.0001f);
                else _invokes.Remove(entry);
                if (!HasMethod(entry.behaviour, entry.method))
                    Debug.LogError("Trying to Invoke method: " + entry.behaviour.GetType().Name + "." + entry.method + " couldn't be called.");
                else Call(entry.behaviour, entry.method);
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (b.go == null || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, root = routine };
            c.stack.Push(routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            foreach (var c in _coroutines.ToArray())
                if (c.owner == b && c.root == routine) Stop(c);
        }

        internal static void StopCoroutine(MonoBehaviour b, Coroutine routine)
        {
            if (routine != null && routine.owner == b) Stop(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour b)
        {
            foreach (var c in _coroutines.ToArray())
                if (c.owner == b) Stop(c);
        }

        private static void Stop(Coroutine c)
        {
            c.done = true;
            _coroutines.Remove(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    Stop(c);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Stop(c);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = current;
                c.resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.done || !Object.Alive(c.owner)) continue;
                var ready = c.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    _ when endOfFrame => false,
                    WaitForSeconds _ => Time.time >= c.resumeTime,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => Time.frameCount >= c.resumeFrame,
                };
                if (ready) Advance(c);
            }
        }

        // ---------------------------------------------------------------- async operations and scenes

        internal static void Track(AsyncOperation op) => _operations.Add(op);

        internal static void RequestScene(string name) => _pendingScene = name;

        private static void DoLoadScene(string name)
        {
            if (!_sceneFactories.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in _objects.ToArray())
                if (go.transform.parent == null && go.scene == _scene && go.scene != -1) DestroyNow(go);
            _scene++;
            ActiveSceneName = name;
            _building = new List<GameObject>();
            _batchDepth++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            foreach (var go in _building) go.placeholder = true;
            _building = null;
            EndBatch();
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            // worldPositionStays is ignored: local position, rotation and scale are copied as they
            // are, whereas Unity keeps the world pose under the new parent when the flag is true.
            if (original is GameObject g) return CloneGameObject(g, parent);
            if (original is Component c)
            {
                var clone = CloneGameObject(c.gameObject, parent);
                var index = c.gameObject.components.IndexOf(c);
                return clone.components[index];
            }
            return original.CloneAsset();
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            _batchDepth++;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject Copy(GameObject from, Transform to, bool root)
            {
                var clone = new GameObject(root ? from.name + "(Clone)" : from.name)
                {
                    tag = from.tag,
                    layer = from.layer,
                    activeSelfValue = from.activeSelfValue,
                    placeholder = from.placeholder || from.asset,
                };
                map[from] = clone;
                map[from.transform] = clone.transform;
                Reparent(clone.transform, to);
                clone.transform.localPosition = from.transform.localPosition;
                clone.transform.localRotation = from.transform.localRotation;
                clone.transform.localScale = from.transform.localScale;
                ((RectTransform)clone.transform).sizeDelta = ((RectTransform)from.transform).sizeDelta;
                foreach (var comp in from.components)
                {
                    if (comp is Transform) continue;
                    var copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                    Attach(clone, copy);
                    map[comp] = copy;
                    pairs.Add((comp, copy));
                }
                foreach (var child in from.transform.children.ToArray()) Copy(child.gameObject, clone.transform, false);
                return clone;
            }
            var result = Copy(original, parent, true);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            EndBatch();
            return result;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var stubLevel = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (stubLevel)
                    {
                        if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    }
                    else if (!Serialized(f) || !SerializableType(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (var i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }

        private static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.Assembly == typeof(Engine).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        // ---------------------------------------------------------------- placeholders

        private const int PlaceholderCount = 7;

        private static void FillFields(Component c)
        {
            if (!(c is MonoBehaviour) || c.GetType().Assembly == typeof(Engine).Assembly) return;
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.IsInitOnly) continue;
                    var value = f.GetValue(c);
                    if (value is Object o ? Object.Alive(o) : value != null) continue;
                    var made = Make(c, f.FieldType, f.Name, true);
                    if (made != null) f.SetValue(c, made);
                }
            }
        }

        private static bool Fillable(Type t) =>
            t == typeof(GameObject) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material) ||
            t == typeof(AnimationCurve) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

        private static object Make(Component owner, Type type, string name, bool single)
        {
            if (type.IsArray && Fillable(type.GetElementType()))
            {
                var array = Array.CreateInstance(type.GetElementType(), PlaceholderCount);
                for (var i = 0; i < PlaceholderCount; i++) array.SetValue(Make(owner, type.GetElementType(), name + i, false), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Fillable(type.GetGenericArguments()[0]))
            {
                var list = (IList)Activator.CreateInstance(type);
                for (var i = 0; i < PlaceholderCount; i++) list.Add(Make(owner, type.GetGenericArguments()[0], name + i, false));
                return list;
            }
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(AnimationCurve)) return new AnimationCurve();
            if (type == typeof(GameObject)) return NewPlaceholder(owner, name);
            if (typeof(Transform).IsAssignableFrom(type)) return NewPlaceholder(owner, name).transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            if (single && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Engine).Assembly)
            {
                var existing = FindObjectOfType(type);
                if (existing != null) return existing;
            }
            return AddComponent(NewPlaceholder(owner, name), type);
        }

        private static GameObject NewPlaceholder(Component owner, string name)
        {
            // Prefab content sits in groups, and the game hides a field's parent or grandparent
            // (NewSucceedDialogController.cs:142): two blank groups keep that from hiding the owner.
            var parent = owner.transform;
            for (var i = 0; i < 2; i++)
            {
                var group = new GameObject(name + "Group") { placeholder = true };
                Reparent(group.transform, parent);
                parent = group.transform;
            }
            var go = new GameObject(name) { placeholder = true };
            Reparent(go.transform, parent);
            return go;
        }

        internal static Component FindObjectOfType(Type type)
        {
            foreach (var go in _objects)
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && Object.Alive(c)) return c;
            return null;
        }

        // ---------------------------------------------------------------- main-thread context

        private sealed class MainContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _queue =
                new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));

            public void Clear()
            {
                while (_queue.TryDequeue(out _)) { }
            }

            public void Run()
            {
                for (var n = _queue.Count; n > 0 && _queue.TryDequeue(out var item); n--)
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        ReportException(e);
                    }
                }
            }
        }
    }
}
