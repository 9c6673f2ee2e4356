/*
 * Holds dungeon creation rows in the inherited AssetHelper store, filled through RegistData by
 * RegistryDefaultData. Explicit IAssetHelper members forward JSON calls to the inherited methods.
 */
namespace GameAsset
{
	public class T_Dungeon_Creation_Helper : AssetHelper<T_Dungeon_Creation>, IAssetHelper
	{
		public T_Dungeon_Creation_Helper()
        {
		}
        
		/// <summary>
		/// Passes ID, a constant 0 and _index to Add and returns its result. A swapped pair of int
		/// arguments would still compile, so order must follow the constructor.
		/// </summary>
		public bool RegistData(int ID, int _index, string _strID, string _need_material_strID, int _need_material_value, int _duration, int _commission_pct, int _my_chance, int _friend_chance) // 등록
		{
			T_Dungeon_Creation data = new T_Dungeon_Creation(ID, _index, _strID, _need_material_strID, _need_material_value, _duration, _commission_pct, _my_chance, _friend_chance);

			return this.Add( ID , 0 , _index , data );
		}

        public override void RegistryDefaultData() // 초기데이터
        {
			// The four rows differ only in ID, index, strID and puzzle material. Each needs 10 of
			// that material, with duration 28800, commission 20 and both chances 1.
			RegistData( 601001 , 1 , "GD_NORMAL" , "GD_PUZZLE_1" , 10 , 28800 , 20 , 1 , 1 );
			RegistData( 601002 , 2 , "GD_HERO" , "GD_PUZZLE_2" , 10 , 28800 , 20 , 1 , 1 );
			RegistData( 601003 , 3 , "GD_LEGEND" , "GD_PUZZLE_3" , 10 , 28800 , 20 , 1 , 1 );
			RegistData( 601004 , 4 , "GD_HELL" , "GD_PUZZLE_4" , 10 , 28800 , 20 , 1 , 1 );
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
