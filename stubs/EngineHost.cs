// Stand-in for the Unity engine's player loop (UnityEngine): the scene, Awake/Start/Update/LateUpdate
// and mouse messages, coroutines, Instantiate and Destroy. The host program (the start in example/,
// or a test) builds a scene, loads it and runs frames, setting the mouse before each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static Vector2 mouseScrollDelta;
        internal static bool mouseButtonLastFrame;

        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool isPlaying;
        private static int frameCount;
        private static GameObject objectUnderMouse;
        private static Camera mainCamera;

        /// <summary>Every object in the scene, in the order it was made.</summary>
        public static IReadOnlyList<GameObject> SceneObjects => sceneObjects;

        /// <summary>Destroys the scene and everything running in it; a new one is built in edit mode.</summary>
        public static void NewScene()
        {
            foreach (GameObject gameObject in sceneObjects.ToArray())
            {
                DestroyNow(gameObject);
            }
            destroyQueue.Clear();
            routines.Clear();
            DG.Tweening.DOTween.KillAll();
            UnityEditor.Selection.activeObject = null;
            UnityEditor.Undo.createdObjects.Clear();
            isPlaying = false;
            frameCount = 0;
            Time.time = 0;
            mousePosition = Vector3.zero;
            mouseButton = mouseButtonLastFrame = false;
            mouseScrollDelta = Vector2.zero;
            objectUnderMouse = null;
        }

        /// <summary>Takes an object and its children out of the scene: the scene only instantiates from it.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.isPrefab = true;
            sceneObjects.Remove(prefab);
            foreach (Transform child in prefab.transform.children)
            {
                MakePrefab(child.gameObject);
            }
        }

        /// <summary>Enters play mode: Awake for every active object.</summary>
        public static void LoadScene()
        {
            isPlaying = true;
            foreach (GameObject gameObject in sceneObjects.ToArray())
            {
                AwakeHierarchy(gameObject);
            }
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SendMouseEvents();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && IsRunning(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            DG.Tweening.DOTween.Step(deltaTime);
            CallStarted("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frameCount && Time.time >= routine.resumeAt - 1e-4f)
                {
                    Advance(routine);
                }
            }
            CallStarted("LateUpdate");
            foreach (Object obj in destroyQueue.ToArray())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
            mouseButtonLastFrame = mouseButton;
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Register(GameObject gameObject) => sceneObjects.Add(gameObject);

        /// <summary>
        /// Only an exact name match is checked. Unity's GameObject.Find also accepts a path such as
        /// "Parent/Child"; this stub never matches a name containing a slash.
        /// </summary>
        internal static GameObject Find(string name) => sceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal static Camera MainCamera()
        {
            if (mainCamera == null)
            {
                // Picks the first active object that has any Camera and caches it until that
                // camera is destroyed. Unity's Camera.main instead looks for a camera tagged
                // MainCamera.
                mainCamera = sceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
            return mainCamera;
        }

        internal static Component AddWithoutAwake(GameObject gameObject, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            return component;
        }

        /// <summary>During play, Awake for what has not had it yet on an active object in the scene.</summary>
        internal static void AwakeHierarchy(GameObject gameObject)
        {
            if (!isPlaying || gameObject.isPrefab || gameObject.isDestroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                AwakeHierarchy(child.gameObject);
            }
        }

        /// <summary>Clones the whole hierarchy: public and [SerializeField] fields are copied, and
        /// references into the hierarchy point at the copies.</summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, copies);
                }
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.position = source.transform.position;
            }
            AwakeHierarchy(copy);
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (!(component is Transform))
                {
                    copies[component] = AddWithoutAwake(copy, component.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyHierarchy(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object source, object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        field.SetValue(copy, CopyValue(field.GetValue(source), copies));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                // Only generic lists get fresh copies. Arrays and other serialized class instances
                // stay shared with the original, whereas Unity's Instantiate gives the clone its
                // own copies of them.
                var copyList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copyList.Add(CopyValue(item, copies));
                }
                return copyList;
            }
            return value;
        }

        internal static void DestroyAtEndOfFrame(Object obj) => destroyQueue.Add(obj);

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to the destroyed behaviours, unlike Unity,
        /// which calls both.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.SetParent(null, false);
                gameObject.components.ForEach(c => c.isDestroyed = true);
                sceneObjects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.isDestroyed = true;
        }

        internal static void SendMessage(GameObject gameObject, string methodName, bool requireReceiver)
        {
            bool received = false;
            foreach (Component component in gameObject.components.ToArray())
            {
                received |= component is MonoBehaviour && Call(component, methodName);
            }
            if (!received && requireReceiver)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        /// <summary>Calls a message by name, public or not, declared on the class or a base, with
        /// the defaults of any optional parameters. An exception is logged, as Unity does.</summary>
        private static bool Call(Component target, string methodName)
        {
            Type targetType = target.GetType();
            if (!messages.TryGetValue((targetType, methodName), out MethodInfo method))
            {
                for (Type type = targetType; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().All(p => p.IsOptional));
                }
                messages[(targetType, methodName)] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(target, method.GetParameters().Select(p => p.DefaultValue).ToArray());
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogError(exception.InnerException);
            }
            return true;
        }

        private static bool IsRunning(Behaviour behaviour) => behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        /// <summary>Awoken behaviours on active objects, in [DefaultExecutionOrder] order.</summary>
        private static List<MonoBehaviour> Behaviours() => sceneObjects
            .Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>())
            .Where(b => b.awoken && b.enabled)
            .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0)
            .ToList();

        private static void CallStarted(string methodName)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && IsRunning(behaviour))
                {
                    Call(behaviour, methodName);
                }
            }
        }

        /// <summary>The enabled 2D box collider under the pointer, the nearest to the camera, gets
        /// OnMouseEnter and OnMouseExit as it changes and OnMouseDown when button 0 goes down.</summary>
        private static void SendMouseEvents()
        {
            Camera camera = MainCamera();
            if (camera == null)
            {
                return;
            }
            Vector2 point = camera.ScreenToWorldPoint(mousePosition);
            // Only enabled BoxCollider2D components are hit-tested, and only OnMouseEnter,
            // OnMouseExit and OnMouseDown are sent. Unity also sends OnMouseOver, OnMouseDrag,
            // OnMouseUp and OnMouseUpAsButton and tests other collider types.
            BoxCollider2D hit = sceneObjects
                .Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<BoxCollider2D>())
                .Where(box => box.enabled && box.OverlapPoint(point))
                .OrderBy(box => box.transform.position.z)
                .FirstOrDefault();
            GameObject under = hit?.gameObject;
            if (under != objectUnderMouse)
            {
                if (objectUnderMouse != null)
                {
                    SendMessage(objectUnderMouse, "OnMouseExit", false);
                }
                objectUnderMouse = under;
                if (under != null)
                {
                    SendMessage(under, "OnMouseEnter", false);
                }
            }
            if (under != null && Input.GetMouseButtonDown(0))
            {
                SendMessage(under, "OnMouseDown", false);
            }
        }

        internal static Coroutine StartCoroutine(Behaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield: null resumes next frame, WaitForSeconds once
        /// that much game time has passed.</summary>
        private static void Advance(Routine routine)
        {
            routine.frame = frameCount;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            // Any yielded value other than WaitForSeconds resumes on the next frame, including a
            // nested IEnumerator or the returned Coroutine. In Unity, yielding either of those
            // waits until that coroutine finishes.
            routine.resumeAt = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        private class Routine
        {
            public Behaviour owner;
            public IEnumerator body;
            public float resumeAt;
            public int frame;
        }
    }
}
