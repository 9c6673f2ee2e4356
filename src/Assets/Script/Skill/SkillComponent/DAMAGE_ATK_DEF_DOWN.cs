/// <summary>
/// Deals skill damage, then on the first hit applies a defense-reduction buff to the target. If the
/// same buff is already on the target, it only refreshes the buff's time. Setup stores the factor
/// value in val and fixes the buff lifetime at 3.
/// </summary>
public class DAMAGE_ATK_DEF_DOWN : SkillDealDamage
{
    private GameAsset.T_Skill_Info m_info;
    private int val;
    private ushort lifeTime = 1;

    public override int SkillActive(int totCount, int _curCount, IntVector2 tile, Character caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(totCount, _curCount, tile, caster, targetChar, ui, player, isDebug);
        // Later hits of a multi-hit skill only deal damage, so the buff is handled once per cast.
        if (_curCount != 0)
        {
            return num;
        }

        if (base.IsFindApplyedBuff(targetChar))
        {
            targetChar.UpdateBuffTime(this.ID, this.lifeTime);
            return num;
        }

        DefComp applyComp = new DefComp((float) this.val, true, true, true);
        BuffElement element = new BuffElement(this.m_info.ID, caster._activeSkillIndex, caster, new System.Action<BuffElement>(targetChar.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), this.val, this.lifeTime);
        element.SetComp(targetChar, applyComp, true);
        targetChar.AddNewBuff(element);
        return num;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        base.Setup(info, _caster);
        base.caster = _caster;
        this.m_info = info;
        int lifeTime = 0;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, _caster, out lifeTime, out this.val);
        // The first factor output goes to a discarded local, so the lifetime stays 3 whatever the
        // factory returns.
        this.lifeTime = 3;
    }
}
