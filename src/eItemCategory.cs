// Where the friendship and floor reward screens take an item from: a normal item of the bag (the bag's inventory
// number, IF.INVEN_CATEGORY_1_BAG), or a gift, shown in the first item popup of ItemPopupManager.
public enum eItemCategory
{
	/// <summary>
	/// Gift is 0, so a default or uninitialised eItemCategory means Gift.
	/// </summary>
	Gift = 0,
	Normal = 1,
}
