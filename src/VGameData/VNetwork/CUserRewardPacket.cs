using System.Collections.Generic;

namespace VNetwork
{
    // One reward of a reward packet: what kind (defRewardType), which asset, how many, and the server's result.
    public class CRewardData
    {
        public int rewardType;
        public string assetID = string.Empty;
        public int value;
        public long itemId;
        public string resultStr = string.Empty;
    }

    // The reward request (action 1400, "RewardJson") and its answer: the rewards and the result strings.
    public class CUserRewardPacket
    {
        public const int REQTYPE_USE_ITEM = 3;

        public static class Type
        {
            public const int USER_REWARD_REQ = 1;
        }

        public int reqType;
        public string paramStr = string.Empty;
        public string resultStr1 = string.Empty;
        public string resultStr2 = string.Empty;
        public string resultStr3 = string.Empty;
        public List<CRewardData> rewardList = new List<CRewardData>();

        public void AddReward(int _rewardType, string _assetID, int _value, long _itemId, string _resultStr)
        {
            CRewardData data = new CRewardData();
            data.rewardType = _rewardType;
            data.assetID = _assetID;
            data.value = _value;
            data.itemId = _itemId;
            data.resultStr = _resultStr;
            rewardList.Add(data);
        }
    }

    // The reward request types and reward types named by the reward screens.
    public enum eRewardType
    {
        REWARD_GOLD = 1,                 // defRewardType.GOLD
        REWARD_TYPE_SOULAWAKEN = 71,
    }

    // The result string of an equipment reward (its rolled stats).
    public class VReward_EquipInfo
    {
        public long UniqID;
        public int invenType;
        public int ATK;
        public int DEF;
        public int STR;
        public int AGI;
        public int INT;
        public int Skill_ID1;
        public int Skill_ID2;
        public int Skill_ID3;
    }

    // The result string of a character reward.
    public class VReward_CharacterInfo
    {
        public long UniqID;
        public int MaxLevel;
        public int Intimacy;
        public int MedalCnt;
    }
}

namespace PacketModel
{
    // The reward packet as the older screens name it.
    public class CUserRewardPacket : VNetwork.CUserRewardPacket
    {
    }
}
