/// <summary>
/// Deals skill damage and, on the first hit, attaches a damage-over-time buff to the target. The
/// DoT amount is val percent of the target's HP from its unit data. The buff lifetime comes from
/// the constructor, not from the skill data.
/// </summary>
public class DAMAGE_PERSIST_2 : SkillDealDamage
{
    private ushort lifeTime = 1;
    private GameAsset.T_Skill_Info m_info;
    private int val;

    public DAMAGE_PERSIST_2(int _lifeTime)
    {
        // The cast to ushort matches BuffElement's lifetime parameter, and values above 65535
        // wrap.
        this.lifeTime = (ushort) _lifeTime;
    }

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(_totCount, _curCount, tile, _caster, targetChar, ui, player, isDebug);
        if (_curCount == 0)
        {
            // The amount is truncated toward zero: 1000 HP with val 5 gives a DoT amount of 50.
            int objDmg = (int) (targetChar.GetUnitData().GetHP() * (((float) this.val) / 100f));
            DoTComp applyComp = new DoTComp(player, _caster, _caster._activeSkillIndex, (float) objDmg);
            BuffElement element = new BuffElement(this.m_info.ID, _caster._activeSkillIndex, _caster, new System.Action<BuffElement>(targetChar.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), objDmg, this.lifeTime);
            element.SetComp(targetChar, applyComp, true);
            targetChar.AddNewBuff(element);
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
    }
}
