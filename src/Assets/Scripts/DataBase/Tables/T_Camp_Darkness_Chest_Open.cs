/*
 * Row type for the darkness chest open table: an ID, an index and a needed gem count, plus its
 * helper.
 */
namespace GameAsset
{
    public class T_Camp_Darkness_Chest_Open : IAssetData
    {
        public int ID;
        public int _index;
        public int _need_gem;

        public T_Camp_Darkness_Chest_Open()
        {
            this.ID = 0;
            this._index = 0;
            this._need_gem = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        public int GetCode()
        {
            return 0;
        }
        /// <summary>
        /// GetIndex returns the _index column; GetCode has no column and returns 0.
        /// </summary>
        public int GetIndex()
        {
            return _index;
        }
    }

    public class T_Camp_Darkness_Chest_Open_Helper : AssetHelper<T_Camp_Darkness_Chest_Open>, IAssetHelper
    {
    }
}
