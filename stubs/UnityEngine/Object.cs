// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour). Lifecycle, scenes and the frame clock live in StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
        private string _name = "";
        internal bool destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        public int GetInstanceID() => _id;

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = Alive(x), yAlive = Alive(y);
            if (!xAlive || !yAlive) return xAlive == yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => _id;
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object target) => Engine.DontDestroyOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Engine.Instantiate(original, null, false);
            var t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        // Clones assets that are not game objects (materials and the like).
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool placeholder;  // stands for scene or prefab content
        internal bool asset;        // a loaded resource: not in any scene, never wakes
        internal int scene;         // scene handle; -1 once DontDestroyOnLoad

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            base.SetName(name);
            Engine.Register(this);
            // Every object here gets a RectTransform as its first component, which transform reads
            // back. Unity gives plain game objects a Transform, so a check for RectTransform
            // succeeds here on any object.
            components.Add(new RectTransform { go = this });
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || asset) return false;
                for (var t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value) => Engine.SetActive(this, value);
        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Engine.AddComponent(this, type);

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && Alive(c)) return t;
            return Lenient<T>();
        }

        // A placeholder answers for a component it lacks by adding it: the prefab is not there to
        // say what it carries.
        internal T Lenient<T>()
        {
            if (placeholder && !destroyed && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !OtherRole(typeof(T)))
                return (T)(object)AddComponent(typeof(T));
            return default;
        }

        // An object plays one role: a game controller set up through Init (an enemy, a box
        // target, a dialog) is not added beside another one.
        private bool OtherRole(Type type)
        {
            if (!HasInit(type)) return false;
            foreach (var c in components)
                if (Alive(c) && HasInit(c.GetType())) return true;
            return false;
        }

        private static bool HasInit(Type type) =>
            type.Assembly != typeof(GameObject).Assembly && type.GetMethod("Init") != null;

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        internal Component GetComponentStrict(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && Alive(c)) return c;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        internal override string GetName() => go != null ? go.name : base.GetName();

        internal override void SetName(string value)
        {
            if (go != null) go.name = value;
            else base.SetName(value);
        }

        public bool CompareTag(string value) => go.tag == value;
        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found, true);
            return found.Count > 0 ? found[0] : go.Lenient<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found, false);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components)
                    if (c is T found && Alive(c)) return found;
            }
            return default;
        }

        private static void Collect<T>(Transform t, List<T> found, bool first)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
                if (c is T item && Alive(c))
                {
                    found.Add(item);
                    if (first) return;
                }
            foreach (var child in t.children)
            {
                Collect(child, found, first);
                if (first && found.Count > 0) return;
            }
        }

        public void SendMessage(string methodName) => Engine.SendMessage(go, methodName);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Transform parent => parentValue;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var position = this.position;
            var rotation = this.rotation;
            Engine.Reparent(this, p);
            // Only position and rotation are restored. Unity also changes localScale to keep the
            // world scale, but this stub leaves it as it was, so lossyScale shifts under a scaled
            // parent.
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 lossyScale => parentValue == null ? _localScale : Vector3.Scale(parentValue.lossyScale, _localScale);

        public Quaternion rotation
        {
            get => parentValue == null ? _localRotation : parentValue.rotation * _localRotation;
            set => _localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 position
        {
            get => parentValue == null ? _localPosition : parentValue.TransformPoint(_localPosition);
            set => _localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        internal Vector3 TransformPoint(Vector3 p) => rotation * Vector3.Scale(lossyScale, p) + position;

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value, Vector3.up);
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 0) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchoredPosition
        {
            // anchoredPosition maps straight onto the x and y of localPosition, which in Unity
            // holds only when the anchors meet at the pivot; anchors play no part here.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// rect is always centred on the pivot with the size of sizeDelta, as if the pivot sat in
        /// the middle. Unity also derives it from the anchors and the parent's size, so with
        /// stretched anchors Unity's rect size differs from sizeDelta, unlike here.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0));
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set => Engine.SetEnabled(this, value);
        }

        public bool isActiveAndEnabled => enabledValue && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled, pendingWake;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
    }
}
