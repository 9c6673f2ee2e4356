using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The kind of field a path may cross (GameManager.PathFinder); NONE: every tile of the map.
public enum PathFeildType
{
    NONE,
}

// GameManager's field: the tiles of the loaded map (box colliders on the layers "map" and "map_exit", one world
// unit apart, indexed by their x and z), the tiles still free for a spawn or a summon (valid), the tiles holding a
// breakable object, the spawn areas of the map's objects and its boss, the minimap's tiles, the path finder over the
// tiles, and the combined ground meshes shown around the party.
public partial class GameManager
{
    public const int MiniMapSize = 60;
    const float TileRayHeight = 20f;

    private Dictionary<IntVector2, Transform> tileDic = new Dictionary<IntVector2, Transform>();
    private HashSet<IntVector2> validTiles = new HashSet<IntVector2>();
    private HashSet<IntVector2> breakTiles = new HashSet<IntVector2>();
    private List<IntVector2> innerArea = new List<IntVector2>();
    private List<IntVector2> objSpawnArea = new List<IntVector2>();
    private int[,] miniMapTiles = new int[MiniMapSize, MiniMapSize];
    private Transform exitTileTrans;
    private GameObject[,] groundMeshes = new GameObject[4, 4];
    private GameObject[,] grassMeshes = new GameObject[4, 4];

    #region TILES

    // Reads the tiles of the scene's map (SetMap's part that needs no Respawn): every enabled box collider on a
    // map layer is a tile, indexed by its position; the one on "map_exit" is the exit. Every tile starts valid.
    public void SetMapTiles()
    {
        tileDic.Clear();
        validTiles.Clear();
        breakTiles.Clear();
        innerArea.Clear();
        objSpawnArea.Clear();
        exitTileTrans = null;
        for (int i = 0; i < MiniMapSize; i++)
            for (int j = 0; j < MiniMapSize; j++)
                miniMapTiles[i, j] = -1;

        int mapLayer = LayerMask.NameToLayer("map");
        int exitLayer = LayerMask.NameToLayer("map_exit");
        foreach (BoxCollider col in FindObjectsOfType<BoxCollider>())
        {
            int layer = col.gameObject.layer;
            if (col.enabled == false || (layer != mapLayer && layer != exitLayer))
                continue;

            Transform trans = col.transform;
            IntVector2 index = ToTileIndex(trans.position);
            TileIndex tile = trans.GetComponent<TileIndex>();
            if (tile == null)
                tile = trans.gameObject.AddComponent<TileIndex>();
            tile.SetIndex(index.x, index.y);

            tileDic[index] = trans;
            validTiles.Add(index);
            SetMiniMapTile(index, (int)DPT.Map.Value.NORMAL);
            if (layer == exitLayer)
                exitTileTrans = trans;
        }
    }

    public static IntVector2 ToTileIndex(Vector3 _pos)
    {
        return new IntVector2(Mathf.RoundToInt(_pos.x), Mathf.RoundToInt(_pos.z));
    }

    public Transform GetTileTrans(IntVector2 _index)
    {
        Transform trans;
        if (tileDic.TryGetValue(_index, out trans) && trans != null)
            return trans;
        return null;
    }

    public Transform GetTileTrans(int _x, int _y)
    {
        return GetTileTrans(new IntVector2(_x, _y));
    }

    // Where a unit stands on the tile: the top of its collider; zero if there is no such tile.
    public Vector3 GetTileTransPos(IntVector2 _index)
    {
        Transform trans = GetTileTrans(_index);
        if (trans == null)
            return Vector3.zero;
        Vector3 pos = trans.position;
        BoxCollider col = trans.GetComponent<BoxCollider>();
        if (col != null)
            pos.y = col.bounds.max.y;
        return pos;
    }

    // The tile under a point (a ray from above on the given layers).
    public Transform GetTileTransByVector3(Vector3 _pos, int _layerMask)
    {
        RaycastHit hit;
        Ray ray = new Ray(_pos + Vector3.up * TileRayHeight, -Vector3.up);
        if (Physics.Raycast(ray, out hit, TileRayHeight * 2f, _layerMask))
            return hit.transform;
        return null;
    }

    // The index of the tile under a point; the index of the point itself where no tile lies under it.
    public IntVector2 GetTileIndexByVector3(Vector3 _pos, int _layerMask)
    {
        Transform trans = GetTileTransByVector3(_pos, _layerMask);
        TileIndex tile = trans != null ? trans.GetComponent<TileIndex>() : null;
        if (tile != null)
            return tile.GetIndex();
        return ToTileIndex(_pos);
    }

    public Transform GetExitTileTrans()
    {
        return exitTileTrans;
    }

    // A special object or an NPC stands on the tile: it is no tile of the field any more.
    public void RemoveTile(IntVector2 _index)
    {
        tileDic.Remove(_index);
        validTiles.Remove(_index);
        breakTiles.Remove(_index);
        innerArea.Remove(_index);
        objSpawnArea.Remove(_index);
    }

    #endregion

    #region VALID TILES (free for a spawn or a summon)

    public bool IsValidTile(IntVector2 _index)
    {
        return validTiles.Contains(_index);
    }

    public void AddValidTile(IntVector2 _index)
    {
        if (GetTileTrans(_index) != null)
            validTiles.Add(_index);
    }

    public void RemoveValidTile(IntVector2 _index)
    {
        validTiles.Remove(_index);
    }

    // A random valid tile; zero if none is left.
    public IntVector2 GetRndTileIndex()
    {
        return GetRandom(new List<IntVector2>(validTiles), false);
    }

    // The inner area: the valid tiles whose every tile within 3 steps is on the map (room for the boss's stand).
    public void SetInnerArea()
    {
        innerArea.Clear();
        foreach (IntVector2 index in validTiles)
        {
            bool inner = true;
            for (int x = -3; x <= 3 && inner; x++)
                for (int y = -3; y <= 3 && inner; y++)
                    if (Mathf.Abs(x) + Mathf.Abs(y) <= 3 && tileDic.ContainsKey(new IntVector2(index.x + x, index.y + y)) == false)
                        inner = false;
            if (inner)
                innerArea.Add(index);
        }
    }

    public IntVector2 GetRndInnerArea()
    {
        innerArea.RemoveAll(m => validTiles.Contains(m) == false);
        if (innerArea.Count == 0)
            return GetRndTileIndex();
        return GetRandom(innerArea, false);
    }

    // The spots for the map's special objects: the valid tiles, drawn once each.
    public void SetObjSpawnArea()
    {
        objSpawnArea = new List<IntVector2>(validTiles);
    }

    public int RemainsObjSpawnArea()
    {
        return objSpawnArea.Count;
    }

    public IntVector2 GetRandSpawnArea()
    {
        if (objSpawnArea.Count == 0)
            return GetRndTileIndex();
        return GetRandom(objSpawnArea, true);
    }

    // An object takes the spot: no spawn there any more.
    public void RemoveSpawnSpot(IntVector2 _index)
    {
        objSpawnArea.Remove(_index);
        validTiles.Remove(_index);
    }

    private IntVector2 GetRandom(List<IntVector2> _list, bool _remove)
    {
        if (_list.Count == 0)
            return IntVector2.zero();
        int rnd = Random.Range(0, _list.Count);
        IntVector2 index = _list[rnd];
        if (_remove)
            _list.RemoveAt(rnd);
        return index;
    }

    #endregion

    #region BREAKABLE OBJECTS

    public void AddBreakTile(IntVector2 _index)
    {
        if (GetTileTrans(_index) != null)
            breakTiles.Add(_index);
    }

    public bool IsBreakTile(IntVector2 _index)
    {
        return breakTiles.Contains(_index);
    }

    public void RemoveBreakTile(IntVector2 _index)
    {
        breakTiles.Remove(_index);
    }

    // The object breaks: its pieces fly apart from its centre (power: their speed in tenths of a unit a second),
    // then it is gone.
    public void ShatterObj(Transform _trans, int _power = 50)
    {
        if (_trans != null)
            StartCoroutine(ShatterObj_Coroutine(_trans, _power * 0.1f));
    }

    private IEnumerator ShatterObj_Coroutine(Transform _trans, float _speed)
    {
        float time = 0f;
        while (time < 0.5f && _trans != null)
        {
            foreach (Transform piece in _trans)
            {
                Vector3 dir = piece.localPosition;
                dir.y = Mathf.Abs(dir.y) + 0.5f;
                piece.position += dir.normalized * _speed * Time.deltaTime;
            }
            time += Time.deltaTime;
            yield return null;
        }
        if (_trans != null)
            Destroy(_trans.gameObject);
    }

    #endregion

    #region MINIMAP

    public int[,] GetMiniMapTiles()
    {
        return miniMapTiles;
    }

    public void SetMapSpecialObj(IntVector2 _index)
    {
        SetMiniMapTile(_index, (int)DPT.Map.Value.ITEM);
    }

    private void SetMiniMapTile(IntVector2 _index, int _value)
    {
        if (_index.x >= 0 && _index.x < MiniMapSize && _index.y >= 0 && _index.y < MiniMapSize)
            miniMapTiles[_index.x, _index.y] = _value;
    }

    #endregion

    #region GROUND MESHES (the map's 4 x 4 combined pieces)

    static readonly int[] s_groundBars = { -200, -15, 0, 15, 200 };

    public void SetGroundMesh(int _x, int _z, GameObject _mesh)	{ groundMeshes[_x, _z] = _mesh; }
    public void SetGrassMesh(int _x, int _z, GameObject _mesh)	{ grassMeshes[_x, _z] = _mesh; }

    // Only the pieces at and beside the one holding the tile are shown.
    public void SetCullingGroundMesh(IntVector2 _index)
    {
        int cx = GroundPiece(_index.x), cz = GroundPiece(_index.y);
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                ShowGroundMesh(i, j, Mathf.Abs(i - cx) <= 1 && Mathf.Abs(j - cz) <= 1);
    }

    public void UncullingGroundMesh()
    {
        for (int i = 0; i < 4; i++)
            for (int j = 0; j < 4; j++)
                ShowGroundMesh(i, j, true);
    }

    private static int GroundPiece(int _pos)
    {
        for (int i = 0; i < 4; i++)
            if (_pos < s_groundBars[i + 1])
                return i;
        return 3;
    }

    private void ShowGroundMesh(int _x, int _z, bool _on)
    {
        if (groundMeshes[_x, _z] != null)
            groundMeshes[_x, _z].SetActive(_on);
        if (grassMeshes[_x, _z] != null)
            grassMeshes[_x, _z].SetActive(_on);
    }

    #endregion

    #region PATH

    static readonly IntVector2[] s_steps =
    {
        new IntVector2(0, 1), new IntVector2(1, 0), new IntVector2(0, -1), new IntVector2(-1, 0),
        new IntVector2(1, 1), new IntVector2(1, -1), new IntVector2(-1, -1), new IntVector2(-1, 1),
    };

    // A shortest way over the tiles (breadth first), written into _path from the goal back to the start.
    // _withEnds: the path holds the goal and the start too (the move states reverse it and start on their own tile);
    //   then 0 means no way. Otherwise the goal is left out (the field's walk appends the tapped tile after the path,
    //   Player.SetMovePath, and steps from the start), and -1 means no way. From a tile to itself: 0, no step.
    // _throughBreak: tiles of breakable objects are crossed (the party breaks them on its way); else they block.
    // _exclude: tiles that block; _maxLength: the longest path looked for (and no longer than _path);
    // _diagonal: steps to the diagonal neighbours too (never cutting a corner without a tile).
    public int PathFinder(ref IntVector2[] _path, IntVector2 _start, IntVector2 _goal, bool _withEnds, bool _throughBreak,
        List<IntVector2> _exclude = null, int _maxLength = 100, bool _diagonal = false, PathFeildType _type = PathFeildType.NONE)
    {
        int fail = _withEnds ? 0 : -1;
        // The goal may be a spot that is no tile (a special object stands there): the way leads beside it.
        if (GetTileTrans(_start) == null)
            return fail;
        if (_start == _goal)
            return 0;   // a unit acts on its own tile (PathFindMoveState: no way, the tile under it activated)

        int stepCount = _diagonal ? 8 : 4;
        Dictionary<IntVector2, IntVector2> from = new Dictionary<IntVector2, IntVector2>();
        Dictionary<IntVector2, int> cost = new Dictionary<IntVector2, int>();
        Queue<IntVector2> open = new Queue<IntVector2>();
        cost[_start] = 0;
        open.Enqueue(_start);
        bool found = false;

        // Breadth first: every step costs one, so the first time a tile is reached is by a shortest way.
        while (open.Count > 0 && found == false)
        {
            IntVector2 cur = open.Dequeue();
            if (cost[cur] >= _maxLength)
                continue;

            for (int s = 0; s < stepCount; s++)
            {
                IntVector2 next = new IntVector2(cur.x + s_steps[s].x, cur.y + s_steps[s].y);
                if (cost.ContainsKey(next) || IsPassable(next, _goal, _throughBreak, _exclude) == false)
                    continue;
                if (s >= 4 && (GetTileTrans(new IntVector2(next.x, cur.y)) == null || GetTileTrans(new IntVector2(cur.x, next.y)) == null))
                    continue;
                cost[next] = cost[cur] + 1;
                from[next] = cur;
                if (next == _goal)
                {
                    found = true;
                    break;
                }
                open.Enqueue(next);
            }
        }
        if (found == false)
            return fail;

        List<IntVector2> way = new List<IntVector2>();
        for (IntVector2 at = _goal; ; at = from[at])
        {
            if (_withEnds || at != _goal)
                way.Add(at);
            if (at == _start)
                break;
        }
        if (way.Count > _path.Length)
            return fail;
        way.CopyTo(_path);
        return way.Count;
    }

    // Whether one tile leads to the other at all (4 steps, breakable objects crossed).
    public bool PathFinderSimple(IntVector2 _start, IntVector2 _goal)
    {
        IntVector2[] path = new IntVector2[tileDic.Count + 1];
        return PathFinder(ref path, _start, _goal, true, true, null, int.MaxValue) > 0;
    }

    private bool IsPassable(IntVector2 _index, IntVector2 _goal, bool _throughBreak, List<IntVector2> _exclude)
    {
        if (_index == _goal)
            return true;
        if (GetTileTrans(_index) == null)
            return false;
        if (_exclude != null && _exclude.Contains(_index))
            return false;
        return _throughBreak || breakTiles.Contains(_index) == false;
    }

    #endregion
}
