/*
 * Requests a player's field state as message 1209 and decodes the reply into an ActionResult
 * holding the echoed player ID and one VDataFieldInfo. SendParameter writes the request,
 * DecodePackage fills the private result, and GetResponseData hands that result back, so it
 * returns null until a reply has been decoded.
 */
using HFramework.Net;

public class Action1209 : GameAction
{
    private ActionResult actionResult;

    public Action1209() : base(1209, VGameData.VRecvUser.ResLoadFieldInfo) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        // A null parameter set is replaced by an empty one so every Get falls back to its default;
        // a missing ReqPlayerID goes out as 0.
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        writer.writeInt64("ReqPlayerID", actionParam.Get<long>("ReqPlayerID", 0));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        actionResult["ReqPlayerID"] = reader.getLong();

        // The eleven fields are read in the exact order the reply carries them, and moving or
        // dropping one read shifts every later value.
        VGameData.VDataFieldInfo fieldInfo = new VGameData.VDataFieldInfo();
        fieldInfo["ZoneIdx"] = reader.getInt();
        fieldInfo["FieldIdx"] = reader.getInt();
        fieldInfo["FieldList"] = reader.readString();
        fieldInfo["SoulCount"] = reader.getInt();
        fieldInfo["TombCount"] = reader.getInt();
        fieldInfo["ObjectInfo"] = reader.readString();
        fieldInfo["MonsterInfo"] = reader.readString();
        fieldInfo["StageList"] = reader.readString();
        fieldInfo["BossList"] = reader.readString();
        fieldInfo["TorchLight"] = reader.getInt();
        fieldInfo["StateType"] = reader.getInt();

        actionResult["VDataFieldInfo"] = fieldInfo;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
