/*
 * Gives a target a buff that raises attack by the factor value and changes range through a
 * RangeChangeComp, for a factor-derived number of turns. A target that already has the buff only
 * gets its duration refreshed.
 */
using UnityEngine;
using Assets.script;
using VGameData;

// 추가데미지+사거리1: 무기상
public class ENCHANT_WEAPON : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int atkVal;
	int rangeVal;

	public ENCHANT_WEAPON()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);

		int arg1, arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg2, out arg1);
		lifeTime = (ushort)arg2;

		atkVal = arg1;
		// The range amount is fixed at 5 and does not come from the factor, unlike atkVal and
		// lifeTime.
		rangeVal = 5;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, atkVal, lifeTime);
			ATKComp buffAtk = new ATKComp(atkVal, false, true, true);
			RangeChangeComp buffRange = new RangeChangeComp(rangeVal, false);
			buff.SetComp(targetChar, buffAtk, true);
			buff.SetComp(targetChar, buffRange, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}

}
