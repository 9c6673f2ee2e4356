using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle field's tiles (GameManager.Field.cs): tiles read from the map's box colliders, the path finder, the
// valid tiles.
public class FieldTests
{
    public FieldTests() { PlayerLoop.Reset(); }

    // A w x h map of tiles one unit apart, as MapLoader leaves it: box colliders on the layer "map".
    static GameManager Map(int w, int h)
    {
        int layer = LayerMask.NameToLayer("map");
        for (int x = 0; x < w; x++)
            for (int z = 0; z < h; z++)
            {
                var tile = new GameObject("Tiles_1");
                tile.layer = layer;
                tile.AddComponent<BoxCollider>();
                tile.transform.position = new Vector3(x, 0, z);
            }
        GameManager gm = GameManager.Instance;
        // SetMapTiles reads only the tiles already placed, so every tile is made before it is
        // called.
        gm.SetMapTiles();
        return gm;
    }

    [Fact]
    public void ThePathGoesAroundATileOfABreakableObject()
    {
        GameManager gm = Map(3, 3);
        var start = new IntVector2(0, 1);
        var goal = new IntVector2(2, 1);
        gm.AddBreakTile(new IntVector2(1, 1));

        // The path fills this array from the goal back; 10 holds the 5 entries needed.
        var path = new IntVector2[10];
        // The true keeps both ends in the path; 100 bounds the search, and a bound of 1 below is
        // too small.
        int length = gm.PathFinder(ref path, start, goal, true, false, null, 100);

        Assert.Equal(5, length);                        // goal, three steps around, start
        Assert.Equal(goal, path[0]);
        Assert.Equal(start, path[length - 1]);
        // Each entry is one tile from the one before.
        for (int i = 1; i < length; i++)
            Assert.Equal(1, IntVector2.Distance(path[i - 1], path[i]));
        Assert.DoesNotContain(new IntVector2(1, 1), new List<IntVector2>(path).GetRange(0, length));

        // The party walking out of battle breaks the object on its way: straight through, the goal left out.
        Assert.Equal(2, gm.PathFinder(ref path, start, goal, false, true, null, 100));
        // The broken tile comes first and the start last, with the goal left out.
        Assert.Equal(new IntVector2(1, 1), path[0]);
        Assert.Equal(start, path[1]);
    }

    [Fact]
    public void NoWayAnswersZeroWithTheEndsAndMinusOneWithout()
    {
        GameManager gm = Map(3, 1);
        var path = new IntVector2[10];
        var wall = new List<IntVector2> { new IntVector2(1, 0) };

        // A wall on the only tile between gives 0 with the ends kept and -1 without.
        Assert.Equal(0, gm.PathFinder(ref path, new IntVector2(0, 0), new IntVector2(2, 0), true, false, wall));
        Assert.Equal(-1, gm.PathFinder(ref path, new IntVector2(0, 0), new IntVector2(2, 0), false, false, wall));
        // With no wall, a bound of 1 is too small for the two steps, and this answers as no way.
        Assert.Equal(-1, gm.PathFinder(ref path, new IntVector2(0, 0), new IntVector2(2, 0), false, false, null, 1));
        Assert.Equal(0, gm.PathFinder(ref path, new IntVector2(0, 0), new IntVector2(0, 0), true, false));   // no step to its own tile
        Assert.Equal(1, gm.PathFinder(ref path, new IntVector2(0, 0), new IntVector2(1, 0), false, false));  // a step beside: the start
    }

    [Fact]
    public void ATileIsFoundFromAPointAboveItAndARemovedTileIsNoLongerValid()
    {
        GameManager gm = Map(3, 3);
        Transform tile = gm.GetTileTrans(new IntVector2(2, 1));
        Assert.NotNull(tile);

        // A point 0.2 and 0.1 off the tile's centre, one unit above it, still finds tile (2, 1).
        var above = new Vector3(2.2f, 1f, 0.9f);
        Assert.Same(tile, gm.GetTileTransByVector3(above, LayerMask.GetMask("map")));
        Assert.Equal(new IntVector2(2, 1), gm.GetTileIndexByVector3(above, LayerMask.GetMask("map")));
        Assert.Equal(0.5f, gm.GetTileTransPos(new IntVector2(2, 1)).y);   // a unit stands on the tile's top

        Assert.True(gm.IsValidTile(new IntVector2(2, 1)));
        gm.RemoveTile(new IntVector2(2, 1));                               // an object stands there now
        // Marking it valid again does not bring back a removed tile.
        gm.AddValidTile(new IntVector2(2, 1));
        Assert.Null(gm.GetTileTrans(new IntVector2(2, 1)));
        Assert.False(gm.IsValidTile(new IntVector2(2, 1)));
    }

    [Fact]
    public void AShatteredFaceIsMappedIntoTheAtlasCellOfTheBreakables()
    {
        var mapper = new GameObject("breakable").AddComponent<TargetUvMapper>();
        var points = new List<Vector3> { new Vector3(-1, -1, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0) };

        mapper.Map(points, Vector3.forward, out Vector2[] uvsA, out Vector2[] uvsB);

        // One array serves both outputs.
        Assert.Same(uvsA, uvsB);
        Assert.Equal(0.27f, uvsA[0].x, 4);   // the face's corners span the cell (0.26, 0.38) - (0.27, 0.39)
        Assert.Equal(0.38f, uvsA[0].y, 4);
        // x runs the other way: the face's -1 corner takes the cell's higher x, 0.27, and +1 the
        // lower, 0.26; the middle is (0.26 + 0.27) / 2 = 0.265.
        Assert.Equal(0.26f, uvsA[1].x, 4);
        Assert.Equal(0.39f, uvsA[1].y, 4);
        Assert.Equal(0.265f, uvsA[2].x, 4);  // the mesh's origin at the cell's centre
    }
}
