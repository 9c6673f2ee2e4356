// Reward requests of the PvP screen (CUserRewardPacket.reqType; the number is mine: no other request uses it).
public enum eRewardUpdate
{
    PVP_TICKET_BUY = 71,
}
