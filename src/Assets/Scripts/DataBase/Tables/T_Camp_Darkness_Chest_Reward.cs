/*
 * Row type for the darkness chest reward table: an ID with a reward string ID and value, plus its
 * helper.
 */
namespace GameAsset
{
    public class T_Camp_Darkness_Chest_Reward : IAssetData
    {
        public int ID;
        public string _reward_strID;
        public int _reward_value;

        public T_Camp_Darkness_Chest_Reward()
        {
            this.ID = 0;
            this._reward_strID = string.Empty;
            this._reward_value = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// Neither a code nor an index column exists here, so both getters return 0.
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

    public class T_Camp_Darkness_Chest_Reward_Helper : AssetHelper<T_Camp_Darkness_Chest_Reward>, IAssetHelper
    {
    }
}
