/*
 * Holds one skill upgrade row for a skill level: the SP and gold it needs and a success
 * percentage, all integers that default to 0. Code and index are always 0, and the helper inherits
 * everything from AssetHelper.
 */
namespace GameAsset
{
    public class T_Skill_Upgrade : IAssetData
    {
        public int ID;
        public int _skill_LV;
        public int _need_SP;
        public int _need_gold;
        public int _success_pct;

        public T_Skill_Upgrade()
        {
            this.ID = 0;
            this._skill_LV = 0;
            this._need_SP = 0;
            this._need_gold = 0;
            this._success_pct = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_Skill_Upgrade_Helper : AssetHelper<T_Skill_Upgrade>, IAssetHelper
    {
    }
}
