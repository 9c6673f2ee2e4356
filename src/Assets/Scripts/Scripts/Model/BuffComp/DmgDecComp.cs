/*
 * Changes the damage a character takes: AddVal, hooked into the DmgDecBuffVal delegate, adds v to
 * the running reduction total, or subtracts it for a debuff. SetEvent records the target UID and
 * hooks in, and RemoveEvent clears the UID and unhooks. The JSON methods save the value and flags,
 * and ResetEvent re-hooks the saved target after loading.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// 받는 피해량 감소.
/// </summary>
public class DmgDecComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();
    public DmgDecComp(float _value) {
        this.v = _value;
	}
	
	public override string ToString () {
        if (!this.debuff)
            return "BTEXT_DAMAGE_DOWN";
        else
            return "BTEXT_DAMAGE_UP";
	}

	public override void RemoveEvent (Character targetCha) {
        // With the UID zeroed, a save taken after removal no longer points at the old target.
        info.targetUID = 0;
        targetCha.DmgDecBuffVal -= AddVal;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.DmgDecBuffVal += AddVal;
	}
	
	/// <summary>
	/// The debuff flag sets the sign: v 15 adds 15 as a buff and -15 as a debuff; an inactive buff
	/// adds nothing.
	/// </summary>
	public void AddVal(ref float buffVal) {
		if (!IsActive ())
			return ;

		buffVal += (this.debuff)? this.v * -1 : this.v;
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.actCount = actCount;
        info.isInstance = isInstance;
        return MathUtils.ToJson(info);
      }
      public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        v = info.val;
        debuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }
      public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.DmgDecBuffVal += AddVal;
    }
}
