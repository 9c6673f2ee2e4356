/*
 * Deals area damage around the caster at the start of each turn of the buffed character. Deal
 * collects the living enemies of the caster on the tiles of an attack area centred on the caster's
 * tile. It plays the precast effect on them, and in the effect callback applies v as skill damage
 * to each one before signalling done. SetEvent and ResetEvent hook Deal to the character's turn
 * start, and RemoveEvent unhooks it and clears done.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using HFramework;

public class DmgAreaComp : BuffComp {
    public int skillIdx;
    public Character caster;

    private int count;
    private System.Action done;

    private BasicInternalInfo info = new BasicInternalInfo();

    public DmgAreaComp(
        Player _player,Character _caster,int _skillAID,int _skillidx, int dmg) {
        script_player = _player;
        caster = _caster;
        skillIdx = _skillidx;
        v = dmg;
        ID = _skillAID;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void Deal(Character t) {
        // The area is built from the caster's _tileIndex with shape argument 3, so the parameter t
        // does not affect who is hit.
        List<IntVector2> attackRange = 
            Singleton<VSkillManager>.Instance.GetAttackArea(3, caster._tileIndex);

        List<Character> hitCars = new List<Character>();
        for (int i = 0; i < attackRange.Count; ++i) {
            Character enemy = Singleton<CharacterContainer>.Instance
                .GetBattleEnemy(caster, attackRange[i]);
            // GetBattleEnemy gives null for tiles that hold no enemy of the caster; those tiles
            // and dead enemies are skipped.
            if (enemy == null) {
                continue;
            }
            if (!enemy._life) {
                continue;
            }
            hitCars.Add(enemy);
        }
        // The effect is requested even when hitCars is empty, and in that case the callback only
        // runs done and increments count.
        script_player.ShowPrecastingEffect(caster, hitCars, this.ID, skillIdx, () => {
            for (int i = 0; i < hitCars.Count; ++i) {
                // Damage is applied only once the effect callback runs, with code 2 and the buff
                // value v for each enemy in hitCars.
                script_player.SkillDamageTrigger(caster, hitCars[i], 2, skillIdx, v);
            }

            if (done != null) {
                done();
            }
            count++;
        },false);
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.SetTurnStartEvent(new EventObj.Event_Char(Deal), out done);
    }

    public override void RemoveEvent(Character targetCha) {
        targetCha.RemoveTurnStartEvent(new EventObj.Event_Char(Deal));
        // Clearing done keeps a still-pending effect callback from signalling after removal.
        done = null;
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
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null) {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
        cha.SetTurnStartEvent(new EventObj.Event_Char(Deal), out done);
    }
}
