using GameAsset;
using Xunit;

// The data side: the table registry (AssetManager) and the managers that rest on it.
public class DataTests
{
    [Fact]
    public void AssetManagerLoadsATableByItsNameAndFindsTheRow()
    {
        var assets = new AssetManager();
        var helper = assets["T_Item_Info"] as IAssetHelper;
        Assert.NotNull(helper);

        int loaded = helper.SetJsonList("[{\"ID\":203001,\"_str_ID\":\"POTION\",\"_max_stack\":99},{\"ID\":0,\"_str_ID\":\"BAD\"}]");

        Assert.Equal(1, loaded);  // a row without an ID is refused
        Assert.Equal("POTION", assets.item_Info.FindID(203001)._str_ID);
        Assert.Equal(99, assets.item_Info.Find(m => m._str_ID == "POTION")._max_stack);
        Assert.Null(assets.item_Material_Info.FindID(203001));
        Assert.Null(assets["T_No_Such_Table"]);
    }

    [Fact]
    public void AssetTypeIsTheIdRangeThatHoldsTheAssetId()
    {
        var assets = new AssetManager();

        Assert.Equal("FIELD_INFO", assets.GetAssetType(400123));
        Assert.Equal("PARTY_RESEARCH", assets.GetAssetType(501000));
        Assert.Equal(string.Empty, assets.GetAssetType(999999999));
    }
}
