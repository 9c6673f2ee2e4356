using UnityEngine;

/// <summary>
/// Deals skill damage and, on the first hit, heals the caster by the absolute value of the damage
/// dealt. Setup builds one HpRegen action with value 0, and that value is overwritten before each
/// use.
/// </summary>
public class DAMAGE_MAGIC_VAMP : SkillDealDamage
{
    private GameAsset.T_Skill_Info m_info;
    private SkillTriggerSys.HpRegen regenAction;
    private int val;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(_totCount, _curCount, tile, base.caster, targetChar, ui, player, isDebug);
        if (_curCount == 0)
        {
            // The absolute value is also returned, so the first hit reports a non-negative amount
            // while later hits return the base result unchanged.
            num = Mathf.Abs(num);
            this.regenAction.hpRegenValue = num;
            base.caster.Recovery_HpAction(this.regenAction, false);
        }
        return num;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.Setup(info, _caster);
        base.caster = _caster;
        this.m_info = info;
        int lifeTime = 0;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, _caster, out lifeTime, out this.val);
        this.regenAction = new SkillTriggerSys.HpRegen(_caster, 0f, false);
        this.regenAction.ID = info.ID;
    }
}
