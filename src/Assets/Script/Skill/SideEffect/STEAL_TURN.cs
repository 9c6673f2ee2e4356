/*
 * Tries, with a pct chance, to take the target's turn for the caster, and counts every attempt.
 * isActivate reports whether useCount is still below totCount. When the caster's battle ends, a
 * handler resets whatever STEAL_TURN component the caster holds at that moment.
 */
using UnityEngine;
using Assets.script.Turn;
using Assets.script;


//도적 주인공
public class STEAL_TURN : SkillCompoenent
{
	public int pct;
	int useCount = 0;
	GameAsset.T_Skill_Info m_info;
	// 한 전투에서 몇번 대상에게 시킬수있는지 
	int totCount = 1;

	public STEAL_TURN()
	{ }

	public void Reset() { useCount = 0; }

	public bool isActivate()
	{
		return useCount < totCount;
	}

	public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
	{
		m_info = info;
		base.Setup(info, _caster);

		// 대상이 있는 경우 
		if (totCount != 0)
		{
			// 전투가 끝났을대 아켈 타임 초기화 
			caster.OnBattleOffEvent += (Character cha) =>
					{
						STEAL_TURN comp = _caster.skillComponent as STEAL_TURN;
						if (comp != null)
							comp.Reset();
					};
		}
		// The factor is read after the totCount check above, so that check still sees the initial
		// value of 1. The first output becomes pct and the second totCount.
		SkillComponentFactory.Instance.SetFactorValue(info, _caster, out pct, out totCount);
	}

	public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
	{
		useCount++;
		Debug.Log("Use count: " + useCount);

		if (HFramework.RandomUtils.IsHit(pct))
		{
			PawnHandler.Instance.StealTurn(caster.Observer, targetChar.Observer);
		}
		else
		{
			player.SkillActiveFail(m_info.ID, m_info._skill_option);
		}
		return 0;
	}



}
