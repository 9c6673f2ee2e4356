/*
 * Makes the T_Field_Monster asset helper usable through IAssetHelper, using explicit interface
 * methods that each forward to the inherited AssetHelper<T_Field_Monster> method of the same name
 * and return its result unchanged.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace GameAsset
{
    public partial class T_Field_Monster_Helper : AssetHelper<T_Field_Monster>, IAssetHelper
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
