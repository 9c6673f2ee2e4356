/*
 * Builds equipment box records from raw field values and hands each one to the inherited asset
 * store through RegistData.
 */
namespace GameAsset
{
    //------------------------------------------------------------------
    // 装备箱 Helper
    //------------------------------------------------------------------
    public partial class T_Item_Equip_Box_Helper : AssetHelper<T_Item_Equip_Box>, IAssetHelper
    {
		
		public T_Item_Equip_Box_Helper() 
		{
		}

		//------------------------------------------------------------------
		// 装备盒 数据写入
		//------------------------------------------------------------------
		public bool RegistData( int ID, int _index , string _str_ID, int _pdf, int _equip_ID)
		{
			var data = new T_Item_Equip_Box(ID, _index , _str_ID , _pdf , _equip_ID);
			// The second key argument is always 0, so callers only choose ID and index; Add's
			// boolean result is returned unchanged.
			return Add( ID, 0, _index, data);
		}  
	
		
    }
}
