/*
 * Requests zone records with message 1211 by type and zone ID. It decodes the echoed pair plus a
 * counted list of VPacketZoneRecord entries, stored under "ListZoneRecord". The result lives in a
 * private field that DecodePackage sets and GetResponseData reads back.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1211 : GameAction
{
    private ActionResult actionResult;

    public Action1211() : base(1211, VGameData.VRecvUser.ResLoadZoneRecord) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Both values default to 0 when the caller omits them or passes no parameters at all.
        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeInt32("ZoneAID", actionParam.Get<int>("ZoneAID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        actionResult["ZoneAID"] = reader.getInt();

        int listCount = reader.getInt();

        List<VGameData.VPacketZoneRecord> list = new List<VGameData.VPacketZoneRecord>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketZoneRecord record = new VGameData.VPacketZoneRecord();

            // Records are filled through the indexer by key. The five reads must match the reply's
            // field order, and a count of 0 leaves an empty list.
            reader.recordBegin();

            record["uID"] = reader.getLong();
            record["AssetID"] = reader.getInt();
            record["CubeCount"] = reader.getInt();
            record["CubeReward"] = reader.readString();
            record["ClearCnt"] = reader.getInt();

            reader.recordEnd();

            list.Add(record);
        }

        actionResult["ListZoneRecord"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
