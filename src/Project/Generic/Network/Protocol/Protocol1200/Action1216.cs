/*
 * Loads a character's board with message 1216. The request names a character and how many new and
 * good entries to return. The reply echoes the four request values, then one board summary, then
 * two counted lists of VPacketUnitBoardText with the same record layout, stored as "TextNewList"
 * and "TextGoodList". GetResponseData returns the result of the latest decode.
 */
using System.Collections.Generic;
using HFramework;
using HFramework.Net;

public class Action1216 : GameAction
{
    private ActionResult actionResult;

    public Action1216() : base(1216, VGameData.VRecvUser.ResUnitBoardInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Defaults apply per key when a value is absent: ReqType 0, CharAID 0, NewCount 50 and
        // GoodCount 1. A null parameter set sends exactly these values.
        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));
        writer.writeInt32("CharAID", actionParam.Get<int>("CharAID", 0));
        writer.writeInt32("NewCount", actionParam.Get<int>("NewCount", 50));
        writer.writeInt32("GoodCount", actionParam.Get<int>("GoodCount", 1));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqType"] = reader.getInt();
        actionResult["CharAID"] = reader.getInt();
        actionResult["NewCount"] = reader.getInt();
        actionResult["GoodCount"] = reader.getInt();

        VGameData.VPacketUnitBoard_User boardInfo = new VGameData.VPacketUnitBoard_User();
        // CharAID is not read again here; it is copied from the value decoded above, so the board
        // summary starts on the wire with GoodList.
        boardInfo.CharAID = actionResult["CharAID"].ToInt();
        boardInfo.GoodList = reader.readString();
        boardInfo.Point = reader.getInt();
        // Grade is the only float in this reply.
        boardInfo.Grade = reader.getFloat();
        boardInfo.Message = reader.readString();
        
        actionResult["BoardInfo"] = boardInfo;

        // The loop uses this received count, not the echoed NewCount.
        int textListNewCount = reader.getInt();

        List<VGameData.VPacketUnitBoardText> listText_New = new List<VGameData.VPacketUnitBoardText>();

        for (int i = 0; i < textListNewCount; ++i)
        {
            VGameData.VPacketUnitBoardText info = new VGameData.VPacketUnitBoardText();

            reader.recordBegin();
            info.uID = reader.getLong();
            info.UserSerial = reader.getLong();
            info.Nickname = reader.readString();
            info.Message = reader.readString();
            info.GoodCount = reader.getInt();
            info.LangCode = reader.readString();
            info.UpdateTick = reader.getLong();

            reader.recordEnd();

            listText_New.Add(info);
        }

        actionResult["TextNewList"] = listText_New;

        // This second count follows the last new-list record directly. Both loops read the same
        // seven-field layout, so a change to the record layout must be made in both.
        int textListGoodCount = reader.getInt();

        List<VGameData.VPacketUnitBoardText> listText_Good = new List<VGameData.VPacketUnitBoardText>();

        for (int i = 0; i < textListGoodCount; ++i)
        {
            VGameData.VPacketUnitBoardText info = new VGameData.VPacketUnitBoardText();

            reader.recordBegin();
            info.uID = reader.getLong();
            info.UserSerial = reader.getLong();
            info.Nickname = reader.readString();
            info.Message = reader.readString();
            info.GoodCount = reader.getInt();
            info.LangCode = reader.readString();
            info.UpdateTick = reader.getLong();

            reader.recordEnd();

            listText_Good.Add(info);
        }

        actionResult["TextGoodList"] = listText_Good;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
