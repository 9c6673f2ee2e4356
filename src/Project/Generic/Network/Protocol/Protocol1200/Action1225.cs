/*
 * Sends a command with two string params, then reads back the echoed CmdType and strings and a
 * list of VPacketUpdateAsset records, each a table name, a type and a JSON text, stored under
 * ListUpdateAsset.
 */
using System.Collections.Generic;
using HFramework.Net;

public class Action1225 : GameAction
{
    private ActionResult actionResult;

    public Action1225() : base(1225, VGameData.VRecvUser.Load_AssetData) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Parameters go into the request text in the order written, after MsgId, Sid, Uid and
        // ActionId, and any sign covers them, so this order is part of the format.
        writer.writeInt32("CmdType", actionParam.Get<int>("CmdType", 0));
        writer.writeString("StrParam1", actionParam.Get<string>("StrParam1", string.Empty));
        writer.writeString("StrParam2", actionParam.Get<string>("StrParam2", string.Empty));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["CmdType"] = reader.getInt();
        actionResult["StrParam1"] = reader.readString();
        actionResult["StrParam2"] = reader.readString();

        int listCount = reader.getInt();

        List<VGameData.VPacketUpdateAsset> list = new List<VGameData.VPacketUpdateAsset>();

        for (int i = 0; i < listCount; ++i)
        {
            VGameData.VPacketUpdateAsset asset = new VGameData.VPacketUpdateAsset();

            // recordEnd jumps to the record's end, so extra fields the server adds to an asset are
            // skipped.
            reader.recordBegin();

            asset.tbName = reader.readString();
            asset.type = reader.getInt();
            asset.strJson = reader.readString();

            reader.recordEnd();

            list.Add(asset);
        }

        actionResult["ListUpdateAsset"] = list;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
