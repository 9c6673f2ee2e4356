/*
 * Holds one row of shop goods data as public fields: an integer ID and index, string keys for
 * goods, cost and reward, integer amounts and limits, and a resource name. Rows start blank
 * through the parameterless constructor or are filled in one call through the 15-argument
 * constructor. GetAssetID and GetIndex return ID and _index, while GetCode always returns 0.
 */
using UnityEngine;

namespace GameAsset
{
	///<summary>
	/// T_Shop_Goods
	///</summary>
	public class T_Shop_Goods : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public string _goods_type;
		public int _showing_order;
		public string _showing_flag_type;
		public string _cost_type;
		public string _cost_strID;
		public int _cost_value;
		public int _account_limit;
		public int _daily_limit;
		public string _reward_type;
		public string _reward_strID;
		public int _reward_value;
		public string _res_name;

		/// <summary>
		/// Uses string.Empty instead of null for every string, so a blank row can be read without
		/// null checks.
		/// </summary>
		public T_Shop_Goods()
		{
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_goods_type = string.Empty;
			_showing_order = 0;
			_showing_flag_type = string.Empty;
			_cost_type = string.Empty;
			_cost_strID = string.Empty;
			_cost_value = 0;
			_account_limit = 0;
			_daily_limit = 0;
			_reward_type = string.Empty;
			_reward_strID = string.Empty;
			_reward_value = 0;
			_res_name = string.Empty;
		}

		/// <summary>
		/// Stores each argument as given. _cost_value, _account_limit and _daily_limit are adjacent
		/// int parameters, so arguments passed in the wrong order among them still compile and land
		/// in the wrong fields.
		/// </summary>
		public T_Shop_Goods(int ID, int _index, string _strID, string _goods_type, int _showing_order, string _showing_flag_type, string _cost_type, string _cost_strID, int _cost_value, int _account_limit, int _daily_limit, string _reward_type, string _reward_strID, int _reward_value, string _res_name)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._goods_type = _goods_type;
			this._showing_order = _showing_order;
			this._showing_flag_type = _showing_flag_type;
			this._cost_type = _cost_type;
			this._cost_strID = _cost_strID;
			this._cost_value = _cost_value;
			this._account_limit = _account_limit;
			this._daily_limit = _daily_limit;
			this._reward_type = _reward_type;
			this._reward_strID = _reward_strID;
			this._reward_value = _reward_value;
			this._res_name = _res_name;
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
}
