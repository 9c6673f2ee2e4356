/*
 * Resolves a hit of an area skill that treats each target by side. Targets in the caster's camp
 * recover HP and MP at a rate taken from the caster's attack value, and enemies take damage from
 * the caster's attack data against their defence data. SkillActive returns the damage dealt to an
 * enemy and 0 for an ally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.script;
using VGameData;

//여사제
public class DAMAGE_MAGIC_ALL_RECOVERY_PCT : SkillCompoenent
{
	public bool pct;

	public DAMAGE_MAGIC_ALL_RECOVERY_PCT()
	{ }


	protected override void SetTargetList(List<Character> allys, List<Character> enemys)
	{
		for (int i = 0; i < allys.Count; i++)
		{
			if (skillArea.Contains(allys[i]._tileIndex))
				targetList.Add(allys[i]);
		}

		// Enemies must be inside skillArea and have bFlagHide unset, while allies only need to be
		// inside the area.
		for (int i = 0; i < enemys.Count; i++)
		{
			if (skillArea.Contains(enemys[i]._tileIndex) && !enemys[i].bFlagHide)
				targetList.Add(enemys[i]);
		}
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character curChar, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		int _ret = 0;
		int skillType = caster.GetUnitData().GetSkillDamageType(caster._activeSkillIndex);
		int distance = IntVector2.DistanceCross(caster._tileIndex, targetChar._tileIndex);

		AccData atkAcc = caster.GetAccData(2, 0);
		EvaData atkEva = targetChar.GetEvaData(2);
		if (targetChar.IsEnemyCamp == caster.IsEnemyCamp)
		{
			float healVal = caster.GetAttackValue(2, caster._activeSkillIndex, 2);
			targetChar.Recovery_HpRate(healVal, false);
			targetChar.Recovery_MpRate(healVal, false);
		}
		else if (targetChar._trans != null)
		{
			VDamageData tempSkillInfo = targetChar._Damage.Create(caster.GetAttackData(skillType, distance, caster._activeSkillIndex, 1), targetChar.GetDefenceData(skillType , distance));
			// The damage is split over the hit count, so 100 over 3 hits gives 33 per hit. Max(1,
			// …) avoids dividing by zero when _totCount is 0.
			_ret = tempSkillInfo.resultDamage / Mathf.Max(1, _totCount);
			if (isDebug)
				_ret = 1;
			player.OnDamage(skillType, _ret, false, caster, targetChar, false, _totCount > 1 && _totCount > _curCount, 0);
			if (VUserManager.Instance.GameMode == GameMode_Type.PVP_TEAM)
				VPvPManager.Instance.AddDamageMeter(tempSkillInfo);
		}
		return _ret;
	}
}
