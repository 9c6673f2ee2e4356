/// <summary>
/// Gives the caster a support-attack buff built from the skill data. Setup reads lifeTime and
/// damage from the factory. SkillActive wraps a SupportAttackComp in a BuffElement on the caster;
/// the component is tagged with the caster's active skill index and transform, and the element uses
/// lifeTime as both its value and its lifetime.
/// </summary>
public class SUMMON_SUPPORTER : SkillCompoenent
{
    private GameAsset.T_Skill_Info m_info;
    private int lifeTime = 1;
    private int damage;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        bool hpDownValue = false;
        // Only skill ID 312143 turns the HP-down flag on; 312266 and every other ID leave it off.
        if (this.m_info.ID == 312266)
        {
            hpDownValue = false;
        }
        else if (this.m_info.ID == 312143)
        {
            hpDownValue = true;
        }
        SupportAttackComp applyComp = new SupportAttackComp(this.m_info.ID, player, base.caster, this.damage, hpDownValue, base.caster._trans);
        applyComp.skillIdx = base.caster._activeSkillIndex;
        // lifeTime is cast to ushort for the buff lifetime, and a value above 65535 wraps.
        BuffElement element = new BuffElement(this.m_info.ID, base.caster._activeSkillIndex, base.caster, new System.Action<BuffElement>(base.caster.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), this.lifeTime, (ushort) this.lifeTime);
        element.SetComp(base.caster, applyComp, true);
        base.caster.AddNewBuff(element);
        return 0;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character caster)
    {
        this.m_info = info;
        base.forAlly = true;
        base.Setup(info, caster);
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, caster, out this.lifeTime, out this.damage);
    }

    public override bool IsActiveAvail(Character target)
    {
        return (target != null);
    }
}
