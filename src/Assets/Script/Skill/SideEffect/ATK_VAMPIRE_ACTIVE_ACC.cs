/*
 * Grants a target one buff that combines a VampComp and an AccComp and lasts a fixed three turns,
 * or refreshes that duration when the buff is already present. Setup fills the values that
 * SkillActive reads, so it must run first.
 */
using Assets.script;
using VGameData;

//다이노 
public class ATK_VAMPIRE_ACTIVE_ACC : SkillCompoenent
{
	GameAsset.T_Skill_Info m_info;
	ushort lifeTime;
	int vampVal;
	int accVal;

	public ATK_VAMPIRE_ACTIVE_ACC()
	{ }

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		m_info = info;
		base.Setup(info, _caster);
		int arg1, arg2;
		// Both factor outputs are effect sizes here: the first goes to the VampComp and the second
		// to accuracy, and no duration is read.
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg1, out arg2);
		vampVal = arg1;
		accVal = arg2;
		lifeTime = 3;
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		if (!IsFindApplyedBuff(targetChar))
		{
			BuffElement buff = new BuffElement(m_info.ID, caster._activeSkillIndex, caster, targetChar.RemoveBuff, player.ShowHitActiveEffect, vampVal, lifeTime);
			VampComp buffVamp = new VampComp(vampVal, targetChar);
			AccComp buffAcc = new AccComp(accVal, false, true);
			buff.SetComp(targetChar, buffVamp, true);
			buff.SetComp(targetChar, buffAcc, true);
			targetChar.AddNewBuff(buff);
		}
		else
		{
			targetChar.UpdateBuffTime(ID, lifeTime);
		}

		return 0;
	}
}
