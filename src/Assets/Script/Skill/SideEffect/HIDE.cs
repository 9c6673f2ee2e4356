/*
 * Applies this skill's abnormal status to defaultTarget for a factor-derived number of turns and
 * ignores the target passed to SkillActive.
 */
using UnityEngine;
using Assets.script.Turn;
using Assets.script;

//도적 
public class HIDE : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;

	public HIDE()
	{
	}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);
		int arg1;
		int arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg1, out arg2);

		// Only the first factor output, the duration, is used, and arg2 is discarded.
		lifeTime = (ushort)arg1;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		ActiveAbnormal(defaultTarget, m_info, player.ShowHitActiveEffect, caster._activeSkillIndex, lifeTime);
		return 0;
	}
}
