/*
 * Holds one row that pairs a string ID with a _pdf number and a _boss_ID, and reports its ID, a
 * code and its index through IAssetData.
 */
using UnityEngine;

namespace GameAsset
{
    public class T_Field_Boss_Box : IAssetData
    {
        public int ID;
        public int _index;
        public string _str_ID;
        public int _pdf;
        public int _boss_ID;

        public T_Field_Boss_Box()
        {
            ID = 0;
            _index = 0;
            _str_ID = string.Empty;
            _pdf = 0;
            _boss_ID = 0;
        }

        public T_Field_Boss_Box(
            int ID,
            int _index,
            string _str_ID,
            int _pdf,
            int _boss_ID
        )
        {
            this.ID = ID;
            this._index = _index;
            this._str_ID = _str_ID;
            this._pdf = _pdf;
            this._boss_ID = _boss_ID;
        }

        public int GetAssetID()
        {
            return ID;
        }

        public int GetCode()
        {
            // Returns 0 for every instance, so all rows of this type share one code value, and
            // only ID and _index tell them apart.
            return 0;
        }

        public int GetIndex()
        {
            return _index;
        }
    }
}
