/*
 * Builds friendship-point rows from raw values and hands them to the inherited AssetHelper store.
 * It seeds five default rows and routes IAssetHelper's JSON calls to the base-class methods.
 */
namespace GameAsset
{
    public class T_Character_Friendship_Acq_Point_Helper : AssetHelper<T_Character_Friendship_Acq_Point>, IAssetHelper
    {
        public T_Character_Friendship_Acq_Point_Helper() { }

        public bool RegistData(int ID, int _index, string _strID, int _value)
        {
            T_Character_Friendship_Acq_Point data = new T_Character_Friendship_Acq_Point(ID, _index, _strID, _value);
            // Passes 0 as the code argument, the same 0 every row returns from GetCode, and
            // returns Add's bool unchanged.
            return Add(ID, 0, _index, data);
        }

        public override void RegistryDefaultData()
        {
            // Seeds IDs 136000 to 136004 with indexes 1 to 5 and values 1, 10, 50, 300 and 2000;
            // each RegistData result is discarded.
            RegistData(136000, 1, "FRIENDSHIP_POINT_1", 1);
            RegistData(136001, 2, "FRIENDSHIP_POINT_2", 10);
            RegistData(136002, 3, "FRIENDSHIP_POINT_3", 50);
            RegistData(136003, 4, "FRIENDSHIP_POINT_4", 300);
            RegistData(136004, 5, "FRIENDSHIP_POINT_5", 2000);
        }

        string IAssetHelper.GetJsonData(int assetID) { return GetJsonData(assetID); }
        string IAssetHelper.GetJsonList() { return GetJsonList(); }
        bool IAssetHelper.SetJsonData(string jsonData) { return SetJsonData(jsonData); }
        int IAssetHelper.SetJsonList(string jsonListData) { return SetJsonList(jsonListData); }
    }
}
