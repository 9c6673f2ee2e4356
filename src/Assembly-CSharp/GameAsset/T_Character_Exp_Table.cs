/*
 * Holds one experience-table row: an ID, an index and two needed-experience amounts, reported
 * through the IAssetData getters.
 */
namespace GameAsset
{
    public class T_Character_Exp_Table : IAssetData
    {
        public int ID;
        public int _index;
        public int _need_exp;
        public int _need_exp_main;

        public T_Character_Exp_Table()
        {
            ID = 0;
            _index = 0;
            _need_exp = 0;
            _need_exp_main = 0;
        }
        public T_Character_Exp_Table(int ID, int _index, int _need_exp, int _need_exp_main)
        {
            this.ID = ID;
            this._index = _index;
            this._need_exp = _need_exp;
            this._need_exp_main = _need_exp_main;
        }

        /// <summary>
        /// GetAssetID returns ID and GetIndex returns _index, while GetCode returns the constant 0
        /// for every row.
        /// </summary>
        public int GetAssetID() { return ID; }
        public int GetCode() { return 0; }
        public int GetIndex() { return _index; }
    }
}
