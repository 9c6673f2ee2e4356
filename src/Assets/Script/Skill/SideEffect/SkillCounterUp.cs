/*
 * Gives a target a CounterComp buff whose size is the second factor output, for the number of
 * turns the first output gives. A target that already has the buff only gets its duration reset.
 */
using UnityEngine;
using HFramework;
using Assets.script.Turn;
using Assets.script;
using VGameData;


public class SkillCounterUp : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	int val;
	ushort lifeTime = 1;

	public SkillCounterUp()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		m_info = info;
		forAlly = true;
		int arg2;
		// The factor is read before base.Setup runs, using the m_info set just above.
		SkillComponentFactory.Instance.SetFactorValue(m_info, _caster, out arg2, out val);
		lifeTime = (ushort)arg2;
		base.Setup(info, _caster);
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			CounterComp _count = new CounterComp(val);
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, lifeTime);
			buff.SetComp(targetChar, _count, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}
}
