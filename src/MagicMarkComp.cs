/*
 * A stacking mark buff that counts hits and, once the count reaches markCountDest, damages the
 * caster's enemies standing in an area around a tile. IncCount advances the count, calls Explosion
 * on a match, then restarts from zero. The count is the buff's Value and is saved and restored
 * through the shared info object.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using HFramework;

public class MagicMarkComp : BuffComp {
    public int skillIdx;
    public Character caster;
    public int markCountDest;
    public int range;
    /// <summary>
    /// 現在のカウント
    /// </summary>
    public int markCount = 1;
    public IntVector2 tileIndex;

    private BasicInternalInfo info = new BasicInternalInfo();

    public MagicMarkComp(Player _script_Player,
        Character _caster, int _skillIdx,int _markCountDest,int _range) {
        this.script_player = _script_Player;
        this.caster = _caster;
        this.skillIdx = _skillIdx;

        markCount = 1;
        this.markCountDest = _markCountDest;
        this.range = _range;
    }

    public override float Value {
        get {
            return markCount;
        }
    }

    public override string ToString() {
        return string.Empty;
    }

    public void Explosion(IntVector2 _tile) {
        List<Character> attackList = new List<Character>();
        List<Character> enemyList = new List<Character>();
        enemyList = Singleton<CharacterContainer>.Instance.GetBattleEnemies(caster);

        // The area comes from range around _tile and is shown on screen. Only enemies whose
        // current tile index lies inside it take damage.
        List<IntVector2> attackRange = Singleton<VSkillManager>.Instance.GetAttackArea(
                range, _tile,caster);
        script_player.ShowAreaEf(attackRange, ActionTile.TileType.Skill_Range, false);
        for (int i = 0; i < enemyList.Count; i++) {
            if (attackRange.Contains(enemyList[i]._tileIndex)) {
                script_player.SkillDamageTrigger(caster, enemyList[i], 2, skillIdx);
            }
        }
    }

    // 規定数に達して爆発したらtrue
    public bool IncCount(IntVector2 _tile) {

        // Example with markCountDest 3: a fresh mark starts at 1, so the second call reaches 3 and
        // explodes. After the reset to 0, the next burst needs three calls.
        markCount ++;
        if (markCount == markCountDest) {
            Explosion(_tile);
            markCount = 0;
            return true;
        }
        return false;
    }

    public override void SetEvent(Character targetCha) {
    }

    public override void RemoveEvent(Character targetCha) {  
    }

    public override string GetJsonInfo() {
        // info is reused, so fields not set here, such as targetUID, keep their last loaded
        // values.
        info.val = markCount;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        v = info.val;
        markCount = (int)info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent() {
        // targetUID comes from the info replaced in LoadJsonInfo. A missing target only logs a
        // warning.
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null) {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
    }
}
