/*
 * Overrides attack range: SetEvent stores the target's current attack range and sets it to (int)v,
 * and RemoveEvent writes the stored range back. SetEvent and RemoveEvent must alternate, because a
 * second SetEvent would store the overridden range as the one to restore. The debuff flag is
 * saved, but it does not change the range that is set.
 */
using UnityEngine;
using HFramework;

/// <summary>
/// 단순 value값 변경.
/// </summary>
public class RangeChangeComp : BuffComp {
    /// <summary>
    /// The range to restore in RemoveEvent; set in SetEvent and ResetEvent.
    /// </summary>
    int _beforeRange = 0;
    BasicInternalInfo info = new BasicInternalInfo();
    public RangeChangeComp(int value, bool isDebuff) {
        this.v = value;
        this.debuff = isDebuff;
	}
	
	public override string ToString () {
        return string.Empty;
	}
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        this._beforeRange = targetCha._attack_range;
        targetCha._attack_range = (int)this.v;
	}
	
	public override void RemoveEvent (Character targetCha) {
        targetCha._attack_range = _beforeRange;
        _beforeRange = 0;
        // With v cleared, a save taken after removal records a range of 0.
        this.v = 0;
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
        // Captures the target's range as it is at reload time, then applies the override again.
        _beforeRange = t._attack_range;
        t._attack_range = (int)this.v;
    }
}
