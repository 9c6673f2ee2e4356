/*
 * Tests one table helper through the rows T_Character_Unsealing_Helper holds when constructed:
 * five rows, among them 110001 and 110002. Adding with ID 0 or an existing ID is refused and
 * leaves the count unchanged. SetJsonData replaces the row with the same ID, so both the ID lookup
 * and the index lookup see the new value.
 */
using GameAsset;
using Xunit;

public class TableTests
{
    [Fact]
    public void AddRefusesZeroIdAndRepeatedId()
    {
        var helper = new T_Character_Unsealing_Helper();

        Assert.False(helper.RegistData(0, 6, "ZERO", 6, 0, "MATERIAL", "X", 1));
        Assert.False(helper.RegistData(110001, 6, "AGAIN", 6, 0, "MATERIAL", "X", 1));
        Assert.Equal(5, helper.GetCount());
        // The refused duplicate leaves the first row's _strID in place.
        Assert.Equal("1_STAR_UNSEALING", helper.FindID(110001)._strID);
    }

    [Fact]
    public void SetJsonDataRefreshesTheRowOfItsId()
    {
        var helper = new T_Character_Unsealing_Helper();
        IAssetHelper table = helper;

        string json = table.GetJsonData(110002);
        Assert.Contains("\"_need_gold\":2500", json);
        Assert.True(table.SetJsonData(json.Replace("\"_need_gold\":2500", "\"_need_gold\":2600")));
        Assert.Equal(2600, helper.FindID(110002)._need_gold);
        Assert.Equal(2600, helper.FindIndex(2)._need_gold);
        Assert.Equal(5, helper.GetCount());
        // A JSON row with ID 0 is refused here, the same rule RegistData keeps.
        Assert.False(table.SetJsonData(json.Replace("\"ID\":110002", "\"ID\":0")));
    }
}
