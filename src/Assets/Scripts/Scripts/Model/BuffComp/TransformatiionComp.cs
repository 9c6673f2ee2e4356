/*
 * Adds Value to a character's counter rate while active by hooking CalcCounter into the
 * CounterRateVal delegate, in the same way as the counter buff, and has no label text. SetEvent
 * and RemoveEvent attach and detach the hook. The JSON methods save and restore the value, flags
 * and target UID, and ResetEvent re-hooks the saved target once LoadJsonInfo has run.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// complete.
/// </summary>
public class TransfromDarkLordComp : BuffComp {
    BasicInternalInfo info = new BasicInternalInfo();

    public TransfromDarkLordComp(int value){
		this.v = value;
	}
	
	public override string ToString () {
        return string.Empty;
	}
	
	/// <summary>
	/// An inactive buff leaves val unchanged; otherwise val 0 with Value 1 becomes 1.
	/// </summary>
	public void CalcCounter(ref float val){
		if (!IsActive ())
			return ;

		val += Value;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.CounterRateVal += CalcCounter;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha.CounterRateVal -= CalcCounter;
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
        t.CounterRateVal += CalcCounter;
    }
}
