/*
 * Extends the Grid inspector with buttons that move the single tileToPlace, add Tile prefab
 * instances under gridParent from a coordinate list or as a rectangle centred on zero, or delete
 * the tiles under gridParent. Each new tile goes through CreateTileAt, which places it from grid
 * coordinates using the tile size and padding in gridData.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(Grid))]
public class GridEditor : Editor
{
    public override void OnInspectorGUI()
    {
        DrawDefaultInspector();

        if (GUILayout.Button("Place Tile At Position"))
        {
            PlaceTileAtPosition();
        }

        if (GUILayout.Button("Build Individual Tile Positions"))
        {
            BuildIndividualPositions();
        }

        if (GUILayout.Button("Build Tile Rectangle"))
        {
            BuildRectangle();
        }

        if (GUILayout.Button("Destroy Existing Tiles"))
        {
            DestroyExistingTiles();
        }
    }

    private void PlaceTileAtPosition()
    {
        Grid myClass = (Grid)target;
        myClass.tileToPlace.SetWorldPositionFromGrid(myClass.placeTileAt,
            myClass.gridData.tileSizePixels, myClass.gridData.gridPaddingPixels);
    }

    private void BuildIndividualPositions()
    {
        Grid myClass = (Grid) target;
        foreach (Grid.GridTuple t in myClass.individualTilePositions)
        {
            CreateTileAt(t.x, t.y);
        }
    }

    private void BuildRectangle()
    {
        Grid myClass = (Grid) target;
        // Integer division centres the range on zero: a width of 4 or of 5 both give -2 to 2, so
        // an even size produces one extra column.
        for (int i = -myClass.tileRectangleX / 2; i <= myClass.tileRectangleX / 2; i++)
        {
            for (int j = -myClass.tileRectangleY / 2; j <= myClass.tileRectangleY / 2; j++)
            {
                CreateTileAt(i, j);
            }
        }
    }
    
    private void DestroyExistingTiles()
    {
        Grid myClass = (Grid)target;
        // The true argument also collects inactive tiles; DestroyImmediate is needed because
        // Destroy is deferred and not allowed outside play mode.
        Tile[] tiles = myClass.gridParent.GetComponentsInChildren<Tile>(true);
        for (int i = 0; i < tiles.Length; i++)
        {
            DestroyImmediate(tiles[i].gameObject);
        }
    }

    private void CreateTileAt(int x, int y)
    {
        Grid myClass = (Grid) target;
        Tile t = ((GameObject) PrefabUtility.InstantiatePrefab(myClass.gridData.tilePrefab,
            myClass.gridParent)).GetComponent<Tile>();
        t.SetWorldPositionFromGrid(x, y, myClass.gridData.tileSizePixels, myClass.gridData.gridPaddingPixels);
    }
}
