using System.Collections.Generic;
using GameAsset;
using HFramework;
using VGameData;
using Xunit;

// The data side: the table registry (AssetManager) and the managers that rest on it.
public class DataTests
{
    [Fact]
    public void AssetTypeIsTheIdRangeThatHoldsTheAssetId()
    {
        var assets = new AssetManager();

        Assert.Equal("FIELD_INFO", assets.GetAssetType(400123));
        Assert.Equal("PARTY_RESEARCH", assets.GetAssetType(501000));
        Assert.Equal(string.Empty, assets.GetAssetType(999999999));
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
