using VGameData;

// The reward types of the markets' goods and prices (VRewardManager.IsValid's reward type); the wanderer's goods name
// their item or material by its ID (the screen finds its row with FindID).
public enum eITEMFIELD
{
	/// <summary>
	/// Each value equals its defRewardType number, so casting between the two enums keeps the
	/// value.
	/// </summary>
	GOLD = defRewardType.GOLD,
	ITEM = defRewardType.ITEMID,
	ITEM_MATERIAL = defRewardType.MATERIALID,
}
