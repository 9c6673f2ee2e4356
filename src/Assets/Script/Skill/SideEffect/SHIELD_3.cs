/*
 * Gives a target a ShieldRegenComp buff whose strength is the first factor output and which lasts
 * a fixed three turns, or refreshes that duration if the buff is already there. ID, val and
 * lifeTime are protected, and PROVOKE_SHIELD reads ID and val after this Setup computes them.
 */
using Assets.script;
using VGameData;

//은총의 방패 
public class SHIELD_3 : SkillCompoenent
{
	protected int ID;
	int _lifeTime;
	protected int val;
	GameAsset.T_Skill_Info m_info;

	public SHIELD_3()
	{ forAlly = true; }

	protected int lifeTime
	{
		get { return _lifeTime; }
		set { _lifeTime = value; }
	}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		ID = info.ID;
		m_info = info;
		base.Setup(info, _caster);
		caster = _caster;

		lifeTime = 3;
		int arg1, arg2;
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg1, out arg2);
		val = arg1;

	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character curChar, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, val, (ushort)lifeTime);
			ShieldRegenComp shield = new ShieldRegenComp(val, player, caster, caster._activeSkillIndex);
			buff.SetComp(targetChar, shield, true);
			// The activation cue is shown before the buff is added to the target.
			buff.ShowActivateCue();
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}
			return 0;
	}
}
