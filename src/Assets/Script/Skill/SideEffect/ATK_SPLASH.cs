/*
 * Puts a SplashHitComp buff on the caster itself, sized by the factor value, whatever target is
 * passed to SkillActive. SetTargetList adds only the caster, and a repeat cast refreshes the
 * existing buff instead of adding another.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.script;
using VGameData;


//암살자
public class ATK_SPLASH : SkillCompoenent
{
	public int pct;
	int useCount = 0;
	int val;
	GameAsset.T_Skill_Info m_info;
	int lifeTime;

	public ATK_SPLASH()
	{ }

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		m_info = info;
		base.Setup(info, _caster);
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out lifeTime, out val);
	}

	protected override void SetTargetList(List<Character> allys, List<Character> enemys)
	{
		targetList.Add(caster);
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(caster))
		{
			// A new buff lasts one turn fewer than the factor gives, so a lifeTime of 3 gives 2
			// turns, while a refresh passes the full lifeTime.
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, caster.RemoveBuff, player.ShowHitActiveEffect, val, (ushort)(lifeTime - 1));
			SplashHitComp hitBuff = new SplashHitComp(player, caster, m_info.ID, val, 1, 2);

			buff.SetComp(caster, hitBuff, true);
			caster.AddNewBuff(buff);
		}
		else
		{
			caster.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}
}
