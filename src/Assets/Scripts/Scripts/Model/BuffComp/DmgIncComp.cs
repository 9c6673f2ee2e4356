/*
 * Raises or, as a debuff, lowers a character's damage by a flat amount by adding AddVal to its
 * DmgIncBufffVal delegate. The target's unique ID is stored on SetEvent and cleared on
 * RemoveEvent. GetJsonInfo and LoadJsonInfo round-trip it together with the value, debuff flag,
 * act count and instance flag, so ResetEvent can reattach the handler after loading.
 */
using UnityEngine;
using HFramework;

public class DmgIncComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();
    public DmgIncComp(int _value) {
        this.v = _value;
	}
	
	public override string ToString () {
        if (debuff)
            return "BTEXT_DAMAGE_DOWN";
        else
            return "BTEXT_DAMAGE_UP";
	}
	
	public override void RemoveEvent (Character targetCha) {
        info.targetUID = 0;
        targetCha.DmgIncBufffVal -= AddVal;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.DmgIncBufffVal += AddVal;
	}
	
	public void AddVal(ref float buffVal) {
		if (!IsActive ())
			return ;

		// Debuffs subtract v, so v = 5 moves the total by -5 rather than +5; an inactive buff
		// leaves it untouched.
		buffVal += (debuff)? v * -1 : v;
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
        this.IsDebuff = info.isDebuff;
        this.v = info.val;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
    }
    /// <summary>
    /// Must run after LoadJsonInfo, since it looks up the target by the restored UID; if that
    /// character is not live it only logs a warning and stays detached.
    /// </summary>
    public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.DmgIncBufffVal += AddVal;
    }
}
