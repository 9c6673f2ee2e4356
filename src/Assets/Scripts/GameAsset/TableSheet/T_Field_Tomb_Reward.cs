/*
 * Defines the tomb reward record and a helper that registers eight default rows, grouped by _strID
 * into TOMB_001 and TOMB_002, with the same accessors and JSON forwarders as the other table
 * files.
 */
using UnityEngine;

namespace GameAsset {
	/// <summary>
	/// 무덤 보상 데이터
	/// </summary>
	public class T_Field_Tomb_Reward : IAssetData
	{
		public int ID;	//<@ 아이디
		public int _index;	//<@ 인덱스
		public string _strID;	//<@ 텍스트 ID
		/// <summary>
		/// Within each _strID group the default values add up to 10000: TOMB_001 is 5000 + 5 ×
		/// 1000, and TOMB_002 is 5000 + 5000.
		/// </summary>
		public int _pdf;	//<@ 확률
		public string _reward_type;	//<@ 타입
		/// <summary>
		/// Every default row stores the string "0" here, not string.Empty.
		/// </summary>
		public string _reward_strID;	//<@ 문자열 ID
		public int _reward_value;	//<@ 숫자


		//생성자
		public T_Field_Tomb_Reward(){
			//<@ Default parameter
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_pdf = 0;
			_reward_type = string.Empty;
			_reward_strID = string.Empty;
			_reward_value = 0;
		}
		public T_Field_Tomb_Reward( int ID, int _index, string _strID, int _pdf, string _reward_type, string _reward_strID, int _reward_value )
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._pdf = _pdf;
			this._reward_type = _reward_type;
			this._reward_strID = _reward_strID;
			this._reward_value = _reward_value;
		}


		public int GetAssetID()
		{
			return this.ID;
		}

		public int GetCode()
		{
			return 0;
		}
		public int GetIndex()
		{
			return this._index;
		}
	}

	public class T_Field_Tomb_Reward_Helper : AssetHelper< T_Field_Tomb_Reward >, IAssetHelper
	{
		public T_Field_Tomb_Reward_Helper()
		{
		}

		/// <summary>
		/// Returns the inherited Add result under ID, code 0 and index; RegistryDefaultData ignores
		/// it.
		/// </summary>
		public bool RegistData( int ID, int _index, string _strID, int _pdf, string _reward_type, string _reward_strID, int _reward_value )
		{
			T_Field_Tomb_Reward myRegist = new T_Field_Tomb_Reward( ID, _index, _strID, _pdf, _reward_type, _reward_strID, _reward_value );
			return Add( ID, 0, _index, myRegist );
		}
		
		override public void RegistryDefaultData()
		{
			// IDs run from 408001 to 408008, with index = ID minus 408000.
			RegistData( 408001	, 1, "TOMB_001", 5000, "GOLD", "0", 1 );
			RegistData( 408002	, 2, "TOMB_001", 1000, "GOLD", "0", 2 );
			RegistData( 408003	, 3, "TOMB_001", 1000, "GOLD", "0", 3 );
			RegistData( 408004	, 4, "TOMB_001", 1000, "GOLD", "0", 4 );
			RegistData( 408005	, 5, "TOMB_001", 1000, "GOLD", "0", 5 );
			// The only row whose type is not GOLD; it has reward value 1.
			RegistData( 408006	, 6, "TOMB_001", 1000, "HP_RECOVERY", "0", 1 );
			RegistData( 408007	, 7, "TOMB_002", 5000, "GOLD", "0", 100 );
			RegistData( 408008	, 8, "TOMB_002", 5000, "GOLD", "0", 200 );
		}

		//read json data
		string IAssetHelper.GetJsonData(int assetID)
		{
			// Binds to the inherited AssetHelper method, not to itself, because explicit interface
			// members are not reachable by simple name.
			return GetJsonData(assetID);
		}

		//read json list
		string IAssetHelper.GetJsonList()
		{
			return GetJsonList();
		}

		//write json data
		bool IAssetHelper.SetJsonData(string jsonData)
		{
			return SetJsonData(jsonData);
		}

		//write json list
		int IAssetHelper.SetJsonList(string jsonListData)
		{
			return SetJsonList(jsonListData);
		}
	}//class
}//namespace GameAsset
