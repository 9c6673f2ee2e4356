/*
 * Puts on the caster a HitHealComp buff that is linked to the target passed in, sized by the
 * second factor output and lasting as many turns as the first gives. No existing-buff check is
 * made, so each call adds another buff.
 */
using UnityEngine;

// 적에게 타격 당하면 회복하는 장비 
// 스캐럽 기어
public class SkillHitEventHeal : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int val;

	public SkillHitEventHeal()
	{ }

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);
		// targetTile is added to skillArea only after base.Setup has run.
		skillArea.Add(targetTile);

		int arg2 = 0;
		SkillComponentFactory.Instance.SetFactorValue(m_info, _caster, out arg2, out val);
		lifeTime = (ushort)arg2;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		int result = 0;

		// 버프로 회복을 줌 
		BuffElement buff = new BuffElement(m_info.ID, _caster._activeSkillIndex, _caster, _caster.RemoveBuff, player.ShowHitActiveEffect, val, lifeTime);
		HitHealComp hitBuff = new HitHealComp(player, targetChar, val);

		buff.SetComp(_caster, hitBuff, true);
		_caster.AddNewBuff(buff);

		return result;
	}
}
