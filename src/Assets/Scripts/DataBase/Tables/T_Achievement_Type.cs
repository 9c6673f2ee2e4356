/*
 * Row type for the achievement type table, with an ID and a resource name, plus its empty helper.
 */
namespace GameAsset
{
    public class T_Achievement_Type : IAssetData
    {
        public int ID;
        public string _res_name;

        public T_Achievement_Type()
        {
            this.ID = 0;
            this._res_name = string.Empty;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// This table has no code or index column, so GetCode and GetIndex both return 0.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_Achievement_Type_Helper : AssetHelper<T_Achievement_Type>, IAssetHelper
    {
    }
}
