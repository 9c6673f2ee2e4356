/*
 * Defines the shared talk settings record and a helper that registers ten default rows keyed by ID
 * and index, with the same IAssetData accessors and JSON forwarders as the other table files.
 */
using UnityEngine;

namespace GameAsset {
	/// <summary>
	/// 대화 공통 데이터
	/// </summary>
	public class T_Field_Talk_Common : IAssetData
	{
		public int ID;	//<@ 아이디
		public int _index;	//<@ 인덱스
		/// <summary>
		/// Among the default keys are all the condition names that T_Field_Talk_Table rows use in
		/// _condition_type, such as LEADER_HP and COUNT_POTION.
		/// </summary>
		public string _strID;	//<@ 문자열 ID
		public int _value;	//<@ 값


		//생성자
		public T_Field_Talk_Common(){
			//<@ Default parameter
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_value = 0;
		}
		public T_Field_Talk_Common( int ID, int _index, string _strID, int _value )
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._value = _value;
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

	public class T_Field_Talk_Common_Helper : AssetHelper< T_Field_Talk_Common >, IAssetHelper
	{
		public T_Field_Talk_Common_Helper()
		{
		}

		/// <summary>
		/// Returns the inherited Add result under ID, code 0 and index; RegistryDefaultData ignores
		/// it.
		/// </summary>
		public bool RegistData( int ID, int _index, string _strID, int _value )
		{
			T_Field_Talk_Common myRegist = new T_Field_Talk_Common( ID, _index, _strID, _value );
			return Add( ID, 0, _index, myRegist );
		}
		
		override public void RegistryDefaultData()
		{
			// Only the two TALK_PCT rows carry non-zero values (10 and 5); the eight
			// condition-name rows all register 0. IDs run from 450001 to 450010, with index = ID
			// minus 450000.
			RegistData( 450001	, 1, "TALK_PCT_PER_TILE", 10 );
			RegistData( 450002	, 2, "TALK_PCT_BATTLE_START", 5 );
			RegistData( 450003	, 3, "LEADER_HP", 0 );
			RegistData( 450004	, 4, "LEADER_MP", 0 );
			RegistData( 450005	, 5, "LEADER_THIRST", 0 );
			RegistData( 450006	, 6, "COUNT_FEATHER", 0 );
			RegistData( 450007	, 7, "COUNT_POTION", 0 );
			RegistData( 450008	, 8, "LEADER_SPOINT", 0 );
			RegistData( 450009	, 9, "NEAREST_OBJECT", 0 );
			RegistData( 450010	, 10, "DISTANCE_EXIT", 0 );
		}

		//read json data
		string IAssetHelper.GetJsonData(int assetID)
		{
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
