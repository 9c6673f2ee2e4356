/*
 * Registers thirst bands into the inherited AssetHelper store by wrapping RegistData's arguments
 * in T_Character_Thirst_Info.
 */
namespace GameAsset
{
	public class T_Character_Thirst_Info_Helper : AssetHelper<T_Character_Thirst_Info>
	{
		public T_Character_Thirst_Info_Helper()
        {
		}
        
		public bool RegistData(int ID, int _index, int _thirst_min, int _thirst_max, int _decrease_stat_value) // 등록
		{
			T_Character_Thirst_Info data = new T_Character_Thirst_Info(ID, _index, _thirst_min, _thirst_max, _decrease_stat_value);

			return this.Add( ID , 0 , _index , data );
		}

        public override void RegistryDefaultData() // 초기데이터
        {
			// The bands 0-100, 101-200 and 201-1000 meet without gap or overlap, so a value such
			// as 150 lies only in the index 2 row.
			RegistData( 119000 , 1 , 201 , 1000 , 0 );
			RegistData( 119001 , 2 , 101 , 200 , 50 );
			RegistData( 119002 , 3 , 0 , 100 , 99 );
        }
	}
}
