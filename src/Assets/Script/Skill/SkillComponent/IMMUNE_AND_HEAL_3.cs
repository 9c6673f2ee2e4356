/// <summary>
/// Sets GetAbnormalState to 5, then applies the skill's abnormal state to the target for a duration
/// of 3. It also adds a buff with lifetime 3 carrying a DotHealComp, whose amount is the first
/// factor output computed against the caster.
/// </summary>
public class IMMUNE_AND_HEAL_3 : SkillCompoenent
{
    protected GameAsset.T_Skill_Info m_info;

    /// <summary>
    /// Both arguments are ignored.
    /// </summary>
    public IMMUNE_AND_HEAL_3(bool _pct, bool _hasAbnormal)
    {
    }

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int absDmg = 0;
        base.GetAbnormalState = 5;
        base.ActiveAbnormal(targetChar, this.m_info, new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), base.caster._activeSkillIndex, 3);
        int num3 = 0;
        // Factor values are read on each activation rather than once in Setup.
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(this.m_info, _caster, out absDmg, out num3);
        BuffElement element = new BuffElement(this.m_info.ID, _caster._activeSkillIndex, _caster, new System.Action<BuffElement>(targetChar.RemoveBuff), null, absDmg, 3);
        DotHealComp applyComp = new DotHealComp(absDmg, true);
        element.SetComp(targetChar, applyComp, true);
        targetChar.AddNewBuff(element);
        return 0;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.forAlly = true;
        this.m_info = info;
        base.Setup(info, _caster);
    }
}
