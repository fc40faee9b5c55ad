/*
 * Adds two buttons under the default inspector fields that show or hide the inspected
 * BuffIndicator by hand.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(BuffIndicator))]
public class BuffIndicatorEditor : Editor
{
    public override void OnInspectorGUI()
    {
        DrawDefaultInspector();

        if (GUILayout.Button("Show Indicator"))
        {
            BuffIndicator myClass = (BuffIndicator)target;
            // The preview uses the component's own debugShowAmount field, with white as the
            // colour.
            myClass.ShowIndicator(myClass.debugShowAmount, Color.white);
        }

        if (GUILayout.Button("Hide Indicator"))
        {
            BuffIndicator myClass = (BuffIndicator)target;
            myClass.HideIndicator(false);
        }
    }
}
