/*
 * Action 5002 writes no fields and decodes a reply of NickName, Type and Msg.
 */
using UnityEngine;
using Newtonsoft.Json;

using HFramework;
using HFramework.Net;

using VGameData;

public class Action5002 : GameAction
{
    public Action5002() : base(5002, VGameData.VRecvUser.ResChatResponse) {}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        // The defaulted parameter set is never read, so the request body stays empty.
        if (actionParam == null)
        {
            actionParam = new ActionParam();
        }
    }

    private ActionResult actionResult = null;

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        // Read order must match the reply layout: string, int, string.
        actionResult["NickName"] = reader.readString();
        actionResult["Type"] = reader.getInt();
        actionResult["Msg"] = reader.readString();

    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
