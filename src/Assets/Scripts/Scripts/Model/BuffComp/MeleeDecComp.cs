/*
 * Adds a flat amount to a character's MeleeDecBuffVal total while active, through the AddVal
 * handler attached in SetEvent and detached in RemoveEvent. The value, debuff flag, act count,
 * instance flag and the target's unique ID are saved as JSON and restored, and ResetEvent then
 * reattaches the handler to the live character with that ID.
 */
using UnityEngine;
using HFramework;

public class MeleeDecComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();
    public MeleeDecComp(int _value) {
        this.v = _value;
	}

	public override string ToString () {
        // The debuff flag only picks the label text here; AddVal adds v without changing its sign.
        if (this.IsDebuff)
            return "BTEXT_MELEE_DAMAGE_UP";
        else
            return "BTEXT_MELEE_DAMAGE_DOWN";
	}
	
	public override void RemoveEvent (Character targetCha) {
        info.targetUID = 0;
        targetCha.MeleeDecBuffVal -= AddVal;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.MeleeDecBuffVal += AddVal;
	}
	
	public void AddVal(ref float buffVal) {
		if (!IsActive ())
			return ;

		// Unlike the damage and range components, the sign is not flipped for debuffs, so an
		// active buff with v = 10 adds 10.
		buffVal += this.v;
	}

    public override string GetJsonInfo()
    {
        info.actCount = actCount;
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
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
        t.MeleeDecBuffVal += AddVal;
    }
    }
