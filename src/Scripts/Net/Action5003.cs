/*
 * Sends a single byte RoomNumber as action 5003 and decodes the reply's single byte under the same
 * key.
 */
using UnityEngine;
using Newtonsoft.Json;

using HFramework;
using HFramework.Net;

using VGameData;

public class Action5003 : GameAction
{
    public Action5003() : base(5003, VGameData.VRecvUser.ResChatRoomJoin) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Defaults to room 1, not 0, when the caller gives no RoomNumber.
        byte value_RoomNumber = actionParam.Get<byte>("RoomNumber", (byte)1);
        writer.writeByte("RoomNumber", value_RoomNumber);
    }

    private ActionResult actionResult = null;

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        // Each decode makes a new result, replacing any earlier reply.
        actionResult["RoomNumber"] = reader.getByte();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
