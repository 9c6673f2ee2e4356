/*
 * Gives a target an EvaComp buff sized by the second factor output, for as many turns as the first
 * output gives, or refreshes the duration of one it already has. Setup must run first to fill
 * m_info, val and lifeTime.
 */
using UnityEngine;
using HFramework;
using Assets.script;
using VGameData;


//제봉사
public class SkillEvaUp : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	int val;
	ushort lifeTime = 1;

	public SkillEvaUp()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		base.Setup(info, _caster);
		caster = _caster;
		m_info = info;
		int arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg2, out val);
		// A first output above 65535 would wrap in this ushort cast.
		lifeTime = (ushort)arg2;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			EvaComp buffSpd = new EvaComp(val , false , true);
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, lifeTime);
			buff.SetComp(targetChar, buffSpd, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}
}
