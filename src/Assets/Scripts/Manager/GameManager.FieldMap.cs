using UnityEngine;

// GameManager's field piece that needs the stage's Respawn (joins with the battle cluster).
public partial class GameManager
{
    // The stage's map is loaded: its tiles are read, and the exit tile gets the stage's exit.
    public void SetMap(Respawn _respawn)
    {
        SetMapTiles();
        if (exitTileTrans != null)
            _respawn.SetExit(exitTileTrans);
    }
}
