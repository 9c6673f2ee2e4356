/// <summary>
/// Deals skill damage and, on the first hit, makes the caster pay val percent of the HP value from
/// its unit data. The cost is shown as a HUD life change and as a deal notification.
/// </summary>
public class DAMAGE_MAGIC_COST_HP : SkillDealDamage
{
    private GameAsset.T_Skill_Info m_info;
    private int val;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(_totCount, _curCount, tile, base.caster, targetChar, ui, player, isDebug);
        if (_curCount == 0)
        {
            int num2 = base.caster.GetUnitData().GetHP();
            // The cost is truncated toward zero: 800 HP with val 25 gives 200, and 30 HP with val
            // 3 gives 0.9, which becomes 0.
            int num3 = (int) (num2 * (((float) this.val) / 100f));
            base.caster.LifeStatChangeHudOn(-num3, true);
            base.caster.ChangeHp(-num3, false);
            player.OnDealHud(base.caster, num3, Player.dealHudType.Deal);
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
