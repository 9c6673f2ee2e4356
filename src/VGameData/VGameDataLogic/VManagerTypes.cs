namespace VGameData
{
    public partial class VUserManager
    {
        // GameMode: 1 explore (4 in the tutorial), 2 dungeon, 3 PvP, 6 raid, 7 guild PvP.
        public static class GAME_MODE
        {
            public const int EXPLORE = 1;
            public const int DUNGEON = 2;
            public const int PVP = 3;
            public const int RAID = 6;
            public const int GUILD_PVP = 7;
        }

        public static class eMode
        {
            public const int PVP = GAME_MODE.PVP;
        }

        public enum DEFGAMEMODE
        {
            AI_MODE = GAME_MODE.PVP,
            GHOST_MODE = 5,
        }

        // Keys of the achievement lists (GetAcheiveInfoList): the 1213 ReqType each board tab asks its list with.
        public enum eDailyMissionType
        {
            Achieve = 1,
            Daily_Mission = 2,
        }

        // The event check kinds (EvtType of the event check list).
        public enum eDailyValueType
        {
            DAILY = 1,
            EVENT = 2,
        }

        // RewardType of an event check: 1 is a reward not yet received.
        public enum eEventReceiveType
        {
            NEW = 1,
        }

        // The reward requests (CUserRewardPacket.reqType) of the event board and the event checks they mark.
        public enum eEventRewardType
        {
            DAILY_Date = eDailyValueType.DAILY,
            EVENT_Date = eDailyValueType.EVENT,
            RECV_DailyCheck = 51,
            RECV_EventCheck = 52,
            RECV_DailyMission = 53,
            RECV_Achievement = 54,
        }
    }

    public partial class VPlayerManager
    {
        public enum DECK_TYPE
        {
            DECK_TYPE_GHOST = 4,
        }

        // A party member out of the coffin, and one sleeping in it.
        public static class eHumanType
        {
            public const int Add = (int)defGameConst.eHumanType.Party;
            public const int Coffin = (int)VPlayerUnit.ORDER.SLEEP;
        }

        public static class eRandomUnitType
        {
            public const int Normal = (int)eItemBoxType.mgt_CommonTicket;
            public const int Premium = (int)eItemBoxType.mgt_PremiumTicket;
        }
    }

    public partial class VMaterialManager
    {
        public enum eInvenType
        {
            Material = IF.INVEN_CATEGORY_1_BAG,
            Equip = IF.INVEN_CATEGORY_6_PLAYER,
        }
    }

    public partial class VFieldManager
    {
        // The result of a field's game mode (NetResultGameMode): 1 cleared, 2 failed, 100 the map did not load.
        public enum DungeonState
        {
            Failed = 2,
        }
    }

    public partial class VPlayerUnit
    {
        // The order of m_humanType: sleeping (in the coffin, -2 as VCoffinManager counts it), dead (-1, as a stage's
        // death leaves a unit), human, bitten human, vampire.
        public enum ORDER
        {
            SLEEP = -2,
            DEAD = -1,
            NORMAL = 0,
            HUMAN_C = 1,
            VAMPIRE = 2,
        }
    }
}
