/*
 * Decodes the player's user-information reply into a flat ActionResult, one entry per field, keyed
 * mostly by EnumPacket member names. The request adds no fields of its own. GetResponseData
 * returns the decoded result, which stays null until a reply has been decoded.
 */
using HFramework.Net;
using VGameData;

public class Action1202 : GameAction
{
    /// <summary>
    /// Replaced on every decode and null until the first reply arrives.
    /// </summary>
    private ActionResult actionResult = null;

    public Action1202() : base(1202, VRecvUser.ResLoadUserInfo)
    {

    }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        return;
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();

        // Fields are read positionally with no keys on the wire, so this sequence of getLong,
        // readString and getInt calls must match the reply's layout exactly. One missing or
        // swapped read shifts every later value.
        actionResult[EnumPacket.UserSerial.ToString()] = reader.getLong();
        actionResult["Nickname"] = reader.readString();   // the column names VUserManager.NetLoadData copies
        actionResult[EnumPacket.SexType.ToString()] = reader.getInt();

        actionResult[EnumPacket.Gold.ToString()] = reader.getInt();
        actionResult[EnumPacket.Gem.ToString()] = reader.getInt();

        actionResult[EnumPacket.Job_ID.ToString()] = reader.getInt();
        actionResult[EnumPacket.Skill_ID1.ToString()] = reader.getInt();
        actionResult[EnumPacket.Skill_ID2.ToString()] = reader.getInt();
        actionResult[EnumPacket.Skill_ID3.ToString()] = reader.getInt();

        actionResult[EnumPacket.PartyBagLv.ToString()] = reader.getInt();
        actionResult[EnumPacket.MemberInvenLv.ToString()] = reader.getInt();

        actionResult[EnumPacket.GameMode.ToString()] = reader.getInt();
        // Stored under a literal key rather than an EnumPacket name, so readers must use this
        // exact string.
        actionResult["ActiveDate"] = reader.getLong();

        actionResult[EnumPacket.SceneType.ToString()] = reader.getInt();
        actionResult[EnumPacket.ScenarioID.ToString()] = reader.getInt();

        actionResult[EnumPacket.ItemBagLv.ToString()] = reader.getInt();

        actionResult[EnumPacket.Crystal.ToString()] = reader.getInt();
        actionResult[EnumPacket.CryRefillDate.ToString()] = reader.getLong();

        actionResult[EnumPacket.CoffinSlot.ToString()] = reader.getInt();

        actionResult[EnumPacket.MailCount.ToString()] = reader.getInt();
        actionResult[EnumPacket.TodayDate.ToString()] = reader.getLong();

        actionResult[EnumPacket.MileagePoint.ToString()] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
