/*
 * Row type for the coffin recovery cost table, keyed by ID, with an index, a character grade, a
 * needed time and a material string ID, plus its helper.
 */
namespace GameAsset
{
    public class T_Camp_Coffin_Recovery_Cost : IAssetData
    {
        public int ID;
        public int _index;
        public int _character_grade;
        public int _need_time;
        public string _usable_material_strID;

        public T_Camp_Coffin_Recovery_Cost()
        {
            this.ID = 0;
            this._index = 0;
            this._character_grade = 0;
            this._need_time = 0;
            this._usable_material_strID = string.Empty;
        }

        public int GetAssetID()
        {
            return ID;
        }
        public int GetCode()
        {
            return 0;
        }
        /// <summary>
        /// The index comes from the _index column, while GetCode stays at 0.
        /// </summary>
        public int GetIndex()
        {
            return _index;
        }
    }

    public class T_Camp_Coffin_Recovery_Cost_Helper : AssetHelper<T_Camp_Coffin_Recovery_Cost>, IAssetHelper
    {
    }
}
