/*
 * Sends a request type and three string parameters and decodes the same four values back into the
 * ActionResult under literal keys. The callback comes from VNetManager.Instance at construction.
 */
using HFramework;
using HFramework.Net;
using VGameData;

public class Action1105 : GameAction
{
	private ActionResult actionResult = null;

    public Action1105() : base(1105, VNetManager.Instance.m_Game.ResGame_Ping)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // ReqType defaults to 0 and each string parameter to an empty string when absent.
        writer.writeInt32(EnumPacket.ReqType.ToString(), actionParam.Get<int>("ReqType", 0));
        writer.writeString(EnumPacket.StrParam1.ToString(), actionParam.Get<string>("StrParam1", string.Empty)); ;
        writer.writeString(EnumPacket.StrParam2.ToString(), actionParam.Get<string>("StrParam2", string.Empty));
        writer.writeString(EnumPacket.StrParam3.ToString(), actionParam.Get<string>("StrParam3", string.Empty)); ;

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
         /* 결과 데이터 */
        actionResult = new ActionResult();

        // The reads must follow the write order: one int, then three strings.
        actionResult["ReqType"] = reader.getInt();
		actionResult["StrParam1"] = reader.readString();
		actionResult["StrParam2"] = reader.readString();
		actionResult["StrParam3"] = reader.readString();
	}

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
