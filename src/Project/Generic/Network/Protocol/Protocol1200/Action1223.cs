/*
 * Pages through PvP match history with message 1223, using the same start index and count scheme
 * as the ranking request, with defaults of 0 and 10. The reply echoes both, then gives a counted
 * list of VPacketPvpHistory records, stored under "PvpHistoryList". Only the unit list is
 * converted through the VPvPManager singleton; the skin list stays a raw string.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1223 : GameAction
{
    private ActionResult actionResult;

    public Action1223() : base(1223, VGameData.VRecvUser.ResPvpHistoryList) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqStartIndex", actionParam.Get<int>("ReqStartIndex", 0));
        writer.writeInt32("ReqCount", actionParam.Get<int>("ReqCount", 10));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqStartIndex"] = reader.getInt();
        actionResult["ReqCount"] = reader.getInt();

        // The loop runs on this received count, which may differ from the requested ReqCount, and
        // a count of 0 gives an empty list.
        int listCount = reader.getInt();

        List<VGameData.VPacketPvpHistory> list = new List<VGameData.VPacketPvpHistory>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketPvpHistory info = new VGameData.VPacketPvpHistory();
            
            reader.recordBegin();

            // Two 64-bit IDs and a 64-bit match date sit among the ints, so each read must match
            // the wire width and order.
            info.uID = reader.getLong();
            info.uTargetID = reader.getLong();
            info.Nickname = reader.readString();
            info.RewardType = reader.getInt();
            info.PvpDate = reader.getLong();
            info.PvpIndex = reader.getInt();
            info.League = reader.getInt();
            info.Level = reader.getInt();
            info.Point = reader.getInt();
            
            string unitListString = reader.readString();
            info.UnitList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertUnitPacket(unitListString);
            
            info.SkinList = reader.readString();
            
            reader.recordEnd();

            list.Add(info);
        }

        actionResult["PvpHistoryList"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
