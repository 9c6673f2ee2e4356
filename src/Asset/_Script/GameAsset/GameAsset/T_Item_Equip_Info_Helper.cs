/*
 * Exposes the inherited generic JSON read and write methods for equipment info records through the
 * IAssetHelper interface, each explicit member passing its argument straight to the AssetHelper
 * method of the same name and returning its result.
 */
using UnityEngine;

namespace GameAsset
{
    public partial class T_Item_Equip_Info_Helper : AssetHelper<T_Item_Equip_Info>, IAssetHelper
    {
        string IAssetHelper.GetJsonData(int assetID)
        {
            return GetJsonData(assetID);
        }
        string IAssetHelper.GetJsonList()
        {
            return GetJsonList();
        }
        bool IAssetHelper.SetJsonData(string strJsonData)
        {
            return SetJsonData(strJsonData);
        }

        int IAssetHelper.SetJsonList(string strJsonListData)
        {
            return SetJsonList(strJsonListData);
        }
        
    }
}
