/*
 * Loads the user's PvP state with message 1218, sending ReqType (0 by default). It decodes the
 * echoed type plus one VPacketUserPvp, stored under "VPacketUserPvp".
 */
using HFramework.Net;

public class Action1218 : GameAction
{
    private ActionResult actionResult;

    public Action1218() : base(1218, VGameData.VRecvUser.ResLoadUserPvpInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();

        VGameData.VPacketUserPvp userPvp = new VGameData.VPacketUserPvp();

        // Thirteen fields are read in fixed reply order. InitDate, RefillDate and ShopRefreshDate
        // are read as 64-bit values and the others as ints or strings, so each read's width must
        // match the layout or every later field is misread.
        userPvp.Point = reader.getInt();
        userPvp.League = reader.getInt();
        userPvp.PvpIndex = reader.getInt();
        userPvp.InitDate = reader.getLong();
        userPvp.Rank = reader.getInt();
        userPvp.PrevRank = reader.getInt();
        userPvp.RewardType = reader.getInt();
        userPvp.Ticket = reader.getInt();
        userPvp.RefillDate = reader.getLong();
        userPvp.Coin = reader.getInt();
        userPvp.ShopInfo = reader.readString();
        userPvp.ShopRefreshDate = reader.getLong();
        userPvp.DefenceInfo = reader.readString();

        actionResult["VPacketUserPvp"] = userPvp;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
