/*
 * Table helper contract: rows read and written as JSON text.
 */
namespace GameAsset
{
    public interface IAssetHelper
    {
        string GetJsonData(int assetID);
        string GetJsonList();
        bool SetJsonData(string jsonData);
        int SetJsonList(string jsonListData);
    }
}
