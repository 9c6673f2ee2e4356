/*
 * Holds one row for the second mart slot kind as public fields: a type, _pdf, a name, a teleport
 * cost, two rewards and a hide cost. Each cost is kept as a type string plus an integer value, and
 * each reward adds a string ID to its type and value. Through IAssetData only ID and _index are
 * exposed for lookup, and GetCode returns the same constant 0 as the slot1 record. The values are
 * only stored here, never computed.
 */
using UnityEngine;
using System.Security.Cryptography; 
namespace GameAsset
{
    public class T_Field_Mart_slot2 : IAssetData
	{
		public int ID;
		public int _index;
		public string _mart_slot2_type;
		public int _pdf;
		public string _name;
		public string _teleport_cost_type;
		public int _teleport_cost_value;
		public string _reward1_type;
		public string _reward1_str_ID;
		public int _reward1_value;
		public string _reward2_type;
		public string _reward2_str_ID;
		public int _reward2_value;
		public string _hide_cost_type;
		public int _hide_cost_value;

		/// <summary>
		/// Uses empty strings and zeros rather than null, so every field of a default record can be
		/// read.
		/// </summary>
		public T_Field_Mart_slot2()
        {
			ID = 0;
			_index = 0;
			_mart_slot2_type = string.Empty;
			_pdf = 0;
			_name = string.Empty;
			_teleport_cost_type = string.Empty;
			_teleport_cost_value = 0;
			_reward1_type = string.Empty;
			_reward1_str_ID = string.Empty;
			_reward1_value = 0;
			_reward2_type = string.Empty;
			_reward2_str_ID = string.Empty;
			_reward2_value = 0;
			_hide_cost_type = string.Empty;
			_hide_cost_value = 0;
        }

        /// <summary>
        /// Assigns arguments by position, so callers must pass all fifteen values in the declared
        /// field order. Swapping two arguments of the same type still compiles.
        /// </summary>
        public T_Field_Mart_slot2(int ID, int _index, string _mart_slot2_type, int _pdf, string _name, string _teleport_cost_type, int _teleport_cost_value, string _reward1_type, string _reward1_str_ID, int _reward1_value, string _reward2_type, string _reward2_str_ID, int _reward2_value, string _hide_cost_type, int _hide_cost_value)
        {
            this.ID = ID;
			this._index = _index;
			this._mart_slot2_type = _mart_slot2_type;
			this._pdf = _pdf;
			this._name = _name;
			this._teleport_cost_type = _teleport_cost_type;
			this._teleport_cost_value = _teleport_cost_value;
			this._reward1_type = _reward1_type;
			this._reward1_str_ID = _reward1_str_ID;
			this._reward1_value = _reward1_value;
			this._reward2_type = _reward2_type;
			this._reward2_str_ID = _reward2_str_ID;
			this._reward2_value = _reward2_value;
			this._hide_cost_type = _hide_cost_type;
			this._hide_cost_value = _hide_cost_value;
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
