/*
 * Changes the healing rate: CalcRegen, hooked into a character's HpRegenIncBuffVal delegate, adds
 * v to the running regen total while the buff is active, or subtracts it for a debuff. Only the
 * debuff form has a label key. The other methods attach, detach, save, load and re-hook by target
 * UID in the same cycle as the other buff components.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// RegenControl
/// </summary>
public class HpRegenControlComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();
    public HpRegenControlComp(float value, bool isDebuff) {
        this.v = value;
        this.debuff = isDebuff;
	}
	
	/// <summary>
	/// A buff returns an empty string, so only the debuff has a text key.
	/// </summary>
	public override string ToString () {
        if (this.IsDebuff)
            return "BTEXT_RECOVERY_VALUE";
        else
            return string.Empty;
	}

	public void CalcRegen(ref float val){
		if (!IsActive ())
			return ;

		// Flat amount only: v 30 adds 30 as a buff and -30 as a debuff; there is no percentage
		// form.
		float default_val = (IsDebuff)? v * -1f : v;

		val += default_val;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.HpRegenIncBuffVal += CalcRegen;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha.HpRegenIncBuffVal -= CalcRegen;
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
        t.HpRegenIncBuffVal += CalcRegen;
    }
}
