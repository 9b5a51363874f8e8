// Stand-in for the Unity engine's services: Time, Input, Screen, Application, PlayerPrefs, Debug,
// SystemInfo, Resources, yield instructions, attributes, and the components and assets that the
// game touches. What a renderer, sound card, physics engine or animation asset would give is
// nothing: sounds are silent, Animator only records what it is told, and a raycast hits only the
// colliders that are there (the blank prefabs carry none), each reaching half a unit around its
// object's position.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _next = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);

        internal static void Press(KeyCode key) => _next.Add(key);

        internal static void EndFrame()
        {
            _down.Clear();
            _down.UnionWith(_next);
            _next.Clear();
        }

        internal static void Reset()
        {
            _down.Clear();
            _next.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub whatever the window, whereas Unity reports the
        /// current screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-save");

        public static string persistentDataPath
        {
            get => _persistentDataPath;
            internal set => _persistentDataPath = value;
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> _ints;

        static PlayerPrefs() => Engine.OnReset(() => _ints = null);

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, int> Ints
        {
            get
            {
                if (_ints == null)
                    _ints = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, int>();
                return _ints;
            }
        }

        public static int GetInt(string key, int defaultValue) => Ints.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Each call rewrites the whole JSON file under persistentDataPath in this stub, whereas
        /// Unity keeps PlayerPrefs in a platform store and writes them to disk on PlayerPrefs.Save
        /// or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Ints));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Engine.Log("Error: " + message);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Derived here from a hash of the machine name rather than from the device hardware, as
        /// Unity's identifier is.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName.GetHashCode().ToString("x8");
        public static bool supportsImageEffects => true;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        static Resources() => Engine.OnReset(_loaded.Clear);

        /// <summary>Missing art is a blank placeholder: every path answers one, the same each time.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Unity's Resources.Load returns null when nothing is at the path, so a caller's null
            // check never fires in this stub.
            if (_loaded.TryGetValue((path, typeof(T)), out var found)) return (T)found;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (typeof(T) == typeof(GameObject))
            {
                var go = new GameObject(name);
                Engine.MakeAsset(go);
                asset = go;
            }
            else
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = name;
            }
            _loaded[(path, typeof(T))] = asset;
            return (T)asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator root;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        private int _startFrame;

        public AsyncOperation()
        {
            _startFrame = Time.frameCount;
            Engine.Track(this);
        }

        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        /// <summary>True once the operation may finish; by default on the frame after it began.</summary>
        internal virtual bool Poll() => Time.frameCount > _startFrame;

        internal virtual void Finish()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;
        internal ResourceRequest(Object asset) => _asset = asset;
        public Object asset => isDone ? _asset : null;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    // ------------------------------------------------------------------------- assets

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object { }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always answers a new shader in this stub, whereas Unity's Shader.Find returns null for a
        /// name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader) => name = shader?.name ?? "Material";
        public Material(Material source)
        {
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public int renderQueue { get; set; }
        public void SetFloat(string name, float value) => _floats[name] = value;
        internal float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
        internal override Object CloneAsset() => new Material(this);
    }

    public sealed class Mesh : Object
    {
        /// <summary>
        /// Always a new empty array here, whereas Unity returns the mesh's vertex positions.
        /// </summary>
        public Vector3[] vertices => new Vector3[0];
    }

    public class Texture : Object
    {
        internal int width = 1, height = 1;
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class AnimationCurve
    {
    }

    // ------------------------------------------------------------------------- components

    public class Animator : Behaviour
    {
        internal readonly List<string> played = new List<string>();
        internal readonly HashSet<string> triggers = new HashSet<string>();

        public void Play(string stateName) => played.Add(stateName);
        /// <summary>
        /// The layer argument is ignored, and only the state name is recorded.
        /// </summary>
        public void Play(string stateName, int layer) => played.Add(stateName);
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>
        /// Ignored in this stub, so no parameter is stored, unlike Unity's Animator, which sets the
        /// float parameter.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1;
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var go in Engine.Objects)
                {
                    var cam = go.GetComponentStrict(typeof(Camera)) as Camera;
                    if (cam == null || !cam.isActiveAndEnabled) continue;
                    // Unity's Camera.main answers only a camera tagged MainCamera, or null; this
                    // stub falls back to the first active untagged camera it meets.
                    if (go.tag == "MainCamera") return cam;
                    any = any ?? cam;
                }
                return any;
            }
        }

        /// <summary>
        /// Both conversions return the point unchanged here, whereas Unity projects it through the
        /// camera's view and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Collider : Component
    {
        internal const float Reach = 0.5f;
    }

    public class Collider2D : Behaviour { }

    public class Renderer : Component
    {
        private Material _material = new Material((Shader)null);
        private Material[] _materials;

        public Material material
        {
            get => _material;
            set => _material = value;
        }

        public Material[] materials
        {
            get => _materials ?? (_materials = new[] { _material });
            set => _materials = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; } = new Mesh();
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; } = new Mesh();
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public struct RaycastHit
    {
        internal float distance;
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Rigidbody rigidbody => collider ? collider.GetComponentInParent<Rigidbody>() : null;
    }

    public static class Physics
    {
        // Unity's default: every layer but "Ignore Raycast".
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        /// <summary>
        /// The active colliders on the layers of the mask whose object lies within their reach of
        /// the ray, ahead of the origin and within maxDistance; nearest first.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var ray = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var go in Engine.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                var collider = (Collider)go.GetComponentStrict(typeof(Collider));
                if (collider == null) continue;
                var along = Vector3.Dot(go.transform.position - origin, ray);
                var point = origin + ray * along;
                if (along < 0 || along > maxDistance || Vector3.Distance(point, go.transform.position) > Collider.Reach) continue;
                // The normal is the reversed ray direction here, not the surface normal of the
                // collider that Unity reports.
                hits.Add(new RaycastHit { collider = collider, point = point, normal = -ray, distance = along });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public static class LayerMask
    {
        private static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy" };

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames)
            {
                var i = Array.IndexOf(_layers, n);
                if (i >= 0) mask |= 1 << i;
            }
            return mask;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing in this stub, whereas Unity copies source into dest, through the material
        /// when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera argument is ignored in this stub.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            var r = rect.rect;
            var p = rect.position;
            return screenPoint.x >= p.x + r.x && screenPoint.x <= p.x + r.x + r.width &&
                   screenPoint.y >= p.y + r.y && screenPoint.y <= p.y + r.y + r.height;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Always true here, with the point placed at the rect's depth, whereas Unity returns
            // false when the screen ray misses the rectangle's plane.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }
}
