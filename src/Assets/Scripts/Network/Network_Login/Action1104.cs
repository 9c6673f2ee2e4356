/*
 * Sends a new account type, account id and device id to link the game account. The reply's new
 * account type and id, plus an auth token and its expiry tick, are decoded into the ActionResult.
 * The callback comes from VNetManager.Instance at construction, so that singleton must already
 * exist.
 */
using HFramework;
using HFramework.Net;
using VGameData;

public class Action1104 : GameAction
{
	private ActionResult actionResult = null;

    public Action1104() : base(1104, VNetManager.Instance.m_Game.ResGameAccountLink)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        /* ActionParam로부터 파라미터 구하기 */
        int nNewAccountType = actionParam.Get<int>(EnumPacket.NewAccountType.ToString(), 0);
		// Each value is read and then written in turn. When absent, the device id falls back to
		// the setting, the account type to 0 and the account id to an empty string.
		writer.writeInt32(EnumPacket.NewAccountType.ToString(), nNewAccountType);

		string strNewAccountID = actionParam.Get<string>(EnumPacket.NewAccountID.ToString(), string.Empty);
		writer.writeString(EnumPacket.NewAccountID.ToString(), strNewAccountID);

		string strDeviceID = actionParam.Get<string>(EnumPacket.DeviceID.ToString(), VGameSetting.Instance.GetDeviceID());
		writer.writeString(EnumPacket.DeviceID.ToString(), strDeviceID);

		return;
    }

    protected override void DecodePackage(NetReader reader)
    {
         /* 결과 데이터 */
        actionResult = new ActionResult();

        actionResult["NewAccountType"] = reader.getInt();
		actionResult["NewAccountID"] = reader.readString();
		actionResult["AuthToken"] = reader.readString();
		actionResult["AuthExpireTick"] = reader.getLong();
	}

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
