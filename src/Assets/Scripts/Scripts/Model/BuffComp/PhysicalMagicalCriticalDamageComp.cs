/*
 * Changes critical damage: CalcCriDmg, hooked into a character's CriDmgBuffVal delegate, adds v,
 * or v percent of origVal, to the running critical-damage total. The change is negated for a
 * debuff. SetEvent, RemoveEvent, the JSON methods and ResetEvent follow the same hook, save and
 * re-hook cycle by target UID as the other buff components.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// physical critical damage
/// </summary>
public class CriDmgComp : BuffComp {
    public bool _isPercent = false;
    BasicInternalInfo info = new BasicInternalInfo();

    public CriDmgComp(int value, bool isDebuff, bool isPercent = false){
		this.v = value;
		this.debuff = isDebuff;
		this._isPercent = isPercent;
	}
	
	public override string ToString () {
        return string.Empty;
	}
	
	public void CalcCriDmg(ref float val, ref float origVal){
		if (!IsActive ())
			return ;

		// In the flat case this signed value is added unchanged.
		float default_val = (IsDebuff)? v* -1 : v;
		if (_isPercent) {
            // The magnitude is truncated and clamped to at least 1, and the next line puts the
            // sign back, so a percentage change is never zero. For example, origVal 5 with v 10 as
            // a debuff gives |-0.5|, then 0, then 1, then -1; origVal 200 with v 10 gives 20.
            default_val = UnityEngine.Mathf.Max(1, (int)(UnityEngine.Mathf.Abs(origVal * (default_val / 100f))));
            default_val = (IsDebuff)? default_val * -1 : default_val;
        }

        val += default_val;
		
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.CriDmgBuffVal += CalcCriDmg;
	}
    public override void RemoveEvent(Character targetCha)
    {
        targetCha.CriDmgBuffVal -= CalcCriDmg;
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
        t.CriDmgBuffVal += CalcCriDmg;
    }
}
