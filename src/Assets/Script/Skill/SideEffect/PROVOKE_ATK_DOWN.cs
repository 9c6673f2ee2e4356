/*
 * Puts an ATKComp buff of factor strength on a target, then applies the skill's abnormal status
 * for the same number of turns. When the buff is already present only its duration is refreshed,
 * but the abnormal is applied on every call.
 */
using Assets.script;
using VGameData;

//완두 ,multiple:arg2
public class PROVOKE_ATK_DOWN : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	int val;
	int lifeTime = 1;

	public PROVOKE_ATK_DOWN()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		base.Setup(info, _caster);
		caster = _caster;
		m_info = info;
		// The first output is lifeTime and the second is val.
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out lifeTime, out val);
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			ATKComp tauntDown = new ATKComp(val, true, true, true);
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, (ushort)lifeTime);
			buff.SetComp(targetChar, tauntDown, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}

		ActiveAbnormal(targetChar, m_info, player.ShowHitActiveEffect, caster._activeSkillIndex, lifeTime);

		return 0;
	}
}
