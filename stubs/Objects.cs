// Stand-in for the Unity engine (UnityEngine): objects, components and the engine services the game
// calls. The frame loop, messages and mouse events that drive them are in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool isDestroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.isDestroyed;
            bool bIsNull = b is null || b.isDestroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => (other is null || other is Object) && this == (Object)other;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineHost.Clone(original, parent);
        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) => EngineHost.DestroyAtEndOfFrame(obj);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name = "New Game Object", params Type[] componentTypes)
        {
            this.name = name;
            bool isRect = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
            transform = (Transform)EngineHost.AddWithoutAwake(this, isRect ? typeof(RectTransform) : typeof(Transform));
            EngineHost.Register(this);
            foreach (Type type in componentTypes)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // No OnEnable or OnDisable is sent here, and none is sent when a behaviour's enabled
            // field changes. Unity calls them in both cases.
            EngineHost.AwakeHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = EngineHost.AddWithoutAwake(this, type);
            EngineHost.AwakeHierarchy(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found, includeInactive);
            }
        }

        public void SendMessage(string methodName) => EngineHost.SendMessage(this, methodName, true);

        public static GameObject Find(string name) => EngineHost.Find(name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is called on the new instance, unlike Unity's CreateInstance, which
        /// calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public enum Space
    {
        World,
        Self
    }

    /// <summary>World position is the parent's position plus the parent's scale times the local
    /// position; rotation is kept but not applied.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Degrees from 0 to 360, the inverse of Quaternion.Euler.</summary>
        public Vector3 localEulerAngles
        {
            get
            {
                Quaternion q = localRotation;
                double x = Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1));
                double y = Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y));
                double z = Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        private static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);

        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parentTransform.position;
                Vector3 scale = parentTransform.lossyScale;
                localPosition = new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
            }
        }

        private static float Divide(float value, float scale) => scale == 0 ? 0 : value / scale;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        /// <summary>
        /// relativeTo is ignored and the move is always in world axes. In Unity, Space.Self rotates
        /// the translation by the transform's rotation.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1600 by 900 unless the host sets them. In Unity these report the real window
        /// size and cannot be assigned.
        /// </summary>
        public static int width { get; set; } = 1600;
        public static int height { get; set; } = 900;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>Read from what the host set for this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static Vector2 mouseScrollDelta => EngineHost.mouseScrollDelta;
        /// <summary>
        /// Only button 0 is ever reported pressed. Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && EngineHost.mouseButton;
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !EngineHost.mouseButtonLastFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && !EngineHost.mouseButton && EngineHost.mouseButtonLastFrame;
    }

    public static class Debug
    {
        /// <summary>
        /// The context object is ignored. In Unity it selects that object in the editor when the
        /// log line is clicked.
        /// </summary>
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Orthographic only.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => EngineHost.MainCamera();
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (screen.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (screen.y - Screen.height / 2f) * unitsPerPixel, centre.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float pixelsPerUnit = Screen.height / (orthographicSize * 2);
            Vector3 centre = transform.position;
            return new Vector3(Screen.width / 2f + (world.x - centre.x) * pixelsPerUnit,
                Screen.height / 2f + (world.y - centre.y) * pixelsPerUnit, world.z - centre.z);
        }
    }

    public class Sprite : Object
    {
        /// <summary>A blank placeholder of the given size in world units.</summary>
        public Sprite(Vector3 size) { bounds = new Bounds(Vector3.zero, size); }

        public Bounds bounds { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// Rotation is ignored and the box is centred on the transform with no offset. Unity's
        /// OverlapPoint applies the collider's offset and the transform's rotation.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 centre = transform.position;
            Vector3 scale = transform.lossyScale;
            return Math.Abs(point.x - centre.x) <= Math.Abs(size.x * scale.x) / 2
                && Math.Abs(point.y - centre.y) <= Math.Abs(size.y * scale.y) / 2;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color value) ? value : default;
    }

    /// <summary>Keeps its bool parameters and the triggers set. A clip that plays on a trigger can
    /// end in an animation event, a message sent to this object after the clip's length.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] private List<ClipEvent> clipEvents = new List<ClipEvent>();
        private readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();
        private readonly List<string> triggers = new List<string>();

        public IReadOnlyDictionary<string, bool> boolParameters => bools;
        public IReadOnlyList<string> triggersSet => triggers;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name)
        {
            // Triggers are never cleared from this list. Unity resets a trigger once a transition
            // consumes it.
            triggers.Add(name);
            foreach (ClipEvent clipEvent in clipEvents)
            {
                if (clipEvent.trigger == name)
                {
                    EngineHost.StartCoroutine(this, SendAfter(clipEvent));
                }
            }
        }

        public void AddClipEvent(string trigger, float seconds, string message) => clipEvents.Add(new ClipEvent { trigger = trigger, seconds = seconds, message = message });

        private IEnumerator SendAfter(ClipEvent clipEvent)
        {
            yield return new WaitForSeconds(clipEvent.seconds);
            SendMessage(clipEvent.message);
        }

        private class ClipEvent
        {
            public string trigger;
            public float seconds;
            public string message;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
    }

    /// <summary>Answers true for the one button the host presses.</summary>
    public static class GUILayout
    {
        internal static string pressedButton;
        internal static bool pressedButtonFound;

        public static bool Button(string text)
        {
            bool pressed = text == pressedButton;
            pressedButtonFound |= pressed;
            return pressed;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) { this.order = order; }

        public int order { get; }
    }
}
