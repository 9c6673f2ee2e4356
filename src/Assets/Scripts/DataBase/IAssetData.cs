/*
 * Contract for a table row: its asset ID, code and index.
 */
namespace GameAsset
{
    public interface IAssetData
    {
        int GetAssetID();
        int GetCode();
        int GetIndex();
    }
}
