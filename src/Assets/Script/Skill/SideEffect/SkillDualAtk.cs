/*
 * Grants a target a OneMoreActComp buff for a factor-derived number of turns and plays the
 * double-attack presentation for the caster. If the buff already exists, only its duration is
 * refreshed and nothing is played.
 */
using HFramework;
using Assets.script.Turn;
using Assets.script;
using VGameData;


//주인공
public class SkillDualAtk : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	int val;
	ushort lifeTime = 1;

	public SkillDualAtk()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		base.Setup(info, _caster);

		m_info = info;
		int arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg2, out val);
		lifeTime = (ushort)arg2;
	}


	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			OneMoreActComp _oneMore = new OneMoreActComp(caster, player, m_info.ID);
			_oneMore.isInstance = true;
			// lifeTime is passed as both the buff's value and its duration, and val, the second
			// factor output, is not used by SkillActive.
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, lifeTime, lifeTime);
			buff.SetComp(targetChar, _oneMore, true);
			targetChar.AddNewBuff(buff);
			player.PlayDoubleAttack(caster);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
		return 0;
	}

}
