/*
 * Overrides incoming damage: while ControlDmg is hooked into a character's DamageControlVal
 * delegate, it replaces each damage figure with this buff's Value. It then runs the chain action
 * for the character stored in SetEvent. SetEvent sets that stored character and RemoveEvent clears
 * it. The JSON methods and ResetEvent save, restore and re-hook by target UID like the other buff
 * components.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// control after damage. absolute value
/// </summary>
public class DamageControlComp : BuffComp {
    /// <summary>
    /// Set in SetEvent, cleared in RemoveEvent and passed to ApplySpecEventChainAction after each
    /// override.
    /// </summary>
    protected Character chainChar;
    BasicInternalInfo info = new BasicInternalInfo();
    public DamageControlComp(float _value) {
        this.v = _value;
	}
	
	public override string ToString () {
        return string.Empty;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha.DamageControlVal -= ControlDmg;
        chainChar = null;
    }
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.DamageControlVal += ControlDmg;
        chainChar = targetCha;
    }
	
	/// <summary>
	/// Assigns rather than adds, so any earlier change to damage is replaced: damage 120 with Value
	/// 0 becomes 0.
	/// </summary>
	public void ControlDmg(ref float damage){
		damage = this.Value;
        ApplySpecEventChainAction(chainChar);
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
        t.DamageControlVal += ControlDmg;
    }
}
