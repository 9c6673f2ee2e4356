/*
 * Provides the damage step shared by the damage skill components. It builds a damage result from
 * the caster's attack data and the target's defense data at their cross distance, and splits that
 * result across the hits of a multi-hit skill. It reports each hit to the player and, on the first
 * hit, may apply the skill's abnormal state. The shown subclasses call this step first and then
 * add their own first-hit effects.
 */
using UnityEngine;

public class SkillDealDamage : SkillCompoenent
{
    protected int abnormalActivePct;
    private GameAsset.T_Skill_Info m_info;

    public SkillDealDamage()
    {
        this.abnormalActivePct = 0;
    }

    public SkillDealDamage(int _abnormalActivePct)
    {
        this.abnormalActivePct = _abnormalActivePct;
    }

    public override int SkillActive(int _totCount, int curCount, IntVector2 tile, Character caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        UnityEngine.Debug.Log("Deal active");
        int num = 0;
        if (targetChar != null)
        {
            int skillDamageType = caster.GetUnitData().GetSkillDamageType(caster._activeSkillIndex);
            int num3 = IntVector2.DistanceCross(caster._tileIndex, targetChar._tileIndex);
            caster.GetAccData(skillDamageType, 0);
            targetChar.GetEvaData(skillDamageType);
            VGameData.VDamageData data = targetChar._Damage.Create(caster.GetAttackData(skillDamageType, num3, caster._activeSkillIndex, 1), targetChar.GetDefenceData(skillDamageType, num3));
            // Each hit gets an equal truncated share of at least 1. For example, 100 damage over 3
            // hits gives 33 per hit, and a total count of 0 is treated as 1.
            num = (int) (((float) data.resultDamage) / ((float) Mathf.Max(1, _totCount)));
            num = Mathf.Max(1, num);
            if (isDebug)
            {
                // Debug activations force the damage to 1 per hit.
                num = 1;
            }
            // The multi-hit flag is true only when the total count exceeds both 1 and the current
            // count.
            player.OnDamage(skillDamageType, num, false, caster, targetChar, false, (_totCount > 1) && (_totCount > curCount), curCount);
            if (HFramework.Singleton<VGameData.VUserManager>.Instance.GameMode == 3)
            {
                HFramework.Singleton<VGameData.VPvPManager>.Instance.AddDamageMeter(data);
            }
            if (curCount == 0)
            {
                // With a positive chance, a failed roll returns before the abnormal state is
                // applied; a chance of 0 reaches ActiveAbnormal on every first hit.
                if ((this.abnormalActivePct > 0) && !HFramework.RandomUtils.IsHit(this.abnormalActivePct))
                {
                    return num;
                }
                base.ActiveAbnormal(targetChar, this.m_info, new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), caster._activeSkillIndex, 1);
            }
        }
        return num;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.Setup(info, _caster);
        this.m_info = info;
    }
}
