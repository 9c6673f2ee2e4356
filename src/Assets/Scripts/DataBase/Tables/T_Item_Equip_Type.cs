/*
 * Row type for the equipment type table: an equip type and a parts type as strings, and an attack
 * range, plus its helper.
 */
namespace GameAsset
{
    public class T_Item_Equip_Type : IAssetData
    {
        public int ID;
        public string _equip_type;
        public string _parts_type;
        public int _attack_range;

        public T_Item_Equip_Type()
        {
            this.ID = 0;
            this._equip_type = string.Empty;
            this._parts_type = string.Empty;
            this._attack_range = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// GetCode and GetIndex both return 0 for this table.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_Item_Equip_Type_Helper : AssetHelper<T_Item_Equip_Type>, IAssetHelper
    {
    }
}
