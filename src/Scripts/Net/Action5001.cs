/*
 * Sends action 5001 with an integer Type and a string Msg, and decodes the reply into one integer
 * under Result.
 */
using UnityEngine;
using Newtonsoft.Json;

using HFramework;
using HFramework.Net;

using VGameData;

public class Action5001 : GameAction
{
    public Action5001() : base(5001, VGameData.VRecvUser.ResChat) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }

        // Absent keys fall back to Type 0 and an empty Msg, so both fields are always written.
        int value_Type = actionParam.Get<int>("Type", (int)0);
        writer.writeInt32("Type", value_Type);
        string value_Msg = actionParam.Get<string>("Msg", string.Empty);
        writer.writeString("Msg", value_Msg);
    }

    private ActionResult actionResult = null;

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["Result"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        // Null until DecodePackage has run; each decode replaces it.
        return actionResult;
    }
}
