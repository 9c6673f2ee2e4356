/*
 * Requests a set of key/value configuration strings and decodes the reply into an ActionResult
 * whose "ListParam" entry holds one ActionResult per pair. GetResponseData hands that result back
 * once DecodePackage has run.
 */
using HFramework.Net;
using VGameData;

public class Action1201 : GameAction
{
    private ActionResult actionResult = null;

    public Action1201() : base(1201, VRecvUser.ResLoadConfigInfo)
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

        // A negative count makes the array allocation below throw, while zero stores an empty
        // array under "ListParam".
        int nCount = reader.getInt();

        ActionResult[] listParams = new ActionResult[nCount];
        for (int i = 0; i < nCount; i++)
        {
            ActionResult param = new ActionResult();

            reader.recordBegin();
            {
                param["Key"] = reader.readString();
                param["Value"] = reader.readString();
            }
            reader.recordEnd();

            listParams[i] = param;
        }
        actionResult["ListParam"] = listParams;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
