/*
 * Holds one party research row: the character level needed, an open cost, a maximum level, effect
 * and level-up cost pairs of base and factor, and a resource name. GetIndex returns _index here,
 * not a constant, while GetCode stays 0. The helper adds nothing to AssetHelper.
 */
namespace GameAsset
{
    public class T_Party_Research_Info : IAssetData
    {
        public int ID;
        public int _index;
        public string _strID;
        public int _need_character_lv;
        public string _open_cost_type;
        public string _open_cost_strID;
        public int _open_cost_value;
        public int _max_lv;
        /// <summary>
        /// Base and factor are stored as separate integers, and this class has no formula that
        /// combines them.
        /// </summary>
        public int _effect_base;
        public int _effect_factor;
        public string _lv_up_cost_type;
        public string _lv_up_cost_strID;
        public int _lv_up_cost_value_base;
        public int _lv_up_cost_value_factor;
        public string _res_name;

        /// <summary>
        /// Every string field starts as string.Empty rather than null, so a field left unset reads
        /// as empty text.
        /// </summary>
        public T_Party_Research_Info()
        {
            this.ID = 0;
            this._index = 0;
            this._strID = string.Empty;
            this._need_character_lv = 0;
            this._open_cost_type = string.Empty;
            this._open_cost_strID = string.Empty;
            this._open_cost_value = 0;
            this._max_lv = 0;
            this._effect_base = 0;
            this._effect_factor = 0;
            this._lv_up_cost_type = string.Empty;
            this._lv_up_cost_strID = string.Empty;
            this._lv_up_cost_value_base = 0;
            this._lv_up_cost_value_factor = 0;
            this._res_name = string.Empty;
        }

        public int GetAssetID()
        {
            return ID;
        }
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return _index;
        }
    }

    public class T_Party_Research_Info_Helper : AssetHelper<T_Party_Research_Info>, IAssetHelper
    {
    }
}
