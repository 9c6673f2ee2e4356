/*
 * Holds one row of shop package data: an integer ID and index, a string key, and ten reward slots
 * numbered 1 to 10. Each slot is a type string, a key string and an integer value. The slots are
 * separate fields, not an array, so code reading them must name each of the thirty fields. Rows
 * are made blank with the parameterless constructor or filled in one call with the 33-argument
 * constructor. GetAssetID and GetIndex return ID and _index, while GetCode always returns 0.
 */
using UnityEngine;

namespace GameAsset
{
	///<summary>
	/// T_Shop_Package
	///</summary>
	public class T_Shop_Package : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		/// <summary>
		/// Reward slot 1. Slots 2 to 10 below repeat the same type, key and value layout, so adding
		/// a slot means adding its fields, defaults, constructor parameters and assignments in the
		/// same order.
		/// </summary>
		public string _reward_type_1;
		public string _reward_strID_1;
		public int _reward_value_1;
		public string _reward_type_2;
		public string _reward_strID_2;
		public int _reward_value_2;
		public string _reward_type_3;
		public string _reward_strID_3;
		public int _reward_value_3;
		public string _reward_type_4;
		public string _reward_strID_4;
		public int _reward_value_4;
		public string _reward_type_5;
		public string _reward_strID_5;
		public int _reward_value_5;
		public string _reward_type_6;
		public string _reward_strID_6;
		public int _reward_value_6;
		public string _reward_type_7;
		public string _reward_strID_7;
		public int _reward_value_7;
		public string _reward_type_8;
		public string _reward_strID_8;
		public int _reward_value_8;
		public string _reward_type_9;
		public string _reward_strID_9;
		public int _reward_value_9;
		public string _reward_type_10;
		public string _reward_strID_10;
		public int _reward_value_10;

		/// <summary>
		/// Leaves every reward slot as string.Empty and 0, so an unused slot never holds null after
		/// this constructor.
		/// </summary>
		public T_Shop_Package()
		{
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_reward_type_1 = string.Empty;
			_reward_strID_1 = string.Empty;
			_reward_value_1 = 0;
			_reward_type_2 = string.Empty;
			_reward_strID_2 = string.Empty;
			_reward_value_2 = 0;
			_reward_type_3 = string.Empty;
			_reward_strID_3 = string.Empty;
			_reward_value_3 = 0;
			_reward_type_4 = string.Empty;
			_reward_strID_4 = string.Empty;
			_reward_value_4 = 0;
			_reward_type_5 = string.Empty;
			_reward_strID_5 = string.Empty;
			_reward_value_5 = 0;
			_reward_type_6 = string.Empty;
			_reward_strID_6 = string.Empty;
			_reward_value_6 = 0;
			_reward_type_7 = string.Empty;
			_reward_strID_7 = string.Empty;
			_reward_value_7 = 0;
			_reward_type_8 = string.Empty;
			_reward_strID_8 = string.Empty;
			_reward_value_8 = 0;
			_reward_type_9 = string.Empty;
			_reward_strID_9 = string.Empty;
			_reward_value_9 = 0;
			_reward_type_10 = string.Empty;
			_reward_strID_10 = string.Empty;
			_reward_value_10 = 0;
		}

		/// <summary>
		/// Takes ID, _index and _strID, then the ten slots in order, each as type, strID and value.
		/// Each slot's type and strID are adjacent strings, so passing them swapped compiles and
		/// stores them reversed. Arguments are stored as given, so a null passed here stays null,
		/// unlike with the parameterless constructor.
		/// </summary>
		public T_Shop_Package(int ID, int _index, string _strID, string _reward_type_1, string _reward_strID_1, int _reward_value_1, string _reward_type_2, string _reward_strID_2, int _reward_value_2, string _reward_type_3, string _reward_strID_3, int _reward_value_3, string _reward_type_4, string _reward_strID_4, int _reward_value_4, string _reward_type_5, string _reward_strID_5, int _reward_value_5, string _reward_type_6, string _reward_strID_6, int _reward_value_6, string _reward_type_7, string _reward_strID_7, int _reward_value_7, string _reward_type_8, string _reward_strID_8, int _reward_value_8, string _reward_type_9, string _reward_strID_9, int _reward_value_9, string _reward_type_10, string _reward_strID_10, int _reward_value_10)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._reward_type_1 = _reward_type_1;
			this._reward_strID_1 = _reward_strID_1;
			this._reward_value_1 = _reward_value_1;
			this._reward_type_2 = _reward_type_2;
			this._reward_strID_2 = _reward_strID_2;
			this._reward_value_2 = _reward_value_2;
			this._reward_type_3 = _reward_type_3;
			this._reward_strID_3 = _reward_strID_3;
			this._reward_value_3 = _reward_value_3;
			this._reward_type_4 = _reward_type_4;
			this._reward_strID_4 = _reward_strID_4;
			this._reward_value_4 = _reward_value_4;
			this._reward_type_5 = _reward_type_5;
			this._reward_strID_5 = _reward_strID_5;
			this._reward_value_5 = _reward_value_5;
			this._reward_type_6 = _reward_type_6;
			this._reward_strID_6 = _reward_strID_6;
			this._reward_value_6 = _reward_value_6;
			this._reward_type_7 = _reward_type_7;
			this._reward_strID_7 = _reward_strID_7;
			this._reward_value_7 = _reward_value_7;
			this._reward_type_8 = _reward_type_8;
			this._reward_strID_8 = _reward_strID_8;
			this._reward_value_8 = _reward_value_8;
			this._reward_type_9 = _reward_type_9;
			this._reward_strID_9 = _reward_strID_9;
			this._reward_value_9 = _reward_value_9;
			this._reward_type_10 = _reward_type_10;
			this._reward_strID_10 = _reward_strID_10;
			this._reward_value_10 = _reward_value_10;
		}

        public int GetAssetID()
        {
            return ID;
        }

        /// <summary>
        /// Returns 0 for every package, whatever its field values.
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
