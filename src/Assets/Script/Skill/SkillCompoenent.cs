using System.Collections.Generic;
using GameAsset;

// A skill as its caster uses it: the tiles it covers, the units it takes, what it does to each.
// The skill kinds (HEAL, DAMAGE_..., SUMMON...) derive from it.
public class SkillCompoenent
{
    public int ID;
    public Character caster;
    public Character defaultTarget;
    public IntVector2 targetTile;
    public bool forAlly;
    public int GetAbnormalState;
    public List<IntVector2> skillArea = new List<IntVector2>();
    public List<Character> targetList = new List<Character>();

    public List<IntVector2> SkillArea { get { return skillArea; } }

    public virtual void Setup(T_Skill_Info info, Character _caster)
    {
        ID = info.ID;
        caster = _caster;
        // the skill goes on the unit the caster has in sight (CharMoveManager sets it), or on the caster itself
        defaultTarget = forAlly || _caster._targetEnemy == null ? _caster : _caster._targetEnemy;
        targetTile = defaultTarget._tileIndex;
        skillArea = HFramework.Singleton<VGameData.VSkillManager>.Instance.GetAttackArea(info._skill_range, targetTile, _caster);
        targetList.Clear();
        CharacterContainer container = HFramework.Singleton<CharacterContainer>.Instance;
        SetTargetList(container.GetAllies(_caster), container.GetBattleEnemies(_caster));
    }

    // The units standing in the skill area, of the caster's side or the other.
    protected virtual void SetTargetList(List<Character> allys, List<Character> enemys)
    {
        List<Character> side = forAlly ? allys : enemys;
        for (int i = 0; i < side.Count; i++)
        {
            if (skillArea.Contains(side[i]._tileIndex) && (forAlly || !side[i].bFlagHide))
                targetList.Add(side[i]);
        }
    }

    public virtual void BeforeActive(Player player)
    {
    }

    public virtual int SkillActive(int _totCount, int _curCount, IntVector2 tile, Character _caster, Character targetChar, UI_Stage ui, Player player, bool isDebug = false)
    {
        return 0;
    }

    public virtual int GetTargetsCount()
    {
        return targetList.Count;
    }

    public virtual Character GetSkillTarget(IntVector2 _tile)
    {
        return targetList.Find(m => m._tileIndex == _tile);
    }

    public virtual bool IsActiveAvail(Character target)
    {
        return target != null && target.IsLive && (target.IsEnemyCamp == caster.IsEnemyCamp) == forAlly;
    }

    public IntVector2 GetTargetTile()
    {
        return targetTile;
    }

    public bool IsFindApplyedBuff(Character _cha)
    {
        return _cha.GetBuff(ID).Count > 0;
    }

    // Puts the abnormal state GetAbnormalState names (1 stun, 2 charm, 3 snare, 4 silence, 5 immune, 6 provoke) on _target.
    public void ActiveAbnormal(Character _target, T_Skill_Info _info, SkillTrigger.fxHitCueAction _cue, int _skillIdx, int _lifeTime)
    {
        switch (GetAbnormalState)
        {
            case 1: AbnormalComp.SetStun(_info.ID, _skillIdx, _target, _cue, _lifeTime); break;
            case 2: AbnormalComp.SetCharm(_info.ID, _skillIdx, _target, _cue, _lifeTime); break;
            case 3: AbnormalComp.SetSnare(_info.ID, _skillIdx, _target, _cue, _lifeTime); break;
            case 4: AbnormalComp.SetSilence(_info.ID, _skillIdx, _target, _cue, _lifeTime); break;
            case 5: AbnormalComp.SetImmune(_info.ID, _skillIdx, _target, _cue, _lifeTime); break;
            case 6: AbnormalComp.SetProvoke(_info.ID, _skillIdx, _target, caster, _cue, _lifeTime); break;
        }
    }
}
