using System.Collections.Generic;

/// <summary>
/// Deals skill damage and, on the first hit, adds val to the target's ActiveSkillCoolTime. It then
/// shows a hit effect tagged BTEXT_TURN_UP with that amount.
/// </summary>
public class DAMAGE_MAGIC_TURN_UP : SkillDealDamage
{
    private GameAsset.T_Skill_Info m_info;
    private int val;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(_totCount, _curCount, tile, base.caster, targetChar, ui, player, isDebug);
        if (_curCount == 0)
        {
            // This adds rather than sets, so repeated casts accumulate on the target's counter,
            // and a negative val lowers it.
            targetChar.ActiveSkillCoolTime += this.val;
            List<string> bufflist = new List<string> { "BTEXT_TURN_UP" };
            player.ShowHitActiveEffect(targetChar, this.m_info.ID, bufflist, this.m_info._index, this.val);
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
