/*
 * Extends HEAL so that one skill covers both sides in its area. Targets in the caster's camp are
 * healed through the inherited regenAction, and other targets receive the skill's abnormal status.
 * SkillActive always returns 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.script;
using VGameData;
using Assets.script.Turn;


public class HEAL_PCT_SILENCE : HEAL
{
	public HEAL_PCT_SILENCE(bool _pct, bool _hasAbnormal = false)
		: base(_pct, _hasAbnormal)
	{
	}

	protected override void SetTargetList(List<Character> allys, List<Character> enemys)
	{
		for (int i = 0; i < allys.Count; i++)
		{
			if (skillArea.Contains(allys[i]._tileIndex))
				targetList.Add(allys[i]);
		}

		for (int i = 0; i < enemys.Count; i++)
		{
			if (skillArea.Contains(enemys[i]._tileIndex) && !enemys[i].bFlagHide)
				targetList.Add(enemys[i]);
		}
	}
	
	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		int _ret = 0;

		if (targetChar.campPosition == caster.campPosition)
		{
			targetChar.Recovery_HpAction(regenAction, false);
		}
		else
		{
			int lifeTime = 1;
			int arg;
			// The factor is computed against the target, not the caster. The first output is
			// discarded and the second becomes the abnormal's duration.
			SkillComponentFactory.Instance.SetFactorValue(m_info, targetChar, out arg, out lifeTime);
			ActiveAbnormal(targetChar, m_info, player.ShowHitActiveEffect, caster._activeSkillIndex, lifeTime);
		}

		return _ret;
	}
}
