/*
 * Makes the caster rest. The caster gets a one-turn DefComp buff sized by the first factor output,
 * and a rest state is set through AbnormalComp.SetRest. The callback given to SetRest adds a
 * one-turn ATKComp buff sized by the second output if the caster still holds a buff with this
 * skill ID. A new buff is added on every call, with no check for an existing one.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.script.Turn;
using Assets.script;


//오드
public class REST : SkillCompoenent
{
	GameAsset.T_Skill_Info info;
	int arg1;
	int arg2;

	public REST()
	{}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		forAlly = true;
		base.Setup(info, _caster);
		this.info = info;

		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out arg1, out arg2);
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		DefComp buffRest = new DefComp(arg1, true, true, true);
		buffRest.isInstance = true;

		BuffElement buff = new BuffElement(info.ID, caster._activeSkillIndex, caster, caster.RemoveBuff, player.ShowHitActiveEffect, arg1, 1);
		buff.isInfinite = false;
		buff._lifeTurn = 1;
		buff.SetComp(caster, buffRest, true);
		caster.AddNewBuff(buff);

		List<Character> pTargetList = new List<Character>();
		// The precast effect is shown with an empty target list, because the skill works only on
		// the caster.
		player.ShowPrecastingEffect(caster, pTargetList, info.ID, caster._activeSkillIndex, null, false);

		AbnormalComp.SetRest(info.ID, defaultTarget, caster._activeSkillIndex, player.ShowHitActiveEffect, () =>
		{
			List<BuffElement> findBuff = caster.GetBuff(info.ID);
			if (findBuff != null && findBuff.Count > 0)
			{
				player.EndBuffEffect(caster, info.ID, caster._activeSkillIndex, findBuff[0]);

				ATKComp buffAtk = new ATKComp(arg2, false, true, true);
				buffAtk.isInstance = true;
				BuffElement restBuff = new BuffElement(info.ID, caster._activeSkillIndex, caster, caster.RemoveBuff, player.ShowHitActiveEffect, arg2, 1);
				restBuff.isInfinite = false;
				restBuff.SetComp(caster, buffAtk, true);
				caster.AddNewBuff(restBuff);
			}
		});

		return 0;
	}

}
