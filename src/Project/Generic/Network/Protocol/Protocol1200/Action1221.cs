/*
 * Pages through the PvP ranking with message 1221, sending a start index and a count that default
 * to 0 and 10. The reply echoes both, then gives a counted list of VPacketPvpRankUser records. In
 * each record, the unit list string is converted through the VPvPManager singleton, while the
 * other fields are stored as read.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1221 : GameAction
{
    private ActionResult actionResult;

    public Action1221() : base(1221, VGameData.VRecvUser.ResPvpRankInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt32("ReqStartIndex", actionParam.Get<int>("ReqStartIndex", 0));
        // With no parameters, the request asks for 10 entries starting at index 0.
        writer.writeInt32("ReqCount", actionParam.Get<int>("ReqCount", 10));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqStartIndex"] = reader.getInt();
        actionResult["ReqCount"] = reader.getInt();

        int listCount = reader.getInt();

        List<VGameData.VPacketPvpRankUser> list = new List<VGameData.VPacketPvpRankUser>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketPvpRankUser info = new VGameData.VPacketPvpRankUser();
            
            reader.recordBegin();

            info.uPlayerID = reader.getLong();
            info.Point = reader.getInt();
            info.League = reader.getInt();
            info.Level = reader.getInt();
            info.Nickname = reader.readString();
            
            // The raw unit string must still be read at this position so DefenceInfo and SkinList
            // line up; only its converted form is kept on the record.
            string unitListString = reader.readString();
            // Conversion happens for each record during decoding, so the VPvPManager singleton
            // must be usable whenever a reply is decoded.
            info.UnitList = HFramework.Singleton<VGameData.VPvPManager>.Instance.GetConvertUnitPacket(unitListString);
            
            info.DefenceInfo = reader.readString();
            info.SkinList = reader.readString();

            reader.recordEnd();

            list.Add(info);
        }

        actionResult["PvpRankUserList"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
