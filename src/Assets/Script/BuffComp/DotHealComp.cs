/*
 * Heals the buffed character at the start of each of its turns. It builds an HpRegen action from v
 * and isPercent, passes it to Recovery_HpAction, and then calls Done. The constructor sets only
 * the value and the percent flag.
 */
using UnityEngine;
using VGameData;
using HFramework;

public class DotHealComp : BuffComp {
    public int ratio;
    private bool isPercent;
    /// <summary>
    /// This field is public and is filled through the out parameter of SetTurnStartEvent.
    /// RemoveEvent does not clear it.
    /// </summary>
    public System.Action Done;

    private BasicInternalInfo info = new BasicInternalInfo();

    public DotHealComp(int _value,bool _isPercent) {
        v = _value;
        isPercent = _isPercent;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void Heal(Character t) {
        // v is passed as the amount, and isPercent decides how HpRegen reads it.
        SkillTriggerSys.HpRegen action =  new SkillTriggerSys.HpRegen(t,v,isPercent);
        t.Recovery_HpAction(action, false);
        if (Done != null) {
            Done();
        }
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        // The UID is stored for ResetEvent, which re-hooks Heal on the character found by that
        // UID.
        targetCha.SetTurnStartEvent(new EventObj.Event_Char(Heal), out Done);
    }

    public override void RemoveEvent(Character targetCha) {
        targetCha.RemoveTurnStartEvent(new EventObj.Event_Char(Heal));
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
        cha.SetTurnStartEvent(new EventObj.Event_Char(Heal), out Done);
    }
}
