// Reward requests of the PvP screen (CUserRewardPacket.reqType; the number is mine: 71 is the soul awakening).
public enum eRewardUpdate
{
	PVP_TICKET_BUY = 79,
}
