// The kinds of what the party bag holds: an equipment, an item, a material. Equip and Item also name the two detail
// popups of ItemPopupManager (0 on the right, 1 on the left); Item and Material are the bag's and the storage's
// inventory numbers (IF.INVEN_CATEGORY_1_BAG, IF.INVEN_CATEGORY_2_STORAGE).
public enum StorageType
{
	Equip = 0,
	Item = 1,
	Material = 2,
}

// A unit's kind (VDataPlayerUnit.m_humanType): 1 a human, 2 the rare one (the main character); 0 and below a vampire
// or the dead.
public enum PCType
{
	HUMAN = 1,
	RARE = 2,
}
