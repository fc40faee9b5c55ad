// Stand-in for the Unity editor (UnityEditor): custom inspectors, menu items, prefab instancing, undo
// and selection. EditorHost lets the host press an inspector button or run a menu item, finding them
// in the game's editor assembly (Assembly-CSharp-Editor) as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public class Editor : ScriptableObject
    {
        public Object target;

        public virtual void OnInspectorGUI()
        {
        }

        public bool DrawDefaultInspector() => false;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEditor : Attribute
    {
        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }

        public Type inspectedType { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MenuItem : Attribute
    {
        public MenuItem(string itemName, bool isValidateFunction, int priority) { menuItem = itemName; }

        public string menuItem { get; }
    }

    public static class PrefabUtility
    {
        /// <summary>A clone under the parent that keeps the prefab's name.</summary>
        public static Object InstantiatePrefab(Object assetComponentOrGameObject, Transform parent)
        {
            Object instance = Object.Instantiate(assetComponentOrGameObject, parent);
            instance.name = assetComponentOrGameObject.name;
            return instance;
        }
    }

    public static class Undo
    {
        /// <summary>Each object registered as created, with the name of its undo step.</summary>
        public static readonly Dictionary<Object, string> createdObjects = new Dictionary<Object, string>();

        public static void RegisterCreatedObjectUndo(Object objectToUndo, string name) => createdObjects[objectToUndo] = name;
    }

    public static class Selection
    {
        public static Object activeObject;
    }

    public static class EditorHost
    {
        private static Assembly EditorAssembly => Assembly.Load("Assembly-CSharp-Editor");

        /// <summary>Presses the labelled button of the custom inspector of one of the object's
        /// components. False when no inspector there has that button.</summary>
        public static bool PressInspectorButton(GameObject gameObject, string label)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Type editorType = EditorAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<CustomEditor>()?.inspectedType == component.GetType());
                if (editorType == null)
                {
                    continue;
                }
                var editor = (Editor)Activator.CreateInstance(editorType);
                editor.target = component;
                GUILayout.pressedButton = label;
                GUILayout.pressedButtonFound = false;
                try
                {
                    editor.OnInspectorGUI();
                }
                finally
                {
                    GUILayout.pressedButton = null;
                }
                if (GUILayout.pressedButtonFound)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Runs the menu item with that path. False when there is none.</summary>
        public static bool RunMenuItem(string path)
        {
            MethodInfo method = EditorAssembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == path);
            method?.Invoke(null, null);
            return method != null;
        }
    }
}
