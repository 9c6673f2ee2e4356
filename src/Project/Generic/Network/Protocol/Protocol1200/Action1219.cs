/*
 * Fetches saved key/value data for a player with message 1219, sending the player ID and a string
 * key. The reply echoes both, then gives a count and that many VPacketUserSaveValue records of
 * key, value and save type, stored under "ListUserSaveValue".
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1219 : GameAction
{
    private ActionResult actionResult;

    public Action1219() : base(1219, VGameData.VRecvUser.ResLoadUserSaveInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt64("ReqPlayerID", actionParam.Get<long>("ReqPlayerID", 0));
        // Without parameters, the player ID goes out as 0 and the key as an empty string.
        writer.writeString("ReqStrKey", actionParam.Get<string>("ReqStrKey", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqPlayerID"] = reader.getLong();
        actionResult["ReqStrKey"] = reader.readString();

        // A count of 0 yields an empty list.
        int listCount = reader.getInt();

        List<VGameData.VPacketUserSaveValue> list = new List<VGameData.VPacketUserSaveValue>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketUserSaveValue info = new VGameData.VPacketUserSaveValue();

            reader.recordBegin();

            info["StrKey"] = reader.readString();
            info["StrValue"] = reader.readString();
            info["SaveType"] = reader.getInt();

            reader.recordEnd();

            list.Add(info);
        }

        actionResult["ListUserSaveValue"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
