// The screens that UI_Control registers and opens (eGUISetID), the layers they stand on (eGUILayer: a screen
// opened on a layer closes the open ones on the same or a higher layer) and the way a screen shows (eTwinUI_Type).

public enum eGUISetID
{
	None = 0,
	Account, UserTerms, ServerList, LanguageSetup, Option, Quit, Cheat, Guide, Pause,
	CreatNick, Speech, World, Map, TotalMap, Dungeon, Quest, EventBoard, Book, Chatting, MailBox, Popup_Coupon,
	PartyBag, PartySetting, PartySkill, PartySkillUpgrade, MemberInfo, CharacterSelect, Element, JobChange,
	Friendship, Assess, Popup_inputComment, Popup_CharacterRate, BreedResult, DismissResult, SkinSetup,
	Shop, Popup_BillingDetail, CraftItem, HoochiriGift,
	Market_Item, Market_Inn, Market_Forge, Market_Character, Market_Wanderer, Market_Teleport,
	Popup_SkillUpgrade, Popup_SkillLearn, Popup_SoulUpgrade, Popup_SoulAwaken, Popup_GetCharacter,
	Popup_GetItemEf, Popup_GetSkillEf, Popup_JobChangeEf, Popup_Coffin, Popup_newbieGuide,
	Popup_ExplorerStart, Popup_ExplorerResult, Popup_FloorReward,
	Torch, SoulSearch, CubeReward, DarkBox, Darkness, DarknessReward,
	PvP, PvPStatics, PvPHistory, PvPDefend, PvPReward, Popup_PvPResult, Opponent,
}

public enum eGUILayer
{
	None = 0,
	Fix1,
	Main1,
	Main2,
	Sub1,
	Sub2,
}

public enum eTwinUI_Type
{
	Scale = 0,
	Rotation,
	Active,
}
