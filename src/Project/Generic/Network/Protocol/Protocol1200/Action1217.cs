/*
 * Requests a player's market data with message 1217. It decodes the echoed player ID plus one
 * VPacketFMartInfo filled by key, stored under "VPacketFMartInfo".
 */
using HFramework.Net;

public class Action1217 : GameAction
{
    private ActionResult actionResult;

    public Action1217() : base(1217, VGameData.VRecvUser.ResLoadFMartInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // A missing ReqPlayerID is sent as 0.
        writer.writeInt64("ReqPlayerID", actionParam.Get<long>("ReqPlayerID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqPlayerID"] = reader.getLong();

        VGameData.VPacketFMartInfo fMartInfo = new VGameData.VPacketFMartInfo();

        // Three ints come first, then three strings. The reads follow that order, so slot IDs and
        // their info strings are not interleaved on the wire.
        fMartInfo["MartID"] = reader.getInt();
        fMartInfo["MartSlotID1"] = reader.getInt();
        fMartInfo["MartSlotID2"] = reader.getInt();
        fMartInfo["MartInfoJson"] = reader.readString();
        fMartInfo["MartSlotInfo1"] = reader.readString();
        fMartInfo["MartSlotInfo2"] = reader.readString();

        actionResult["VPacketFMartInfo"] = fMartInfo;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
