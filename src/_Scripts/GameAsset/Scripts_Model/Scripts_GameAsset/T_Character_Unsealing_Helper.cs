/*
 * Stores unsealing cost rows in the inherited AssetHelper store. RegistData builds each record and
 * adds it, and RegistryDefaultData supplies one row per grade. The explicit IAssetHelper members
 * forward JSON calls to the inherited methods.
 */
namespace GameAsset
{
	public class T_Character_Unsealing_Helper : AssetHelper<T_Character_Unsealing>, IAssetHelper
	{
		public T_Character_Unsealing_Helper()
        {
		}
        
		/// <summary>
		/// Passes ID, a constant 0 and _index to Add and returns its result unchanged.
		/// </summary>
		public bool RegistData(int ID, int _index, string _strID, int _character_grade, int _need_gold, string _need_type, string _need_strID, int _need_value) // 등록
		{
			T_Character_Unsealing data = new T_Character_Unsealing(ID, _index, _strID, _character_grade, _need_gold, _need_type, _need_strID, _need_value);

			return this.Add( ID , 0 , _index , data );
		}

        public override void RegistryDefaultData() // 초기데이터
        {
			// _character_grade equals _index for grades 1 to 5, and need gold rises 500, 2500,
			// 5000, 10000, 25000. Each row asks for 10 of a MATERIAL whose strID starts with the
			// grade number.
			RegistData( 110001 , 1 , "1_STAR_UNSEALING" , 1 , 500 , "MATERIAL" , "1_STAR_SEALED_STONE" , 10 );
			RegistData( 110002 , 2 , "2_STAR_UNSEALING" , 2 , 2500 , "MATERIAL" , "2_STAR_SEALED_STONE" , 10 );
			RegistData( 110003 , 3 , "3_STAR_UNSEALING" , 3 , 5000 , "MATERIAL" , "3_STAR_SEALED_STONE" , 10 );
			RegistData( 110004 , 4 , "4_STAR_UNSEALING" , 4 , 10000 , "MATERIAL" , "4_STAR_SEALED_STONE" , 10 );
			RegistData( 110005 , 5 , "5_STAR_UNSEALING" , 5 , 25000 , "MATERIAL" , "5_STAR_SEALED_STONE" , 10 );
        }

		/// <summary>
		/// Each forward binds to the inherited public method of the same name rather than to
		/// itself, so it does not recurse.
		/// </summary>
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
