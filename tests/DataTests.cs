using System.Collections.Generic;
using GameAsset;
using HFramework;
using VGameData;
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

    [Fact]
    public void ConfigAnswersTheServersValueOrTheCallersDefault()
    {
        var config = new VGConfig();
        config.Set("Max_GAME_CHA", "6");

        Assert.Equal(6, config.GetInt("Max_GAME_CHA", 4));
        Assert.Equal(6, config.Get("Max_GAME_CHA", 4).ToInt());
        Assert.Equal(500, config.GetInt("UNEQUIP_COST_GOLD", 500));
        Assert.Equal(0.5f, config.Get("ATK_DEF_max", 0.5f).ToFloat());
        Assert.Null(config.Get("PVP_TICKET_MAX"));
    }

    [Fact]
    public void RandomBoxNeverPicksAZeroWeightAndClipCutsToTheUnit()
    {
        var pdf = new List<int> { 0, 30, 0, 70 };
        for (int i = 0; i < 200; i++)
        {
            int index = VDataUtil.GetRandBoxIndex(pdf);
            Assert.True(index == 1 || index == 3);
        }
        Assert.Equal(-1, VDataUtil.GetRandBoxIndex(new List<int> { 0, 0 }));
        Assert.Equal(-1, VDataUtil.GetRandBoxIndex(new List<int>()));

        Assert.Equal(1200, VDataUtil.RtnClipNumber(1299, 100));
        Assert.Equal(1300, VDataUtil.RtnClipNumber(1300, 100));
    }

    [Fact]
    public void RewardPacketCarriesItsRewardsThroughJson()
    {
        var packet = new VNetwork.CUserRewardPacket();
        packet.reqType = VNetwork.CUserRewardPacket.REQTYPE_USE_ITEM;
        packet.AddReward(1, "0", 500, 0L, "1500");

        var back = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(packet.ToJson());

        Assert.Equal(VNetwork.CUserRewardPacket.REQTYPE_USE_ITEM, back.reqType);
        Assert.Single(back.rewardList);
        Assert.Equal(500, back.rewardList[0].value);
        Assert.Equal("1500", back.rewardList[0].resultStr);
    }

    [Fact]
    public void FieldTypeComesFromTheFieldIdRange()
    {
        Assert.Equal((int)enFieldType.FD_NORMAL, defFieldIDType.GetType(400123));
        Assert.Equal((int)enFieldType.FD_MART, defFieldIDType.GetType(411005));
        Assert.Equal((int)enFieldType.FD_EXTRA, defFieldIDType.GetType(430001));
        Assert.Equal((int)enFieldType.FD_NULL, defFieldIDType.GetType(999));
        Assert.True(defFieldIDType.IsNormalFieldType(400000));
        Assert.False(defFieldIDType.IsNormalFieldType(411000));
    }

    [Fact]
    public void MailExpiresKeepTimeSecondsAfterItArrivedUnlessItIsKeptForever()
    {
        long now = NetTimeUtil.NowTimeStamp;
        var old = new VPacketMailInfo { ReceiveTick = now - 120, KeepTime = 60, MailType = defMailType.EventReward };
        var fresh = new VPacketMailInfo { ReceiveTick = now, KeepTime = 3600, MailType = defMailType.ShopGameItem };
        var forever = new VPacketMailInfo { ReceiveTick = now - 999999, KeepTime = 0 };

        Assert.True(old.IsTimeout());
        Assert.Equal(0, old.GetRemainTime());
        Assert.False(fresh.IsTimeout());
        Assert.InRange(fresh.GetRemainTime(), 3590, 3600);
        Assert.True(forever.IsEternal());
        Assert.False(forever.IsTimeout());
        Assert.True(fresh.IsShopMail());
        Assert.False(old.IsShopMail());
    }

    [Fact]
    public void AnItemStacksUpToItsTableRowsMaxStack()
    {
        AssetManager.Instance.item_Info.Add(203901, 0, 0, new T_Item_Info { ID = 203901, _str_ID = "TORCH", _max_stack = 10 });

        var item = new VGItemInfo(TableItemInfo.InvenType_Bag, 1L, 203901, 15);

        Assert.True(item.IsValid());
        Assert.Equal(10, item.GetCount());       // clipped to the row's max stack
        Assert.False(item.AddCount(1));
        Assert.True(item.AddCount(-3));
        Assert.Equal(7, item.GetCount());
        Assert.False(item.IsAddCount(-8));
        Assert.False(new VGItemInfo(TableItemInfo.InvenType_Bag, 2L, 203999, 1).IsValid());
    }
}
