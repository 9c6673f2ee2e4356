/*
 * Gives a character a buff that, at the start of each of its turns, plays the skill's precast
 * effect from the caster onto that character's current enemy and then calls StartReady on it.
 * SetEvent hooks ShowPrecast to the target's turn-start event and receives a completion callback
 * in done, which the effect callback invokes. Sub-components added through SetSubComp are attached
 * and detached together with this buff. RemoveEvent clears done, so an effect callback that
 * finishes after removal signals nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using HFramework;

public class ChangeBuff : BuffComp {
    public int skillIdx;
    public Character caster;

    private int count;
    /// <summary>
    /// This is the completion callback handed out by SetTurnStartEvent; it is null before SetEvent
    /// or ResetEvent and after RemoveEvent.
    /// </summary>
    private System.Action done;

    /// <summary>
    /// Each entry gets the same SetEvent and RemoveEvent calls as this buff, in list order.
    /// </summary>
    private List<BuffComp> subComponent = new List<BuffComp>();

    private BasicInternalInfo info = new BasicInternalInfo();

    public ChangeBuff(
        Player _player, Character _caster, int _skillAID, int _skillidx) {
        script_player = _player;
        caster = _caster;
        skillIdx = _skillidx;
        ID = _skillAID;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void SetSubComp(BuffComp _subComp) {
        subComponent.Add(_subComp);
    }

    public void ShowPrecast(Character t) {
        List<Character> buffingList = new List<Character>();
        // The effect targets t._targetEnemy, not t itself.
        buffingList.Add(t._targetEnemy);

        // The callback calls done if it is set and then increments count.
        script_player.ShowPrecastingEffect(caster, buffingList, this.ID, skillIdx, () => {
            if (done != null) {
                done();
            }
            count++;
        },false);

        // StartReady is called as soon as ShowPrecastingEffect returns, outside the callback.
        t.StartReady();
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.SetTurnStartEvent(new EventObj.Event_Char(ShowPrecast), out done);

        for (int i = 0; i < subComponent.Count; ++i) {
            subComponent[i].SetEvent(targetCha);
        }
    }

    public override void RemoveEvent(Character targetCha) {
        targetCha.RemoveTurnStartEvent(new EventObj.Event_Char(ShowPrecast));
        done = null;

        for (int i = 0; i < subComponent.Count; ++i) {
            subComponent[i].RemoveEvent(targetCha);
        }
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
        // Sub-components are re-attached through SetEvent on the character found by UID, since
        // they keep no saved state of their own here.
        cha.SetTurnStartEvent(new EventObj.Event_Char(ShowPrecast), out done);

        for (int i = 0; i < subComponent.Count; ++i) {
            subComponent[i].SetEvent(cha);
        }
    }
}
