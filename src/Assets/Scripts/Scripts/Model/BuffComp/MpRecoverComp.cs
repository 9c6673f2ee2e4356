/*
 * Heals over time: RecoverHp is registered as a turn-start event on the target. Each time it runs
 * while active, it builds a new HpRegen from v and isPercent and applies it through
 * Recovery_HpAction. It then calls the done callback that SetTurnStartEvent handed back. The JSON
 * methods save the value, count, instance and percent flags, and ResetEvent re-registers on the
 * saved target UID.
 */
using UnityEngine;
using HFramework;
using System;

public class HpRecoverComp : BuffComp {
    bool isPercent = false;
    /// <summary>
    /// Replaced on every RecoverHp call, so it holds only the latest regen.
    /// </summary>
    SkillTriggerSys.HpRegen regen;
    /// <summary>
    /// Filled by SetTurnStartEvent in SetEvent and ResetEvent; it may be null, hence the check
    /// before calling it.
    /// </summary>
    Action done;
    BasicInternalInfo info = new BasicInternalInfo();
    public HpRecoverComp(float _value, bool isPercent=false){
		this.v = _value;
        this.isPercent = isPercent;
	}
	
	public override string ToString () {
        return string.Empty;
	}

	public void RecoverHp(Character t){
        if (!IsActive())
			return ;

        regen = new SkillTriggerSys.HpRegen(t, v, isPercent);
        t.Recovery_HpAction(regen);
        if (done != null)
            done();
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.SetTurnStartEvent(RecoverHp, out done);
	}

	public override void RemoveEvent (Character targetCha) {
        targetCha.RemoveTurnStartEvent(RecoverHp);
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.actCount = actCount;
        info.isInstance = isInstance;
        info.isPercent = isPercent;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.v = info.val;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
        this.isPercent = info.isPercent;
    }
    public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.SetTurnStartEvent(RecoverHp, out done);
    }
}
