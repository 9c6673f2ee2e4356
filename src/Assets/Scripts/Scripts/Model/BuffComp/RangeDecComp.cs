/*
 * Adds or subtracts a flat amount on a character's RangeDecBuffVal total while active, via AddVal.
 * SetEvent and RemoveEvent attach and detach the handler and track the target's unique ID.
 * GetJsonInfo saves the value, debuff flag, act count and instance flag, LoadJsonInfo reads state
 * back, and ResetEvent then reattaches to the live character with the saved ID.
 */
using UnityEngine;
using HFramework;

public class RangeDecComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();
    public RangeDecComp(float _value) {
        this.v = _value;
	}

	public override string ToString () {
        if (this.IsDebuff)
            return "BTEXT_RANGE_DAMAGE_UP";
        else
            return "BTEXT_RANGE_DAMAGE_DOWN";
	}

	public override void RemoveEvent (Character targetCha) {
        targetCha.RangeDecBuffVal -= AddVal;
        info.targetUID = 0;
    }
	
	public override void SetEvent (Character targetCha) {
        targetCha.RangeDecBuffVal += AddVal;
        info.targetUID = targetCha._uniqID;
    }
	
	public void AddVal(ref float buffVal) {
		if (!IsActive ())
			return ;

		// A debuff with v = 4 subtracts 4 from the total, while a buff adds 4; when inactive the
		// total is left unchanged.
		buffVal += (this.IsDebuff)? this.v * -1 : this.v;
	}

    public override string GetJsonInfo()
    {
        info.isDebuff = IsDebuff;
        info.val = v;
        info.actCount = actCount;
        info.isInstance = isInstance;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.v = info.val;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
    }
    /// <summary>
    /// Call only after LoadJsonInfo; a missing target is logged and the handler stays detached.
    /// </summary>
    public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.RangeDecBuffVal += AddVal;
    }
}
