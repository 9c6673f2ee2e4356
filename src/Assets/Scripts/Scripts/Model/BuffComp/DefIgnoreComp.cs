/*
 * Makes a buff lower a character's normal defense by v percent of its base defense, by hooking
 * AddDef onto the target's NormDefBuffVal delegate. SetEvent subscribes and records the target's
 * unique ID, and RemoveEvent unsubscribes and clears it. GetJsonInfo and LoadJsonInfo save and
 * restore v, the flags and that ID. ResetEvent then re-subscribes to the live character found by
 * the ID, so it must run after LoadJsonInfo.
 */
using UnityEngine;

using HFramework;

/// <summary>
/// ignore enemy def value 
/// </summary>
public class DefIgnoreComp : BuffComp {
    class InterfnalInfo {
        public float val;
        public long targetUID;
        public bool isInstance;
        public ushort actCount;
    }
    InterfnalInfo info = new InterfnalInfo ();
    public DefIgnoreComp(int _value) {
        this.v = _value;
	}
	
	public override string ToString () {
		return "BTEXT_IGNORE_DEF";
	}


	public void AddDef(ref float val, ref float origVal) {
        if (!IsActive())
			return ;

		// The value is negated and scaled by base defense: with v=30 and origVal=200, -30/100*200
		// gives -60, which is added to val.
		float default_val = v * -1f;
		default_val = origVal * (default_val / 100f);
		val += default_val;
	}
	

    public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        targetCha.NormDefBuffVal += AddDef;
	}

	public override void RemoveEvent (Character targetCha) {
        // Clearing the ID keeps a later GetJsonInfo from saving a link to the old target.
        info.targetUID = 0;
        targetCha.NormDefBuffVal -= AddDef;
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<InterfnalInfo>(injectStr);
        v = info.val;
        isInstance = info.isInstance;
        actCount = info.actCount;
    }
    public override void ResetEvent()
    {
        // If no live character has the saved ID, only a warning is logged and the handler stays
        // unhooked.
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        t.NormDefBuffVal += AddDef;
    }
}
