/*
 * Summons a monster as a skill effect. Setup picks up to summonCount random tiles within range 3
 * of the default target, keeping only tiles that are valid and not occupied by a unit, and stores
 * them as the skill area. SkillActive selects the monster data for the caster's skill level and
 * instantiates its prefab from Resources under Summon/. It hands the prefab to the scene's Respawn
 * component at the given tile, or at a fallback tile when that one has no transform. The new
 * character gets a lifetime from the skill factor and joins the caster's side in the turn handler
 * and the character container.
 */
using System.Collections.Generic;
using UnityEngine;

public class SUMMON : SkillCompoenent
{
    private GameAsset.T_Skill_Info skill_Info;
    private string res_name;
    public int summonCount = 1;

    public override int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        int num = 0;
        IntVector2 position = tile;
        // Collects all monster entries that share the skill's resource name, in asset order; the
        // skill level indexes into this list.
        List<GameAsset.T_Field_Monster> list = HFramework.Singleton<GameAsset.AssetManager>.Instance.monster_Info.FindAll(m => m._res_name == this.res_name);
        int skillLevel = base.caster.GetFieldUnitData().GetSkillLevel(base.caster._activeSkillIndex);
        // Level 1 picks the first entry. With 3 entries, level 2 picks list[1], while level 0 or
        // level 4 falls out of range and yields null.
        GameAsset.T_Field_Monster monInfo = (skillLevel > 0 && skillLevel <= list.Count) ? list[skillLevel - 1] : null;
        if (monInfo == null)
        {
            Debug.Log("not found asset) name: " + this.res_name);
            // The fallback is the first matching entry, whatever the level.
            monInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.monster_Info.Find(m => m._res_name == this.res_name);
        }
        Transform character = null;
        if (character == null)
        {
            GameObject obj1 = Resources.Load("Summon/" + monInfo._res_name) as GameObject;
            character = UnityEngine.Object.Instantiate<Transform>(obj1.transform);
        }
        // Without a Respawn component on the tagged object, nothing is summoned and 0 is returned.
        Respawn component = GameObject.FindGameObjectWithTag("Respawn").GetComponent<Respawn>();
        if (component == null)
        {
            return 0;
        }
        // Factor index 2 gives the summon's lifetime, computed for the caster's current skill
        // level.
        int duration = HFramework.Singleton<VGameData.VSkillManager>.Instance.SkillFactorValue(_caster.GetFieldUnitData(), this.skill_Info, skillLevel, 2);
        Transform tileTrans = GameManager.Instance.GetTileTrans(position);
        // A tile with no transform cannot hold the summon, so the first valid tile of the
        // recomputed attack area that has one is used instead. If no such tile is found, the
        // original tile is kept.
        if (tileTrans == null)
        {
            base.skillArea = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea(this.skill_Info._skill_range, base.targetTile, _caster);
            for (int i = 0; i < base.skillArea.Count; i++)
            {
                if (GameManager.Instance.IsValidTile(base.skillArea[i]))
                {
                    Transform transform2 = GameManager.Instance.GetTileTrans(base.skillArea[i]);
                    if (transform2 != null)
                    {
                        position = base.skillArea[i];
                        break;
                    }
                }
            }
        }
        Character character2 = component.SummonCharObj(monInfo.ID, character, position);
        character2.lifeTime = duration;
        // The summon joins the caster's camp. Enemy casters register it as an enemy pawn and other
        // casters register it as an ally pawn, each using the character's GetINT value.
        if (base.caster.IsEnemyCamp)
        {
            character2.SetCampPosition(true, true);
            HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.RegistEnemy(character2, character2.GetINT());
            HFramework.Singleton<CharacterContainer>.Instance.AddEnemy(character2);
        }
        else
        {
            character2.SetCampPosition(true, false);
            HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.RegistAlly(character2, character2.GetINT());
            HFramework.Singleton<CharacterContainer>.Instance.AddAlly(character2);
        }
        player.SetPawnObserverEvent(character2);
        player.UpdateExclude(character2);
        character2.OnUpdateChaStatus();
        return num;
    }

    public override int GetTargetsCount()
    {
        return 1;
    }

    public override Character GetSkillTarget(IntVector2 _tile)
    {
        return base.caster;
    }

    public override bool IsActiveAvail(Character target)
    {
        return (target != null);
    }

    public override void Setup(GameAsset.T_Skill_Info info, Character caster)
    {
        this.skill_Info = info;
        base.Setup(info, caster);
        List<Character> allies = HFramework.Singleton<CharacterContainer>.Instance.GetAllies(caster);
        List<Character> battleEnemies = HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies(caster);
        this.res_name = info._res_name;
        // The area is cleared so that repeated Setup calls do not accumulate tiles.
        base.skillArea.Clear();
        // The tiles within range 3 of the default target's tile form the pool of candidate summon
        // tiles.
        List<IntVector2> range = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea(3, base.defaultTarget._tileIndex);
        // Tiles occupied by allies, and in the next loop by battle enemies, are removed from the
        // candidates.
        for (int i = 0; i < allies.Count; i++)
        {
            if (range.Contains(allies[i]._tileIndex))
            {
                range.Remove(allies[i]._tileIndex);
            }
        }
        for (int j = 0; j < battleEnemies.Count; j++)
        {
            if (range.Contains(battleEnemies[j]._tileIndex))
            {
                range.Remove(battleEnemies[j]._tileIndex);
            }
        }
        List<IntVector2> list = new List<IntVector2>();
        for (int k = 0; k < range.Count; k++)
        {
            if (GameManager.Instance.IsValidTile(range[k]))
            {
                list.Add(range[k]);
            }
        }
        // Each chosen tile is removed from the pool so that later picks take other tiles, and the
        // loop stops early when the pool is empty.
        for (int l = 0; l < this.summonCount && list.Count > 0; l++)
        {
            IntVector2 item = list[UnityEngine.Random.Range(0, list.Count - 1)];
            base.skillArea.Add(item);
            list.Remove(item);
        }
    }
}
