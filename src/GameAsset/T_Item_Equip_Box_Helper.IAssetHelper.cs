/*
 * Exposes the helper's JSON read and write methods through explicit IAssetHelper implementations,
 * each passing its argument to the class's own method of the same name and returning that result
 * unchanged.
 */
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;


namespace GameAsset
{
	public partial class T_Item_Equip_Box_Helper : AssetHelper<T_Item_Equip_Box>, IAssetHelper
    {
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
