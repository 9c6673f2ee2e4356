/*
 * Sends a new nickname, sex type and request type to create the game user. The reply's user
 * serial, nickname and sex type are decoded into an ActionResult under literal keys.
 */
using HFramework;
using HFramework.Net;
using VGameData;

/// <summary>
/// 계정생성(닉네임생성)  req
/// </summary>
public class Action1101 : GameAction
{
    private ActionResult actionResult = null;

    public Action1101() : base(1101, VRecvUser.ResCreateGameUser)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        /* 파라미터 기입 */
        writer.writeString("NickName", actionParam.Get<string>("NickName"));
        // Unlike ReqType, NickName and SexType are looked up with no default value.
        writer.writeInt32("SexType", actionParam.Get<int>("SexType"));
        writer.writeInt32("ReqType", actionParam.Get<int>("ReqType", 0));

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        /* 결과 데이터 */
        actionResult = new ActionResult();

        // The read order is serial, then nickname, then sex type.
        actionResult["UserSerial"] = reader.getLong();
        actionResult["NickName"] = reader.readString();
        actionResult["SexType"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
