/*
 * Heals a fixed ally each time the buffed character is hit. SetEvent subscribes to the target's
 * hit event, each hit applies the prebuilt regen action to the ally, and RemoveEvent unsubscribes.
 * The target ID and buff flags are saved as JSON. After LoadJsonInfo, ResetEvent uses the restored
 * target ID to find the live character and subscribe again.
 */
using UnityEngine;
using VGameData;
using HFramework;

public class HitHealComp : BuffComp {

    private Character ally;

    SkillTriggerSys.HpRegen regenAction;

    private BasicInternalInfo info = new BasicInternalInfo();

    public HitHealComp(Player _player, Character _ally, float regenVal) {
        script_player = _player;
        ally = _ally;
        v = regenVal;
        // Built once here, so every hit heals the same ally by the same amount.
        this.regenAction = new SkillTriggerSys.HpRegen(ally, regenVal);
        regenAction.ID = 0;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void HitHeal(Character attacker, Character hitter) {
        ally.Recovery_HpAction(this.regenAction);
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.OnHitEvent += HitHeal;
    }

    public override void RemoveEvent(Character targetCha) {
        info.targetUID = 0;
        targetCha.OnHitEvent -= HitHeal;
    }

    /// <summary>
    /// Copies the current fields into info first so the JSON reflects the live state.
    /// </summary>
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
        cha.OnHitEvent += HitHeal;
    }
}
