/*
 * Deals skill damage and, on the first hit, places a burning-tile effect over the valid tiles of
 * the skill area as a buff on the caster. The effect receives the ally and battle-enemy lists as
 * candidates. A repeat cast while the buff is still present only refreshes its lifetime of 3.
 */
using System.Collections.Generic;

public class DAMAGE_MAGIC_AREA : SkillDealDamage
{
    private GameAsset.T_Skill_Info m_info;
    public int pct;
    private int useCount;
    private int val;
    private int lifeTime;

    public override void BeforeActive(Player player)
    {
    }

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = base.SkillActive(_totCount, _curCount, tile, base.caster, targetChar, ui, player, isDebug);
        if (_curCount == 0)
        {
            List<IntVector2> area = new List<IntVector2>();
            List<Character> list2 = new List<Character>();
            // Tiles that fail IsValidTile are dropped, so the effect covers only valid board
            // tiles.
            for (int i = 0; i < base.skillArea.Count; i++)
            {
                if (GameManager.Instance.IsValidTile(base.skillArea[i]))
                {
                    area.Add(base.skillArea[i]);
                }
            }
            list2.AddRange(HFramework.Singleton<CharacterContainer>.Instance.GetAllies());
            list2.AddRange(HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies());
            BlazingTileComp applyComp = new BlazingTileComp(player, base.caster, val, 1, 2, area, list2);

            // If the caster already carries this skill's buff, its time is reset and no second
            // effect is added, so casts do not stack.
            if (base.IsFindApplyedBuff(base.caster))
            {
                base.caster.UpdateBuffTime(this.ID, this.lifeTime);
                return num;
            }

            BuffElement element = new BuffElement(this.m_info.ID, base.caster._activeSkillIndex, base.caster, new System.Action<BuffElement>(base.caster.RemoveBuff), new SkillTrigger.fxHitCueAction(player.ShowHitActiveEffect), this.val, (ushort) this.lifeTime);
            element.SetComp(base.caster, applyComp, true);
            base.caster.AddNewBuff(element);
        }
        return num;
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character _caster)
    {
        this.m_info = info;
        base.Setup(info, _caster);
        // The first factor output is read into a discarded local, so lifeTime stays 3.
        this.lifeTime = 3;
        int lifeTime = 0;
        HFramework.Singleton<SkillComponentFactory>.Instance.SetFactorValue(info, _caster, out lifeTime, out this.val);
    }
}
