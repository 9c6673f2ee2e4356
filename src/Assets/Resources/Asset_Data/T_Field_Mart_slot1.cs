/*
 * Holds one mart slot row as public fields. Through IAssetData only ID and _index are exposed, and
 * nothing is computed from the stored values.
 */
using UnityEngine;
using System.Security.Cryptography; 
namespace GameAsset
{
    public class T_Field_Mart_slot1 : IAssetData
	{
		public int ID;
		public int _index;
		public string _mart_slot1_type;
		public int _pdf;
		public string _name;
		public int _decrease_cost_pct_min;
		public int _decrease_cost_pct_max;
		public string _reward_str_ID;
		public int _reward_value;

		/// <summary>
		/// Strings start empty, not null, and numbers start at zero.
		/// </summary>
		public T_Field_Mart_slot1()
        {
			ID = 0;
			_index = 0;
			_mart_slot1_type = string.Empty;
			_pdf = 0;
			_name = string.Empty;
			_decrease_cost_pct_min = 0;
			_decrease_cost_pct_max = 0;
			_reward_str_ID = string.Empty;
			_reward_value = 0;
        }

        /// <summary>
        /// Stores each argument as passed; the two percentage bounds are neither ordered nor
        /// clamped.
        /// </summary>
        public T_Field_Mart_slot1(int ID, int _index, string _mart_slot1_type, int _pdf, string _name, int _decrease_cost_pct_min, int _decrease_cost_pct_max, string _reward_str_ID, int _reward_value)
        {
            this.ID = ID;
			this._index = _index;
			this._mart_slot1_type = _mart_slot1_type;
			this._pdf = _pdf;
			this._name = _name;
			this._decrease_cost_pct_min = _decrease_cost_pct_min;
			this._decrease_cost_pct_max = _decrease_cost_pct_max;
			this._reward_str_ID = _reward_str_ID;
			this._reward_value = _reward_value;
        }

		public int GetAssetID()
		{
			return ID;
		}

		public int GetCode()
		{
			// Always 0, whatever the fields hold.
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}
	}
}
