using UnityEngine;

namespace GameAsset
{
	/// <summary>
	/// Holds one weekly ranking reward band from _ranking_min to _ranking_max, with its reward
	/// type, ID and amount, and exposes ID and index through IAssetData. The default constructor
	/// leaves the strings as string.Empty and the ints at 0.
	/// </summary>
	public class T_PVP_Ranking_Reward : IAssetData
	{
		public			int				    ID;
		public			int				    _index;
		public			string	_strID;
		/// <summary>
		/// In the helper's rows a band can be a single rank, as with min and max both 1; the next
		/// band's min is one above this band's max.
		/// </summary>
		public			int				    _ranking_min;
		public			int				    _ranking_max;
		public			string	_weekly_reward_type;
		public			string	_weekly_reward_ID;
		public			int				    _weekly_reward_value;

		public			T_PVP_Ranking_Reward()
		{
			ID = 0;
			_index = 0;
			_strID						= string.Empty;
			_ranking_min = 0;
			_ranking_max = 0;
			_weekly_reward_type						= string.Empty;
			_weekly_reward_ID						= string.Empty;
			_weekly_reward_value = 0;
		}

		public			T_PVP_Ranking_Reward(
				int				    ID
			, int				    _index
			, string	_strID
			, int				    _ranking_min
			, int				    _ranking_max
			, string	_weekly_reward_type
			, string	_weekly_reward_ID
			, int				    _weekly_reward_value
		)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._ranking_min = _ranking_min;
			this._ranking_max = _ranking_max;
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
			// Returns the constant 0, matching the code argument the helper passes to Add.
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}

	}
}
