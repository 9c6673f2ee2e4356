using System;
using System.IO;
using GameAsset;
using VGameData;
using Xunit;

// The data side: an item on its table's row.
public class DataTests
{
    // HP_POTION_1's row of the shipped T_Item_Info, loaded into the table as the server's data push loads it.
    [Fact]
    public void AnItemStacksUpToItsTableRowsMaxStack()
    {
        ((IAssetHelper)AssetManager.Instance["T_Item_Info"]).SetJsonList(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Tables", "T_Item_Info.json")));
        // The potion is found by its string ID; the checks use the row's own numbers, not fixed
        // ones.
        T_Item_Info potion = AssetManager.Instance.item_Info.Find(i => i._str_ID == "HP_POTION_1");

        var item = new VGItemInfo(TableItemInfo.InvenType_Bag, 1L, potion.ID, potion._max_stack + 5);

        Assert.True(item.IsValid());
        Assert.Equal(potion._max_stack, item.GetCount());       // clipped to the row's max stack
        // At the max stack, adding even one is refused and the count stays.
        Assert.False(item.AddCount(1));
        Assert.True(item.AddCount(-3));
        Assert.Equal(potion._max_stack - 3, item.GetCount());
        // From max - 3, adding 2 - max would leave -1, so it is refused.
        Assert.False(item.IsAddCount(2 - potion._max_stack));
        Assert.False(new VGItemInfo(TableItemInfo.InvenType_Bag, 2L, 203999, 1).IsValid());   // an id no row has
    }
}
