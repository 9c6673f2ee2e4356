/*
 * Holds one equipment bag expansion step, as a slot count with its cost type and cost amount, and
 * exposes ID and index through IAssetData; GetCode returns 0.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_Party_Bag_Equip_Cost : IAssetData
	{
		//장비주머니 증설비용, 슬롯당증가,골드또는잼,비용
		public			int				    ID;
		public			int				    _index;
		public			int				    _max_slot;
		/// <summary>
		/// A free-form string; the helper's rows use only "GOLD" and "GEM".
		/// </summary>
		public			string	_cost_type;
		public			int				    _cost_value;

		public			T_Party_Bag_Equip_Cost()
		{
			ID = 0;
			_index = 0;
			_max_slot = 0;
			_cost_type						= string.Empty;
			_cost_value = 0;
		}

		public			T_Party_Bag_Equip_Cost(
				int				    ID
			, int				    _index
			, int				    _max_slot
			, string	_cost_type
			, int				    _cost_value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._max_slot = _max_slot;
			this._cost_type = _cost_type;
			this._cost_value = _cost_value;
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
