/*
 * Holds one PVP league band: the league-point range, the points gained on a win and lost on a
 * loss, a coin reward and a weekly reward. IAssetData reads it through ID and index.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_PVP_League : IAssetData
	{
		public			int				    ID;
		public			int				    _index;
		public			string	_strID;
		/// <summary>
		/// T_PVP_League_Helper fills _LP_min and _LP_max as a band whose min sits one above the
		/// previous band's max, for example 1101 and 1200.
		/// </summary>
		public			int				    _LP_min;
		public			int				    _LP_max;
		public			int				    _win_LP;
		/// <summary>
		/// In the helper's rows this holds 0 or a negative amount (-2, -4), while _win_LP holds 10.
		/// </summary>
		public			int				    _lose_LP;
		public			int				    _reward_vampire_coin;
		public			string	_weekly_reward_type;
		public			string	_weekly_reward_ID;
		public			int				    _weekly_reward_value;

		public			T_PVP_League()
		{
			ID = 0;
			_index = 0;
			_strID						= string.Empty;
			_LP_min = 0;
			_LP_max = 0;
			_win_LP = 0;
			_lose_LP = 0;
			_reward_vampire_coin = 0;
			_weekly_reward_type						= string.Empty;
			_weekly_reward_ID						= string.Empty;
			_weekly_reward_value = 0;
		}

		public			T_PVP_League(
				int				    ID
			, int				    _index
			, string	_strID
			, int				    _LP_min
			, int				    _LP_max
			, int				    _win_LP
			, int				    _lose_LP
			, int				    _reward_vampire_coin
			, string	_weekly_reward_type
			, string	_weekly_reward_ID
			, int				    _weekly_reward_value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._LP_min = _LP_min;
			this._LP_max = _LP_max;
			this._win_LP = _win_LP;
			this._lose_LP = _lose_LP;
			this._reward_vampire_coin = _reward_vampire_coin;
			this._weekly_reward_type = _weekly_reward_type;
			this._weekly_reward_ID = _weekly_reward_ID;
			this._weekly_reward_value = _weekly_reward_value;
		}

		public int GetAssetID()
		{
			return ID;
		}

		public int GetCode()
		{
			// Returns the constant 0, the same code the helper passes to Add.
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}

	}
}
