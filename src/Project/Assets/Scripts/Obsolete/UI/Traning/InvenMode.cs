// What the party bag screen (UI_PartyBag) shows: the party's bag, or the out box (the storage outside the party).
public enum InvenMode
{
	Bag = 0,
	OutBox,
}
