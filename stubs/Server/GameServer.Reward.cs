// Stand-in for the game's servers: the reward request (1400, VRewardManager.SendRequest). Provisional until the generic
// answer (the cost and reward list applied to the user's state) is here: the camp's own rules (GameServer.Camp.cs),
// the other ReqTypes refused.
namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        [Action(1400)]
        byte[] Reward(Request r) => CampReward(r) ?? Refuse(r, "UnknownReqType");
    }
}
