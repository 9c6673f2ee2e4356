/*
 * Damage over time: at the start of each turn of the buffed character, it deals v as skill damage
 * from the caster with code 7 and then signals done. SetEvent and ResetEvent hook Deal to the
 * character's turn start, and RemoveEvent unhooks it. The three-argument constructor leaves v
 * unchanged, so the damage must then come from elsewhere, such as LoadJsonInfo.
 */
using UnityEngine;
using VGameData;
using HFramework;

public class DoTComp : BuffComp {
    public int skillIdx;
    public Character caster;

    private System.Action done;

    private BasicInternalInfo info = new BasicInternalInfo();

    public DoTComp(Player _player, Character _caster , int _skillidx) {
        script_player = _player;
        caster = _caster;
        skillIdx = _skillidx;
    }

    public DoTComp(
        Player _player,
        Character _caster, int _skillidx, float dmg) {
        script_player = _player;
        caster = _caster;
        skillIdx = _skillidx;
        v = dmg;
    }

    public override string ToString() {
        return "DOT";
    }

    public void Deal(Character t) {
        // A dead character takes no damage, and done is not called either.
        if (!t._life) {
            return;
        }
        Debug.Log("DOT Dmg: " + v);
        // The caster is credited with the damage, while t is the character whose turn started.
        script_player.SkillDamageTrigger(caster, t, 7, skillIdx, v);
        if (done != null) {
            done();
        }
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.SetTurnStartEvent(new EventObj.Event_Char(Deal), out done);
    }

    public override void RemoveEvent(Character targetCha) {
        // Zeroing the UID means JSON saved after removal makes a later ResetEvent look up UID 0.
        info.targetUID = 0;
        targetCha.RemoveTurnStartEvent(new EventObj.Event_Char(Deal));
        // Clearing done keeps the old completion callback from firing after removal.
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
