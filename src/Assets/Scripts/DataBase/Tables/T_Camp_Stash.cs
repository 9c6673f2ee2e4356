/*
 * Row type for the stash table, keyed by ID and index, with item and equipment slot limits and the
 * cost of each as a type and a value, plus its helper.
 */
namespace GameAsset
{
    public class T_Camp_Stash : IAssetData
    {
        public int ID;
        public int _index;
        /// <summary>
        /// Item and equipment each get three columns: max slots, cost type and cost value.
        /// </summary>
        public int _max_slot_item;
        public string _cost_type_item;
        public int _cost_value_item;
        public int _max_slot_equip;
        public string _cost_type_equip;
        public int _cost_value_equip;

        public T_Camp_Stash()
        {
            this.ID = 0;
            this._index = 0;
            this._max_slot_item = 0;
            this._cost_type_item = string.Empty;
            this._cost_value_item = 0;
            this._max_slot_equip = 0;
            this._cost_type_equip = string.Empty;
            this._cost_value_equip = 0;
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
        /// GetIndex reads _index, while GetCode is fixed at 0.
        /// </summary>
        public int GetIndex()
        {
            return _index;
        }
    }

    public class T_Camp_Stash_Helper : AssetHelper<T_Camp_Stash>, IAssetHelper
    {
    }
}
