/*
 * Adds a button under the default inspector fields that runs Dock on the inspected
 * DockToScreenBounds component on demand.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(DockToScreenBounds))]
public class DockToScreenBoundsEditor : Editor
{
    public override void OnInspectorGUI()
    {
        DrawDefaultInspector();

        if (GUILayout.Button("Dock To Screen Bounds"))
        {
            DockToScreenBounds myClass = (DockToScreenBounds)target;
            myClass.Dock();
        }
    }
}
