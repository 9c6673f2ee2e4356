/*
 * Keeps one fixed row per character grade naming the material reward for dismissal, and registers
 * those rows in a helper. RegistData builds each row and passes it to the inherited Add, and the
 * IAssetHelper members forward JSON calls to the base class.
 */
using UnityEngine;

namespace GameAsset
{
	/*
	해고 보상정보 더미테이블
	Id : A Column Field
	_index : Asset index
	_strID : B Column Field
	_character_grade : C Column Field
	_reward_type : D Column Field
	_reward_strID : E Column Field
	_reward_value : F Column Field
	*/
	public class T_Character_Dismissal_Reward : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _character_grade;
		public string _reward_type;
		public string _reward_strID;
		public int _reward_value;

		/// <summary>
		/// Strings start as string.Empty, not null, and numbers as 0.
		/// </summary>
		public T_Character_Dismissal_Reward()
		{
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_character_grade = 0;
			_reward_type = string.Empty;
			_reward_strID = string.Empty;
			_reward_value = 0;
		}

		public T_Character_Dismissal_Reward(int ID, int _index, string _strID, int _character_grade, string _reward_type, string _reward_strID, int _reward_value)
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._character_grade = _character_grade;
			this._reward_type = _reward_type;
			this._reward_strID = _reward_strID;
			this._reward_value = _reward_value;
		}

		public int GetAssetID()
		{
			return ID;
		}

		/// <summary>
		/// Always 0, the same code that RegistData passes to Add.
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

	public class T_Character_Dismissal_Reward_Helper : AssetHelper<T_Character_Dismissal_Reward>, IAssetHelper
	{

		public T_Character_Dismissal_Reward_Helper()
        {
        }

		/// <summary>
		/// Returns Add's result as is; RegistryDefaultData ignores it, so a false result for a
		/// default row goes unnoticed.
		/// </summary>
		public bool RegistData(int ID, int _index, string _strID, int _character_grade, string _reward_type, string _reward_strID, int _reward_value)
		{
			T_Character_Dismissal_Reward assetData = new T_Character_Dismissal_Reward(ID, _index, _strID, _character_grade, _reward_type, _reward_strID, _reward_value);

			return Add(ID, 0, _index, assetData);
		}

        public override void RegistryDefaultData()
        {
            // ID is 108000 plus the index and the grade equals the index, so grade 3 is 108003 and
            // gives 2 of "3_STAR_SEALED_STONE".
            RegistData(108001, 1, "1_DISMISSAL", 1, "MATERIAL", "1_STAR_SEALED_STONE", 2 );
            RegistData(108002, 2, "2_DISMISSAL", 2, "MATERIAL", "2_STAR_SEALED_STONE", 2 );
            RegistData(108003, 3, "3_DISMISSAL", 3, "MATERIAL", "3_STAR_SEALED_STONE", 2 );
            RegistData(108004, 4, "4_DISMISSAL", 4, "MATERIAL", "4_STAR_SEALED_STONE", 2 );
            RegistData(108005, 5, "5_DISMISSAL", 5, "MATERIAL", "5_STAR_SEALED_STONE", 2 );
        }

		/// <summary>
		/// Forwards to the inherited method of the same name and returns its result unchanged, as
		/// the other three members below do.
		/// </summary>
		string IAssetHelper.GetJsonData(int assetID)
		{
			return GetJsonData(assetID);
		}

		string IAssetHelper.GetJsonList()
		{
			return GetJsonList();
		}

		bool IAssetHelper.SetJsonData(string jsonData)
		{
			return SetJsonData(jsonData);
		}

		int IAssetHelper.SetJsonList(string jsonListData)
		{
			return SetJsonList(jsonListData);
		}
	}
}
