/// <summary>
/// Heals the target with an HpRegen action built once in Setup from the caster and healVal, either
/// flat or as a percentage depending on pct. When hasAbnormal is set, it also applies the skill's
/// abnormal state to the target. The duration of that state is read from the factory's second
/// output.
/// </summary>
public class HEAL : SkillCompoenent
{
    public bool pct;
    public bool hasAbnormal;
    protected GameAsset.T_Skill_Info m_info;
    public int healVal;
    protected SkillTriggerSys.HpRegen regenAction;

    public HEAL(bool _pct, bool _hasAbnormal = false)
    {
        this.pct = _pct;
        this.hasAbnormal = _hasAbnormal;
    }

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        targetChar.Recovery_HpAction(this.regenAction, false);
        if (this.hasAbnormal)
        {
            int time = 1;
            int num2 = 0;
            // Factor values are computed against the target here, while healVal was computed
            // against the caster in Setup.
            HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(this.m_info, targetChar, out num2, out time);
            // time starts at 1 but is always overwritten by the out parameter before use.
            base.ActiveAbnormal(targetChar, this.m_info, new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), base.caster._activeSkillIndex, time);
        }
        return 0;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.forAlly = true;
        this.m_info = info;
        base.Setup(info, _caster);
        int num = 0;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, _caster, out this.healVal, out num);
        this.regenAction = new SkillTriggerSys.HpRegen(_caster, (float) this.healVal, this.pct);
        this.regenAction.ID = info.ID;
    }
}
