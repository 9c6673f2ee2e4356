/*
 * Registers thirst constants into the inherited AssetHelper store through RegistData. Unlike the
 * other helpers here, it declares no IAssetHelper members.
 */
namespace GameAsset
{
	public class T_Character_Thirst_Common_Helper : AssetHelper<T_Character_Thirst_Common>
	{
		public T_Character_Thirst_Common_Helper()
        {
		}
        
		public bool RegistData(int ID, int _index, string _strID, int _value) // 등록
		{
			T_Character_Thirst_Common data = new T_Character_Thirst_Common(ID, _index, _strID, _value);

			return this.Add( ID , 0 , _index , data );
		}

        public override void RegistryDefaultData() // 초기데이터
        {
			// IDs run 120000 to 120005 for indexes 1 to 6. Every value is 0 except THIRST_MAX,
			// which is 10000.
			RegistData( 120000 , 1 , "BATTLE_TURN" , 0 );
			RegistData( 120001 , 2 , "BATTLE_DEATH" , 0 );
			RegistData( 120002 , 3 , "MAIN_CHARACTER_BITE" , 0 );
			RegistData( 120003 , 4 , "THIRST_MIN" , 0 );
			RegistData( 120004 , 5 , "THIRST_MAX" , 10000 );
			RegistData( 120005 , 6 , "BATTLE_END" , 0 );
        }
	}
}
