namespace VGameData
{
    // The reward types the reward packets carry by number (CRewardData.rewardType) beside the table's names.
    public static partial class defRewardType
    {
        public const int EMPTY = None;
        public const int GOLD2 = 201;
        public const int SOUL_CRISTAL = 202;
        public const int STAGE_CUBE = 203;
        public const int T_VAMP_COIN = VAMP_COIN;
        public const int T_ADVERTISING = FILM;   // a goods paid by watching an ad (a film; the stage's film objects ask the same)

        public const int ADD_CHARACTER = 210;
        public const int ADD_CHARACTER_EQUIP_1 = 211;
        public const int ADD_CHARACTER_EQUIP_2 = 212;
        public const int ADD_CHARACTER_EQUIP_3 = 213;
        public const int ADD_CHARACTER_EQUIP_4 = 214;
        public const int ADD_CHARACTER_BOX = 215;
        public const int ADD_CHARACTER_SOUL_BOX = 216;

        public const int ADD_ITEM = 220;
        public const int ADD_ITEM_INFO = 221;
        public const int ADD_ITEM_BOX = 222;
        public const int ADD_EQUIP = 230;
        public const int ADD_EQUIP_INFO = 231;
        public const int ADD_EQUIP_BOX = 232;
        public const int ADD_MATERIAL = 240;
        public const int ADD_MATERIAL_INFO = 241;
        public const int ADD_MATERIAL_BOX = 242;

        public const int BONUS_HP = 250;
        public const int BONUS_MP = 251;
        public const int BONUS_Exp = 252;
        public const int BONUS_TorchLight = 253;

        public const int CHANGE_SKIN = 260;
        public const int CHANGE_SKIN_INFO_ID = 261;

        public const int PIECE = 270;
        public const int SHARD = 271;
        public const int SCROLL = 272;
        public const int PASSIVE_SKILL = 273;
        public const int VISION_PIECE = 274;
        public const int CLASS_WING = 275;
        public const int SHADOW_PIECE = 276;
        public const int BOSS_PIECE = 277;
    }
}
