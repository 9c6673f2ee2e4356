/*
 * Spreads a hit to nearby enemies. When the buffed character strikes a target, enemies of the
 * caster within range 3 of that target are gathered and the area is shown. After the precasting
 * effect, each gathered enemy takes a share of the caster's attack. Subscribing, removing, saving
 * and resetting follow the same pattern as HitHealComp, with the target ID kept in info.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using GameAsset;
using HFramework;

/// <summary>
/// 周囲直線３マス以内に飛び火させる
/// </summary>
public class SplashHitComp : BuffComp {
    public Character caster;

    int damageType;
    int defenceType;

    private BasicInternalInfo info = new BasicInternalInfo();

    public SplashHitComp(Player _player, Character _caster,
        int skillAID, float val, int _damageType, int _defenceType) {
        script_player = _player;
        caster = _caster;
        damageType = _damageType;
        defenceType = _defenceType;
        v = val;
        ID = skillAID;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void StrikeAt(Character _attackCha, Character targetChar) {
        List<IntVector2> attackRange
            = Singleton<VSkillManager>.Instance.GetAttackArea(3, targetChar._tileIndex);
        List<Character> hitList = new List<Character>();
        for (int i = 0; i < attackRange.Count; i++) {
            Character charaEnemy = Singleton<CharacterContainer>.Instance.GetEnemy(caster,
                attackRange[i]);
            if (charaEnemy == null) {
                continue;
            }
            // The struck target itself is excluded, so only the surrounding enemies take splash
            // damage.
            if (charaEnemy == targetChar) {
                continue;
            }
            hitList.Add(charaEnemy);
        }

        script_player.ShowAreaEf(attackRange, ActionTile.TileType.Skill_Range, false);
        T_Skill_Info skillInfo = caster.GetUnitData().GetSkillAsset(caster._activeSkillIndex);


        script_player.ShowPrecastingEffect(caster, hitList, this.ID, caster._activeSkillIndex, () => {
            for (int i = 0; i < hitList.Count; ++i) {
                // Distance is measured from the caster to the originally struck target, so every
                // splash victim gets the same attack data.
                int dist = IntVector2.Distance(caster._tileIndex, targetChar._tileIndex);
                VUnitAttackData unitAtkData;
                unitAtkData = caster.GetAttackData(damageType, dist, caster._activeSkillIndex, 1);
                // Value acts as a percentage of the attack value, and the cast truncates the
                // result; with Value 200 and m_atkValue 75, dmgVal is 150.
                int dmgVal = (int)(unitAtkData.m_atkValue * (this.Value / 100));
                script_player.SkillDamageTrigger(caster, hitList[i], 2, caster._activeSkillIndex, dmgVal);
            }
            script_player.HideAreaEf(false);
            // Hiding the area and resuming movement happen only inside the callback, after all
            // splash damage is dealt.
            script_player.MoveManager.Resume();
        },false);

    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.OnStrikeEvent += StrikeAt;
    }

    public override void RemoveEvent(Character targetCha) {
        info.targetUID = 0;
        targetCha.OnStrikeEvent -= StrikeAt;
    }

    public override string GetJsonInfo() {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        v = info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent() {
        // Needs info.targetUID restored by LoadJsonInfo; if no live character has that ID, it only
        // logs a warning and stays unsubscribed.
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null) {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
        cha.OnStrikeEvent += StrikeAt;
    }
}
