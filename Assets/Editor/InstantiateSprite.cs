/*
 * Adds a GameObject menu entry that creates an object carrying a SpriteRenderer, records it for
 * undo and selects it.
 */
using UnityEditor;
using UnityEngine;

public class InstantiateSprite : MonoBehaviour
{
    [MenuItem("GameObject/Sprite", false, 0)]
    static void CreateSprite()
    {
        GameObject objectToCreate = new GameObject("Sprite");
        objectToCreate.AddComponent<SpriteRenderer>();

        Undo.RegisterCreatedObjectUndo(objectToCreate, "Create " + objectToCreate.name);
        Selection.activeObject = objectToCreate;
    }
}
