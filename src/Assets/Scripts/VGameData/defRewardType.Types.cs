/*
 * Aliases for reward type numbers: each const takes another const's value, so an alias and its
 * target compare equal, and a switch can't list both as separate cases (duplicate case labels).
 * Changing a target's number changes its alias with it.
 */
namespace VGameData
{
    // VRewardManager's names of the reward types: the same numbers as the table's names (UIRefreshManager.ShowGetItem and
    // IsItemType/IsCharacterType read them as those).
    public static partial class defRewardType
    {
        public const int EMPTY = None;
        public const int GOLD2 = GOLD_BATTLE;
        public const int SOUL_CRISTAL = SEARCH_CRYSTAL;
        public const int STAGE_CUBE = CUBE;
        public const int T_VAMP_COIN = VAMP_COIN;
        public const int T_ADVERTISING = FILM;   // a goods paid by watching an ad (a film; the stage's film objects ask the same)

        /// <summary>
        /// The equip aliases sit one step off their targets: ADD_CHARACTER_EQUIP_1 is CHARACTER_2,
        /// and ADD_CHARACTER_EQUIP_4 is CHARACTER_5.
        /// </summary>
        public const int ADD_CHARACTER = CHARACTER_1;
        public const int ADD_CHARACTER_EQUIP_1 = CHARACTER_2;
        public const int ADD_CHARACTER_EQUIP_2 = CHARACTER_3;
        public const int ADD_CHARACTER_EQUIP_3 = CHARACTER_4;
        public const int ADD_CHARACTER_EQUIP_4 = CHARACTER_5;
        public const int ADD_CHARACTER_BOX = CHARACTER_BOX;
        public const int ADD_CHARACTER_SOUL_BOX = PREMIUM_CHARACTER_BOX;

        public const int ADD_ITEM = ITEM;
        public const int ADD_ITEM_INFO = ITEMID;
        public const int ADD_ITEM_BOX = ITEM_BOX;
        public const int ADD_EQUIP = EQUIP;
        public const int ADD_EQUIP_INFO = EQUIPID;
        public const int ADD_EQUIP_BOX = EQUIP_BOX;
        public const int ADD_MATERIAL = MATERIAL;
        public const int ADD_MATERIAL_INFO = MATERIALID;
        public const int ADD_MATERIAL_BOX = MATERIAL_BOX;

        public const int BONUS_HP = HP_RECOVERY;
        public const int BONUS_MP = MP_RECOVERY;
        public const int BONUS_Exp = REWARD_PARTY_EXP;
        public const int BONUS_TorchLight = TORCH_INCREASE;

        public const int CHANGE_SKIN = SKIN;
        public const int CHANGE_SKIN_INFO_ID = SKIN_ID;

        /// <summary>
        /// Unlike the aliases above, these carry their own numbers, 270 to 277 in a row; two types
        /// sharing one number couldn't be told apart in a comparison or a switch.
        /// </summary>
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
