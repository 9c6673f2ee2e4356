/*
 * Grants a target a VampComp buff of factor strength for a factor-derived number of turns, or
 * refreshes the duration if the buff is already present. Setup must come before SkillActive
 * because it supplies m_info, vampVal and lifeTime.
 */
using Assets.script;
using VGameData;


public class ATK_VAMPIRE_ACTIVE : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int vampVal;

	public ATK_VAMPIRE_ACTIVE()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);

		int arg1, arg2;
		// The first output is the duration and the second is the VampComp value.
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg2, out arg1);
		lifeTime = (ushort)arg2;
		vampVal = arg1;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, vampVal, lifeTime);
			VampComp buffVamp = new VampComp(vampVal, targetChar);
			buff.SetComp(targetChar, buffVamp, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}

}
