using System.Collections.Generic;
using UnityEngine;

// The marks on the field's tiles: the tiles a unit may act on (by their tile type) or an area of one type.
// A mark is a copy of markPrefab put on the tile (children of tileParent named "x_y").
public class AreaGrid : MonoBehaviour
{
    public Transform markPrefab;
    public Transform tileParent;

    private readonly List<Transform> marks = new List<Transform>();

    public void Generate(List<ActionTile> _tiles)
    {
        Disable();
        for (int i = 0; i < _tiles.Count; i++)
            Mark(_tiles[i].tileIndex, _tiles[i].Type);
    }

    public void Generate(List<IntVector2> _tiles, ActionTile.TileType _type)
    {
        Disable();
        for (int i = 0; i < _tiles.Count; i++)
            Mark(_tiles[i], _type);
    }

    public void Disable()
    {
        for (int i = 0; i < marks.Count; i++)
            marks[i].gameObject.SetActive(false);
    }

    private void Mark(IntVector2 _tile, ActionTile.TileType _type)
    {
        Transform tile = tileParent != null ? tileParent.Find(_tile.x + "_" + _tile.y) : null;
        if (tile == null || markPrefab == null)
            return;
        Transform mark = marks.Find(m => !m.gameObject.activeSelf);
        if (mark == null)
        {
            mark = Instantiate(markPrefab, transform);
            marks.Add(mark);
        }
        mark.position = tile.position;
        mark.name = _type.ToString();
        mark.gameObject.SetActive(true);
    }
}
