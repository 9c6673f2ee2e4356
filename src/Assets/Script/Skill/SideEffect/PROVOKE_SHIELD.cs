/*
 * Builds on SHIELD_3 so that the caster gains a shield while enemies in the area are provoked, and
 * sets forAlly back to false. The target list puts the caster first and then adds enemies in
 * skillArea with bFlagHide unset. SkillActive tells the two apart by comparing each target to
 * caster.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HFramework;
using Assets.script.Turn;
using Assets.script;
using VGameData;


//문지기 , multiple:arg1, arg2
public class PROVOKE_SHIELD : SHIELD_3
{
	int skillID;
	int provokeLifeTime = 2;

	public PROVOKE_SHIELD()
	{
		forAlly = false;
	}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		skillID = info.ID;
		base.Setup(info, _caster);
	}

	protected override void SetTargetList(List<Character> allys, List<Character> enemys)
	{
		targetList.Add(caster);
		for (int i = 0; i < enemys.Count; i++)
		{
			if (skillArea.Contains(enemys[i]._tileIndex) && !enemys[i].bFlagHide)
				targetList.Add(enemys[i]);
		}
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character curChar, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (targetChar == caster)
		{
			// val is the first factor output, set by SHIELD_3.Setup, and provoked enemies get
			// provokeLifeTime, which is fixed at 2.
			ShieldComp shield = new ShieldComp(skillID, val);
			shield.SetEvent(caster);
		}
		else
		{
			AbnormalComp.SetProvoke(ID, caster._activeSkillIndex, targetChar, caster, player.ShowHitActiveEffect, provokeLifeTime);
		}

		return 0;
	}
}
