
//팔레노 도적들 + 아론소 
public class SkillAccRedRangeBuff : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int rangeDec;
	int accVal;
	
	/// <summary>
	/// The factor is read in the constructor rather than in Setup. The first output is the
	/// duration, and the second sizes both the range decrease and the accuracy buff.
	/// </summary>
	public SkillAccRedRangeBuff(GameAsset.T_Skill_Info _info, Character cha)
	{
		forAlly = true;
		m_info = _info;
		int arg2, arg1;
		SkillComponentFactory.Instance.SetFactorValue(m_info, cha, out arg2, out arg1);
		lifeTime = (ushort)arg2;
		rangeDec = accVal = arg1;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		// The existence check reads targetChar, while the new buff or the refresh is applied to
		// caster.
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, caster.RemoveBuff, player.ShowHitActiveEffect, rangeDec, lifeTime);
			RangeDecComp debuffRange = new RangeDecComp(rangeDec);
			AccComp buffAcc = new AccComp(accVal, false, true);
			buff.SetComp(caster, debuffRange, true);
			buff.SetComp(caster, buffAcc, true);
			caster.AddNewBuff(buff);
		}
		else
		{
			caster.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}
}
