/*
 * Changes critical rate: CalcCri, hooked into a character's CriBuffVal delegate, adds either a
 * flat amount or a percentage of origVal to the running critical value. The change is negated for
 * a debuff. The percent flag chooses both the calculation and the label key returned by ToString.
 * SetEvent and RemoveEvent attach and detach the hook, and the JSON methods and ResetEvent persist
 * value, percent and debuff flags and re-hook the saved target.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// cri
/// </summary>
public class CriComp : BuffComp {
    public bool _isPercent = false;
    BasicInternalInfo info = new BasicInternalInfo();
    public CriComp(int _value, bool isDebuff, bool isPercent = false) {
        this.v = _value;
        this.debuff = isDebuff;
        this._isPercent = isPercent;
	}
	
	public override string ToString () {
        if (_isPercent)
        {
            if (IsDebuff)
                return "BTEXT_CRI_DOWN_PCT";
            else
                return "BTEXT_CRI_UP_PCT";
        }
        else
        {
            if (IsDebuff)
                return "BTEXT_CRI_UP_PCT";
            else
                return "BTEXT_CRI_UP";
        }
	}

	/// <summary>
	/// origVal is the base the percentage is taken from; val is the running total that gets the
	/// change.
	/// </summary>
	public void CalcCri(ref float val, ref float origVal){
		if (!IsActive ())
			return ;

		float default_val = (IsDebuff)? v * -1f: v;
		if (_isPercent) {
			// Truncates toward zero: origVal 150 with v 20 as a debuff gives (int)(150 × -0.2) =
			// -30; origVal 55 with v 10 gives 5.5, which becomes 5.
			default_val = (int)(origVal * (default_val / 100f));
		}
		val += default_val;
    }
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.CriBuffVal += CalcCri;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha.CriBuffVal -= CalcCri;
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.isPercent = _isPercent;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.v = info.val;
        this._isPercent = info.isPercent;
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
        t.CriBuffVal += CalcCri;
    }
}
