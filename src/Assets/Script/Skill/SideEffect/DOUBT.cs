/*
 * Applies to a target both a DefComp buff of factor strength and a snare, each lasting the
 * factor-derived number of turns. Only the call with _curCount 0 does anything, so a multi-count
 * activation affects the target once. The snare is set on every such call, whether the buff was
 * newly added or only refreshed.
 */
using Assets.script;
using VGameData;


//실비 룩
public class DOUBT : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int val;

	public DOUBT()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		m_info = info;
		base.Setup(info, _caster);

		int arg1;
		int arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg1, out arg2);
		lifeTime = (ushort)arg1;
		val = arg2;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (_curCount == 0)
		{
			if (!IsFindApplyedBuff(targetChar))
			{
				BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, lifeTime);
				DefComp buffDef = new DefComp(val, true, true, true);
				buff.SetComp(targetChar, buffDef, false);
				targetChar.AddNewBuff(buff);
			}
			else
			{
				targetChar.UpdateBuffTime(ID, lifeTime);
			}

			AbnormalComp.SetSnare(m_info.ID, caster._activeSkillIndex, targetChar,
								  player.ShowHitActiveEffect, lifeTime);		
		}


		return 0;
	}

}
