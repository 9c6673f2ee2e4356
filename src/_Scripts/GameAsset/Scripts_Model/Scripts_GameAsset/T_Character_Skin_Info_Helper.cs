/*
 * Holds skin records in the inherited AssetHelper store. RegistData wraps its arguments in a
 * T_Character_Skin_Info and adds it, and RegistryDefaultData registers the four built-in skins.
 * The explicit IAssetHelper members forward JSON calls to the inherited methods.
 */
namespace GameAsset
{
	public class T_Character_Skin_Info_Helper : AssetHelper<T_Character_Skin_Info>, IAssetHelper
	{
		public T_Character_Skin_Info_Helper()
        {
		}
        
		/// <summary>
		/// Passes ID, a constant 0 and _index to Add and returns Add's result. Argument order must
		/// match the record constructor, since a swap between same-typed parameters still compiles.
		/// </summary>
		public bool RegistData(int ID, int _index, string _strID, string _skin_type, int _skin_index, string _res_name, string _link_character_strID, int _price_KRW, string _option_type, string _target_type, string _target_ID, int _option_value, int _gender, int _voice_type) // 등록
		{
			T_Character_Skin_Info data = new T_Character_Skin_Info(ID, _index, _strID, _skin_type, _skin_index, _res_name, _link_character_strID, _price_KRW, _option_type, _target_type, _target_ID, _option_value, _gender, _voice_type);

			return this.Add( ID , 0 , _index , data );
		}

        public override void RegistryDefaultData() // 초기데이터
        {
			// All four rows share price 5500 and option MAX_SEARCH_CRYSTAL_UP on target ALL with
			// option value 1. In each, strID equals res_name and ID is 140000 plus index.
			// _target_ID is passed as the string "0", not an int.
			RegistData( 140001 , 1 , "SKIN_RAVEN_1" , "SKIN_TYPE_RAVEN" , 1 , "SKIN_RAVEN_1" , "CHA_RAVEN" , 5500 , "MAX_SEARCH_CRYSTAL_UP" , "ALL" , "0" , 1 , 1 , 2 );
			RegistData( 140002 , 2 , "SKIN_SYLPHIDE_1" , "SKIN_TYPE_SYLPHIDE" , 1 , "SKIN_SYLPHIDE_1" , "CHA_SYLPHIDE" , 5500 , "MAX_SEARCH_CRYSTAL_UP" , "ALL" , "0" , 1 , 1 , 2 );
			RegistData( 140003 , 3 , "SKIN_APOLLON_1" , "SKIN_TYPE_APOLLON" , 1 , "SKIN_APOLLON_1" , "CHA_APOLLON" , 5500 , "MAX_SEARCH_CRYSTAL_UP" , "ALL" , "0" , 1 , 1 , 3 );
			RegistData( 140004 , 4 , "SKIN_SHYLOCK_1" , "SKIN_TYPE_SHYLOCK" , 1 , "SKIN_SHYLOCK_1" , "CHA_SHYLOCK" , 5500 , "MAX_SEARCH_CRYSTAL_UP" , "ALL" , "0" , 1 , 1 , 4 );
        }

		string IAssetHelper.GetJsonData( int assetID )
		{
			return this.GetJsonData( assetID );
		}

		string IAssetHelper.GetJsonList()
		{
			return this.GetJsonList();
		}

		bool IAssetHelper.SetJsonData( string jsonData )
		{
			return this.SetJsonData( jsonData );
		}

		int IAssetHelper.SetJsonList( string jsonListData )
		{
			return this.SetJsonList( jsonListData );
		}
	}
}
