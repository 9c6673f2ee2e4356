/// <summary>
/// Turns the caster into a self-applied transformation buff with lifetime argument 3. Setup reads
/// two factor values from the skill component factory into defUp and hpRegenVal. SkillActive then
/// wraps a ChangeBuff in a BuffElement on the caster, and for the CHANGE_BEAR option that buff also
/// carries a defense sub-component and an HP recovery sub-component. Targeting is fixed to the
/// caster, with a target count of 1.
/// </summary>
public class CHANGE : SkillCompoenent
{
    private GameAsset.T_Skill_Info m_info;
    private int hpRegenVal;
    private int defUp;
    private string res_name;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = 0;
        ChangeBuff applyComp = new ChangeBuff(player, base.caster, this.m_info.ID, base.caster._activeSkillIndex);
        // Only the CHANGE_BEAR option adds stat sub-components; any other option applies a
        // ChangeBuff with no sub-components.
        if (this.m_info._skill_option == "CHANGE_BEAR")
        {
            DefComp comp2 = new DefComp((float) this.defUp, false, true, true);
            HpRecoverComp comp3 = new HpRecoverComp(this.hpRegenVal, false);
            applyComp.SetSubComp(comp2);
            applyComp.SetSubComp(comp3);
        }
        // The buff's value is defUp even when no defense sub-component was added, and its lifetime
        // is fixed at 3.
        BuffElement element = new BuffElement(this.m_info.ID, base.caster._activeSkillIndex, base.caster, new System.Action<BuffElement>(base.caster.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), this.defUp, 3);
        element.SetComp(base.caster, applyComp, true);
        base.caster.AddNewBuff(element);
        return num;
    }

    public override Character GetSkillTarget(IntVector2 _tile)
    {
        return base.caster;
    }

    public override bool IsActiveAvail(Character target)
    {
        return (target != null);
    }

    public override int GetTargetsCount()
    {
        return 1;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character caster)
    {
        base.Setup(info, caster);
        this.res_name = info._res_name;
        this.m_info = info;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, caster, out this.defUp, out this.hpRegenVal);
    }
}
