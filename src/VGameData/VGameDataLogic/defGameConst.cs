namespace VGameData
{
    // The game's constant kinds: unit grades, human types, game modes.
    public static class defGameConst
    {
        public enum eGradeType
        {
            Normal = 1,
            Advance = 2,
            Rare = 3,
            Hero = 4,
            Legend = 5,
        }

        // VPlayerUnit.m_Data.m_humanType, in VPlayerUnit.ORDER's scale: 2 is the main character (VPlayerUnit),
        // 1 and up the bitten, below 0 the dead and the sleeping.
        public enum eHumanType
        {
            DEAD = -1,
            None = 0,
            Npc = 1,
            Main = 2,
            Party = 3,
        }

        public const int GameMode_ALL = 0;
        public const int GameMode_RaidMode = 1;
        public const int GameMode_Friendship = 5;
        public const int GameMode_TotalAssault = 6;
        public const int GameMode_SlayerAssault = 7;
    }

    // The battle decks.
    public static class defBattleConst
    {
        public const int deckType_None = 0;
        public const int deckType_Manual = 1;
        public const int deckType_TotalAssault = 2;
        public const int deckType_Slayer = 3;
    }

    // The random boxes whose grade comes from T_Item_Ticket_Info (values apart from eGradeType's).
    public enum eItemBoxType
    {
        mgt_CommonTicket = 101,
        mgt_PremiumTicket = 102,
    }

    // The inventories an item can be in.
    public static class IF
    {
        public const int INVEN_CATEGORY_1_BAG = 1;
        public const int INVEN_CATEGORY_2_STORAGE = 2;
        public const int INVEN_CATEGORY_3_MAIL = 3;
        public const int INVEN_CATEGORY_4_GROUND = 4;
        public const int INVEN_CATEGORY_5_MART = 201;     // the mart's equipment on show: VMart_Chochiri's EQUIP_BOX_INVEN_TYPE, VEquipManager's "201"
        public const int INVEN_CATEGORY_6_PLAYER = 100;   // worn: the number VGEquipInfo.IsEquipItem and UI_MemberInfo compare
    }
}
