using HFramework.Net;
using Stubs.Server;
using VGameData;
using VNetwork;
using Xunit;

// The stand-in server's 1400 (VRewardManager.SendRequest): a list of costs and gains applied whole to the user's state,
// or refused whole when a cost can't be paid; the client applies the answer's list (VRecvUser.RecvRequestReward).
public class RewardServerTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    static NetPackage Send(int gold)
    {
        CUserRewardPacket packet = new CUserRewardPacket();
        packet.AddReward(defRewardType.GOLD, string.Empty, gold, 0, string.Empty);
        packet.AddReward(defRewardType.ITEM, "HP_POTION_1", 1, 0, string.Empty);
        NetPackage done = null;
        VRewardManager.Instance.SendRequest(packet, p => done = p, p => done = p);
        GameRun.RunUntil(() => done != null, "the answer of 1400");
        return done;
    }

    [Fact]
    public void CostIsPaidOnBothSidesOrRefusedWhole()
    {
        run.ToLobbyWithUser();
        int gold = VUserManager.Instance.GetGold();

        NetPackage refused = Send(-(gold + 1));   // more than the user has: nothing of the request is applied
        Assert.Equal(GameServer.ErrorShort, refused.ErrorCode);
        Assert.Equal(gold, VUserManager.Instance.GetGold());
        Assert.Empty(VItemManager.Instance.m_itemList);

        // the client's gold is the server's total: the refused cost left it whole, this one lowers it
        Assert.Equal(0, Send(-100).ErrorCode);
        Assert.Equal(gold - 100, VUserManager.Instance.GetGold());
        VGItemInfo potion = Assert.Single(VItemManager.Instance.m_itemList);
        Assert.Equal("HP_POTION_1", potion.m_Asset._str_ID);
        Assert.Equal(1, potion.GetCount());
    }
}
