// Stand-in for the game's servers: the GM screen's rewards (UI_Cheat: 1400 ReqType 9999). The stand-in is the
// development server the host's development build talks to, and a development build offers the GM screen to every user
// (VNetManager.IsGMVersion), so the requests are answered for every user. A request names its reward by the tables'
// name of its type (ParamStr), its asset (ResultStr1) and its count (ResultStr2), or carries its list; a kind of reward
// this server does not keep is refused as an unknown one.
namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int ReqGmReward = 9999;   // UI_Cheat's request

        [RewardRule(ReqGmReward)]
        void GmReward(Request r, User u, RewardPacket p)
        {
            if (string.IsNullOrEmpty(p.paramStr)) return;   // the request's own list
            int type = RewardTypeOf(p.paramStr);
            if (type == 0 || !int.TryParse(p.resultStr2, out int count)) throw Missing("RewardType");
            p.Add(type, p.resultStr1, count);
        }
    }
}
