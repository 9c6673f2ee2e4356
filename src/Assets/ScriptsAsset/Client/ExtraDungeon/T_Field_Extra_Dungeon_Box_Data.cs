/*
 * One table row: a box in an extra dungeon, exposed through IAssetData by its ID and its index.
 */
namespace GameAsset
{
    public class T_Field_Extra_Dungeon_Box : IAssetData
    {
        public int ID;
        public int _index;
        public string _strID;
        public int _pdf;
        public int _extra_dungeon_ID;

        /// <summary>
        /// Leaves every field at its default, 0 or null.
        /// </summary>
        public T_Field_Extra_Dungeon_Box()
        {
        }

        public T_Field_Extra_Dungeon_Box(int ID, int _index, string _strID, int _pdf, int _extra_dungeon_ID)
        {
            this.ID = ID;
            this._index = _index;
            this._strID = _strID;
            this._pdf = _pdf;
            this._extra_dungeon_ID = _extra_dungeon_ID;
        }

        public int GetAssetID()
        {
            return ID;
        }

        public int GetCode()
        {
            // There is no code column; every row answers 0.
            return 0;
        }

        public int GetIndex()
        {
            return _index;
        }
    }
}
