/*
 * Buff or debuff that shifts a character's accuracy through the AccBuffVal delegate, either by a
 * flat v or by v percent of base accuracy. SetEvent, RemoveEvent, the JSON pair and ResetEvent
 * follow the same subscribe, save and reload order as the other buff components: the target ID
 * kept in info on SetEvent is written out by GetJsonInfo and used by ResetEvent after LoadJsonInfo
 * to re-hook CalcAcc.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// acc
/// </summary>
public class AccComp : BuffComp {
    bool _isPercent = false;
    BasicInternalInfo info = new BasicInternalInfo();
    public AccComp(int _value, bool isDebuff, bool isPercent) {
        this.v = _value;
        this.debuff = isDebuff;
        this._isPercent = isPercent;
	}
	
	public override string ToString () {
        if (_isPercent)
        {
            if (IsDebuff)
                return "BTEXT_ACC_DOWN_PCT";
            else
                return "BTEXT_ACC_UP_PCT";
        }
        else
        {
            if (IsDebuff)
                return "BTEXT_ACC_UP";
            else
                return "BTEXT_ACC_UP";
        }
	}

	public void CalcAcc(ref float val, ref float origVal){
		if (!IsActive ())
			return ;

		float default_val = v;
		if (_isPercent) {
            // The percent amount is truncated to an int and raised to at least 1, so with v=15,
            // origVal=50 gives 7, and origVal=5 gives 0.75, which becomes 0 and then 1.
            default_val = UnityEngine.Mathf.Max(1, (int)(origVal * (default_val / 100f)));
		}
        // The sign is applied after the percent step, so a debuff with that 7 adds -7.
        default_val = (IsDebuff)? default_val * -1f : default_val;
		val += default_val;
    }
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.AccBuffVal += CalcAcc;
	}
	
	public override void RemoveEvent (Character targetCha) {
        info.targetUID = 0;
        targetCha.AccBuffVal -= CalcAcc;
	}

    public override string GetJsonInfo()
    {
        // info still holds the targetUID set by SetEvent, so the saved string carries the target
        // too.
        info.isDebuff = IsDebuff;
        info.val = v;
        info.isPercent = _isPercent;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        // Replacing info takes in the saved targetUID, which ResetEvent reads to find the
        // character.
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.IsDebuff = info.isDebuff;
        this.v = info.val;
        this._isPercent = info.isPercent;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
    }
    public override void ResetEvent()
    {
        // A missing or dead target leaves CalcAcc unsubscribed, with only a warning.
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.AccBuffVal += CalcAcc;
    }
}
