/*
 * Steals life: HitAt, hooked into the target's OnStrikeCalcEvent, heals the character given to the
 * constructor by v percent of the strike amount passed in. One HpRegen object is built in the
 * constructor and reused, with only its value changed on each hit. SetEvent, RemoveEvent, the JSON
 * methods and ResetEvent hook, save and re-hook by target UID as the other buff components do.
 */
using UnityEngine;
using HFramework;
using System;

public class VampComp : BuffComp {
    int _beforeRange = 0;
    /// <summary>
    /// The character that gets healed, which need not be the one whose strikes are hooked.
    /// </summary>
    Character regenCha;
    SkillTriggerSys.HpRegen regen;
    BasicInternalInfo info = new BasicInternalInfo();
    public VampComp(int value, Character _regenCha){
		this.v = value;
		regenCha = _regenCha;
		regen = new SkillTriggerSys.HpRegen (regenCha, 0f);
		regen.ID = -2;
	}
	
	public override string ToString () {
        return string.Empty;
	}

	void HitAt(Character t, int arg) {
        // Truncates, then clamps to at least 1: arg 250 with v 10 heals 25, and arg 5 gives 0.5,
        // then 0, then 1.
        int hpGap = (int)(arg * (v / 100f));
        hpGap = Math.Max(1, hpGap);

		// Because the regen object is shared, each hit overwrites the previous amount before it is
		// applied.
		regen.hpRegenValue = hpGap;
		regenCha.Recovery_HpAction (regen);
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.OnStrikeCalcEvent += HitAt;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha.OnStrikeCalcEvent -= HitAt;
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.v = info.val;
        this.IsDebuff = info.isDebuff;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
    }
    public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.OnStrikeCalcEvent += HitAt;
    }
}
