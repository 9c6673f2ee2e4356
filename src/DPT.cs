// The minimap's tile kinds (GameManager.GetMiniMapTiles; UI_MiniMapTexture/UI_MiniMapSprite colour them).
// A cell of no tile holds -1 (drawn clear).
public static class DPT
{
    public static class Map
    {
        /// <summary>
        /// Values run from 0: ERROR 0 up to FREE 4, so the -1 of an empty cell is outside them.
        /// </summary>
        public enum Value
        {
            ERROR,
            NORMAL,
            ITEM,
            MULTIPLE,
            FREE,
        }
    }
}
