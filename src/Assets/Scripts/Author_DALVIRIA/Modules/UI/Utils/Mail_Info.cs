/*
 * Plain data for one mail entry. remainTime defaults to the object's creation time.
 */
using System;

public class MailInfo
{
	public string		title					= string.Empty;
    public string desc = string.Empty;
    public int rewardItemID = 0;
	public int			mailType				= 0;
	public bool			check					= false;

	public DateTime remainTime = DateTime.Now;
}
