/*
 * Grants a target one buff that raises attack and accuracy by the same factor value for a
 * factor-derived number of turns. If the target already has this skill's buff, only its duration
 * is reset to lifeTime. Setup must run first, as SkillActive reads m_info, the values and
 * lifeTime.
 */
using UnityEngine;
using Assets.script;
using VGameData;


public class ATK_AND_ACC_UP_ACTIVE : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int atkVal;
	int accVal;

	public ATK_AND_ACC_UP_ACTIVE()
	{}
	
	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);

		int arg2, arg1 = 0;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg2, out arg1);
		lifeTime = (ushort)arg2;

		// Both stats share the second factor output, so a factor of 10 gives atkVal = accVal = 10.
		atkVal = accVal = arg1;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, _caster._activeSkillIndex, _caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, atkVal, lifeTime);
			ATKComp buffAtk = new ATKComp(atkVal, false, true, true);
			AccComp buffAcc = new AccComp(accVal, false, true);
			buff.SetComp(targetChar, buffAtk, true);
			buff.SetComp(targetChar, buffAcc, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}

		return 0;
	}

}
