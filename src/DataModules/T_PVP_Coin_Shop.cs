/*
 * Holds one PVP coin shop row as public fields and exposes its ID and index through IAssetData.
 * T_PVP_Coin_Shop_Helper fills rows with the parameterized constructor, while the empty
 * constructor leaves every string as string.Empty and every int at 0.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_PVP_Coin_Shop : IAssetData
	{
		public			int				    ID;
		public			int				    _index;
		public			string	_strID;
		public			string	_market_reward_type;
		public			string	_market_reward_strID;
		public			int				    _market_reward_value;
		public			int				    _cost_value;

		public			T_PVP_Coin_Shop()
		{
			ID = 0;
			_index = 0;
			_strID						= string.Empty;
			_market_reward_type						= string.Empty;
			_market_reward_strID						= string.Empty;
			_market_reward_value = 0;
			_cost_value = 0;
		}

		public			T_PVP_Coin_Shop(
				int				    ID
			, int				    _index
			, string	_strID
			, string	_market_reward_type
			, string	_market_reward_strID
			, int				    _market_reward_value
			, int				    _cost_value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._market_reward_type = _market_reward_type;
			this._market_reward_strID = _market_reward_strID;
			this._market_reward_value = _market_reward_value;
			this._cost_value = _cost_value;
		}

		public int GetAssetID()
		{
			return ID;
		}

		/// <summary>
		/// Returns the constant 0, the same code that T_PVP_Coin_Shop_Helper passes to Add.
		/// </summary>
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
