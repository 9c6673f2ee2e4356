namespace VGameData
{
    // Field kinds by the ID range (T_ID_Define) of a field's asset ID.
    public enum enFieldType
    {
        FD_NULL = 0,
        FD_NORMAL = 1,
        FD_MART = 2,
        FD_EXTRA = 3,
    }

    public static class defFieldIDType
    {
        public static int GetType(int _fieldAID)
        {
            switch (GameAsset.AssetManager.Instance.GetAssetType(_fieldAID))
            {
                case "FIELD_INFO":
                case "STORY_FIELD_INFO": return (int)enFieldType.FD_NORMAL;   // the story's fields (IsStoryMode: ID >= 600000)
                case "FIELD_MART_INFO": return (int)enFieldType.FD_MART;
                case "FIELD_Extra_Dungeon_Info": return (int)enFieldType.FD_EXTRA;
            }
            return (int)enFieldType.FD_NULL;
        }

        public static bool IsNormalFieldType(int _fieldAID)
        {
            return GetType(_fieldAID) == (int)enFieldType.FD_NORMAL;
        }
    }

    // The item inventories (VGItemInfo's invenType).
    public static class TableItemInfo
    {
        public const int InvenType_Bag = IF.INVEN_CATEGORY_1_BAG;
        public const int InvenType_Storage = IF.INVEN_CATEGORY_2_STORAGE;
    }

    public static class ItemDef
    {
        public const int INVEN_TYPE_ITEM = IF.INVEN_CATEGORY_1_BAG;
    }

    // A unit's inventory (VDataPlayerUnit.m_invenType): 0 the party members, 11 a mart's units.
    public enum eINVENTORY_TYPE
    {
        eMember = 0,
        ePet = 1,
    }

    // Where an item can be used (T_Item_Info._is_usable).
    public enum eUsing_Item_Target
    {
        NONE = 0,
        STAGE_ONLY = 1,
        CAMP_ONLY = 2,
        BOTH = 3,
    }

    public static class Const
    {
        public const int GAMEINSTANCE_MODE_FIELD = VUserManager.GAME_MODE.EXPLORE;
    }

    public static class GameDefine
    {
        public const int ContentType_PVP = VUserManager.GAME_MODE.PVP;
        public const int PVP_BATTLE_DEFAULT = 0;      // the active deck

        public static class SCENE_TYPE
        {
            public const eSceneType LOGIN = eSceneType.Intro;
        }
    }

    // The user's mode (m_gameMode): the tutorial, then the story (1 explore, 4 tutorial explore).
    public enum eGameMode
    {
        Scenario = VUserManager.GAME_MODE.EXPLORE,
        STORY = VUserManager.GAME_MODE.EXPLORE,
        Tutorial = 4,
    }

    public enum eScenarioIDType
    {
        CHAPTER1_START = 1,
    }

    // CmdType of the field's game mode action (1309). VPvPManager starts a match with 2; the others follow in order.
    public enum eGameModeCmdType
    {
        START = 2,
        MOVE = 3,
        CONTINUE = 4,
        RESULT = 5,
    }

    // CmdType of the player unit action (1304).
    public enum ePLAYER_CommandType
    {
        Enchant = 1,
        Breed = 2,
    }

    // Stat options of a PvP defence team: a group of targets (5 is the defence type).
    public enum eStat_Group_Type
    {
        CharacterAll = 1,
        CharacterTarget = 2,
        SpecificJob = 3,
        AttackType = 4,
        HealType = 6,
    }

    public enum eOnOffType
    {
        Off = 0,
        On = 1,
    }

    // Server states (defServerState) and the account ban (blockType of the sign-in).
    public enum eBlockState
    {
        Block = defServerState.Disable,
        BlockAccount = 1,
        BlockGM = defServerState.Hidden,
    }

    public enum eMartType
    {
        CHOCHIRI = 1,
        BACHIRI = 2,
    }

    public enum eHuman_Type
    {
        None = 0,
    }

    public enum EMailUpdateType
    {
        Receive = 1,
    }

    public enum RewardType
    {
        Gold = 1,     // defRewardType.GOLD
        Gem = 2,      // defRewardType.GEM
    }

    // Reward requests (CUserRewardPacket.reqType).
    public enum eRewardReqType
    {
        Member_Expend = 68,
        Player_Dismiss = 69,
    }

    public enum eItemCraftType
    {
        ITEM_COMBINE = 45,
    }

    public static class Protocol
    {
        public enum Type
        {
            Reward_For_PVPLeague = 60,
            Reward_For_PVPDefHistory = 61,
            ReqRefeshPvpInfo_Day = 64,
            CoinShop_SoldOut = 67,
        }
    }

    // How a reward's items are shown (VRewardManager.SendRequest's showUI): 0 not, 1 at once, 2 after the screen.
    public enum eRewardActType
    {
        PlayerExtend = 0,
        Dismiss = 1,
    }

    public enum eNetLoadingType
    {
        BLOCK_USER_ACTION = 2,
    }

    public static class NetManager
    {
        public static class ConnectBank
        {
            public const int MainServer = 1;
        }
    }

    // User commands (VUserManager.NetCommand, action 1302) as VRecvUser.ResUpdateUserInfo reads them; 1 is NetSaveCommand.
    public static class VGNetCommand
    {
        public static class eType
        {
            public const int GamePlayTime = 2;
            public const int ReqTodayDate = 3;
        }
    }

    public static class eLoginProcessStep
    {
        public const int LoadGameUser = defVLoginProcess.Wait_GameLogin;
    }

    // The app's builds (VNetManager's version type): 1 development (the default), 501/502 the store builds.
    // The name picks the account server's address resource "Script/AccountHost_<name>".
    public static class defVersionType
    {
        public const int Develop = 1;
        public const int Service = 501;
        public const int Review = 502;

        public static int GetType(string _name)
        {
            switch (_name)
            {
                case "Develop": return Develop;
                case "Service": return Service;
                case "Review": return Review;
            }
            return 0;
        }

        public static string GetStrName(int _type)
        {
            switch (_type)
            {
                case Develop: return "Develop";
                case Service: return "Service";
                case Review: return "Review";
            }
            return string.Empty;
        }
    }

    public static class GM
    {
        public enum GMLv
        {
            None = 0,
        }
    }

    public enum eChatType
    {
        Chat = 0,
        All = 1,
        System1 = 2,
        System2 = 3,
        System3 = 4,
    }

    // VPlayerManager's unit lists by page: 11 the units a mart offers.
    public enum eInvenPageType
    {
        BOX = 11,
    }

    // Kinds of a mart's reward (VRewardItem.m_Type, the reward type numbers).
    public enum eRewardItemType
    {
        COSTUME = 9,      // defRewardType.SKIN
        EQUIP = 30,       // defRewardType.EQUIP
    }

    // CmdType of the deck action (1305).
    public enum eNetCommand
    {
        eNC_PlayerDeck_MODIFY = 1,
    }

    // Reward requests of the cube rewards (CUserRewardPacket.reqType).
    public static class eUserRewardReqType
    {
        public const int BUY_CUBE_REWARD = 5;
        public const int RESET_CUBE_COUNT = 7;
    }
}
