// Kinds the UI and battle files name over the data's numbers (inventories, human types, grades, reward requests...).
namespace VGameData
{
    // Inventories of an item or equipment (m_invenType, IF): in the bag, in the storage, offered by a mart, worn.
    public enum eInvenType
    {
        EQUIP = IF.INVEN_CATEGORY_1_BAG,
        INVEN = IF.INVEN_CATEGORY_2_STORAGE,
        MART = IF.INVEN_CATEGORY_5_MART,
        MART_USED = IF.INVEN_CATEGORY_6_PLAYER,
    }

    // m_humanType of a unit (VPlayerUnit.ORDER): the hero is the main character (UI_PvPStatic names the opponent's hero
    // by its user's nickname); the vampire kept out of PvP (UI_Camp.StageStart_PvP) is the bitten one, humanType 1 (the
    // battle counts humanType >= 1 as vampires), not the main character VPvPManager makes an opponent's PvP unit of.
    public static class eHumanType
    {
        public const int HeroHuman = (int)VPlayerUnit.ORDER.VAMPIRE;
        public const int VAMPIRE = (int)VPlayerUnit.ORDER.HUMAN_C;
    }

    public enum PeopleType
    {
        Main = defGameConst.eHumanType.Main,
    }

    // The server's answers to a nickname (action 1101's ErrorCode; the text is "verror_<code>").
    public static class eErrorCode
    {
        public const int CantUser_NickName = 10004;
        public const int Already_Use_NickName = 10005;
        public const int Overflow_NickName_Length = 10006;
        public const int Lack_NickName_Length = 10007;
    }

    // The cost kinds (defRewardType's numbers).
    public static class AssetTotal
    {
        public static class vo_obj
        {
            public enum ASSETTYPE
            {
                GOLD = 1,     // defRewardType.GOLD
                GEM = 2,      // defRewardType.GEM
            }
        }
    }

    // The user's game mode in a field (SetGameMode) and a zone's _mode: 1 exploring, 4 the story (eGameMode.Tutorial).
    public enum VGameMode
    {
        ExploreMode = VUserManager.GAME_MODE.EXPLORE,
        StoryMode = eGameMode.Tutorial,
    }

    public static class GameMode_Type
    {
        public const int PVP_TEAM = VUserManager.GAME_MODE.PVP;
    }

    // A unit's inventory (m_invenType): 0 the party, 11 a mart's, 12 one standing in the camp for an equipment.
    public static class defineData
    {
        public enum eInvenType
        {
            EQUIPMENT_SAUROM_CAMP = 12,
        }
    }

    // The user's sex type (GetSexType, action 1101's SexType).
    public enum eGob
    {
        GOB_BOY = 0,
        GOB_GIRL = 1,
    }

    // Reward requests (CUserRewardPacket.reqType).
    public enum eRewardCmdType
    {
        TOMB_GEM = 75,
    }

    public enum RequestType
    {
        UnlockResearch = 80,
        LevelUpResearch = 73,
    }

    public static class eUserRewardType
    {
        public const int PURCHASE = 76;
        public const int VAMP_COIN_BUY = 77;
        public const int DARKNESS_BOX_OPEN = 78;
    }

    // VPlayerManager.NetSaveUnit's command: a plain save.
    public static class PlayerDataState
    {
        public const int NONE = 0;
    }

    // The boss modes of the explorer's result (VUserManager.GameMode): the raid, the season's boss.
    public static class CBossData
    {
        public enum Type
        {
            RAID = VUserManager.GAME_MODE.RAID,
            SEASON = 8,
        }
    }

    // VPacketAchieveInfo.ModeType: 1 the missions, 2 the achievements.
    public enum eAchieveModeType
    {
        MONSTERCOMBAT_FINISH = 1,
        ADVENTUREMODE_END = 2,
    }

    // The story triggers' _action_type (T_Story_Trigger_Table).
    public enum TriggerActionType
    {
        ARROW,
    }
}

namespace Defines.ServerEnumData
{
    // The user's game mode (VUserManager.GameMode) as the server names it.
    public static class E_VPVP
    {
        public const int VGAME_PVE = VGameData.VUserManager.GAME_MODE.EXPLORE;
        public const int VGAME_PVP = VGameData.VUserManager.GAME_MODE.PVP;
    }
}

// Named by files that do not use VGameData.
public enum eReqType
{
    REQ_SOULUPGRADE = 74,
}

// VMaterialManager's inventory of the experience materials.
public enum eItemType
{
    DEF_EXP = VGameData.IF.INVEN_CATEGORY_1_BAG,
}
