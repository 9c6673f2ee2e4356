/*
 * Gives a target one buff with two parts, an AccComp and a RangeDecComp, both sized by the same
 * factor value, for a factor-derived number of turns. A target that already carries this buff only
 * has its duration refreshed. Setup must run before SkillActive, because it fills m_info, val and
 * lifeTime.
 */
using Assets.script;
using VGameData;

//용병
public class ACC_UP_AND_REDUCE_RANGE : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	int val;
	ushort lifeTime = 1;

	public ACC_UP_AND_REDUCE_RANGE()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		base.Setup(info, _caster);
		caster = _caster;
		m_info = info;
		int arg3;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg3, out val);
		// The first factor output becomes the turn count, and the second (val) sizes both parts.
		lifeTime = (ushort)arg3;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			AccComp selfBuff = new AccComp(val, true, true);
			RangeDecComp debuffRange = new RangeDecComp(val);
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, lifeTime);
			buff.SetComp(targetChar, selfBuff, true);
			buff.SetComp(targetChar, debuffRange, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}

		return 0;
	}
}
