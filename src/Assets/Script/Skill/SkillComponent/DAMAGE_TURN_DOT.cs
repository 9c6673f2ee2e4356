/// <summary>
/// Places a damage-area effect on the caster as a buff that lasts the lifetime given to the
/// constructor. Targeting is the caster, and activation is always available. Setup takes dmg from
/// the first factor output. SkillActive returns early when the caster already has such an effect,
/// so the effect does not stack.
/// </summary>
public class DAMAGE_TURN_DOT : SkillCompoenent
{
    private GameAsset.T_Skill_Info m_info;
    private ushort lifeTime = 1;
    private int dmg;

    public DAMAGE_TURN_DOT(int _lifeTime)
    {
        this.lifeTime = (ushort) _lifeTime;
    }

    public override Character GetSkillTarget(IntVector2 _tile)
    {
        return base.caster;
    }

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        // Any buff carrying a DmgAreaComp, whatever skill created it, blocks a new one.
        for (int i = 0; i < base.caster.BuffContainer.Count; i++)
        {
            if (base.caster.BuffContainer[i].GetApplyComp<DmgAreaComp>() != null)
            {
                return 0;
            }
        }
        DmgAreaComp applyComp = new DmgAreaComp(player, base.caster, this.m_info.ID, base.caster._activeSkillIndex, this.dmg);
        BuffElement element = new BuffElement(this.m_info.ID, base.caster._activeSkillIndex, base.caster, new System.Action<BuffElement>(base.caster.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), this.dmg, this.lifeTime);
        element.SetComp(base.caster, applyComp, true);
        base.caster.AddNewBuff(element);
        // Returns 0 because this component deals no direct damage.
        return 0;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.Setup(info, _caster);
        base.caster = _caster;
        this.m_info = info;
        int num;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, _caster, out this.dmg, out num);
    }

    public override bool IsActiveAvail(Character target)
    {
        return true;
    }
}
