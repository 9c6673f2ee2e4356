/*
 * Two stat buff components, one for attack and one for defense, that change a character's value by
 * subscribing a ref callback to its normal or magic buff delegate, chosen by IsNormal. Each amount
 * is flat or a percent of the original value, negated for debuffs. The target's unique ID is kept
 * in the internal info. GetJsonInfo saves the buff with it, and after LoadJsonInfo, ResetEvent
 * uses it to find the live character and subscribe again.
 */
using UnityEngine;
using HFramework;

public class ATKComp : BuffComp
{
    /// <summary>
    /// Adds the normal/magic flag to the shared serialized fields.
    /// </summary>
    class InternalInfo : BasicInternalInfo {
        public bool isNormal;
    }

    public bool IsPercent;
    public bool IsNormal;

    private InternalInfo info = new InternalInfo();



    /// <summary>
    /// Restores a saved component; LoadJsonInfo replaces info with the parsed object, which carries
    /// the saved targetUID used later by ResetEvent.
    /// </summary>
    public ATKComp(string injectStr) {
        if (info == null) {
            info = new InternalInfo();
        }
        LoadJsonInfo(injectStr);
    }

    public ATKComp(float _value, bool _isDebuff, bool _isPercent=false, bool _isNormal=true){
        v = _value;
        debuff = _isDebuff;
        IsPercent = _isPercent;
        IsNormal = _isNormal;
    }

    #region BuffElement.Comp 구현
    public override string ToString(){
        if(IsPercent)
            if (IsDebuff) return "BTEXT_ATK_DOWN_PCT";
            else return "BTEXT_ATK_UP_PCT";
        else
            if (IsDebuff) return "BTEXT_ATK_DOWN";
            else return "BTEXT_ATK_UP";
    }

    /// <summary>
    /// val is the running total and origVal the base value. Percent example: origVal 250 with v 10
    /// adds 25, or -25 as a debuff; origVal 5 gives 0.5, raised to the floor of 1, so a percent
    /// buff always moves the value by at least 1. Flat mode adds v or -v. An inactive component
    /// leaves val unchanged.
    /// </summary>
    public void AddAtk(ref float val, ref float origVal) {
        if (!IsActive()) {
            return;
        }

        float addVal = 0;
        if (IsPercent) {
            addVal = Mathf.Max(1, origVal * (v / 100f));
            addVal *= (IsDebuff) ? -1 : 1;
        }
        else {
            addVal = (IsDebuff) ? v * -1 : v;
        }

        val += addVal;
    }

    public override void SetEvent(Character targetCha)
    {
        // RemoveEvent picks the delegate by the same flag, so IsNormal must not change while
        // subscribed or the removal misses this callback.
        if (IsNormal)
            targetCha.NormAtkBuffVal += AddAtk;
        else
            targetCha.MagicAtkBuffVal += AddAtk;

        info.targetUID = targetCha._uniqID;
    }

    public override void RemoveEvent(Character targetCha)
    {
        if (IsNormal)
            targetCha.NormAtkBuffVal -= AddAtk;
        else
            targetCha.MagicAtkBuffVal -= AddAtk;

        info.targetUID = 0;
    }

    public override string GetJsonInfo() {
        // Current fields are copied into info first so the JSON reflects the latest value and
        // action count.
        info.val = v;
        info.isPercent = IsPercent;
        info.isDebuff = IsDebuff;
        info.isNormal = IsNormal;
        info.actCount = actCount;
        info.isInstance = isInstance;
        return MathUtils.ToJson<InternalInfo>(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        InternalInfo i = MathUtils.ParseJson<InternalInfo>(injectStr);
        info = i;
        v = i.val;
        IsPercent = i.isPercent;
        IsDebuff = i.isDebuff;
        IsNormal = i.isNormal;
        actCount = i.actCount;
        isInstance = i.isInstance;
    }

    public override void ResetEvent() {
        // Used after loading instead of SetEvent: it finds the live character by the saved UID and
        // subscribes again; if none is found it only logs a warning and the buff has no effect.
        Character targetCha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);

        if (targetCha == null){
            Debug.LogWarning("Not found buff target");
            return;
        }

        if (IsNormal) {
            targetCha.NormAtkBuffVal += AddAtk;
        }
        else {
            targetCha.MagicAtkBuffVal += AddAtk;
        }

    }

    #endregion
}

public class DefComp : BuffComp
{
    class InternalInfo : BasicInternalInfo {
        public bool isNormal;
    }

    bool IsPercent;
    public bool IsNormal;
    private InternalInfo info = new InternalInfo();

    public DefComp(string injectStr) {
        if (info == null) {
            info = new InternalInfo();
        }

        LoadJsonInfo(injectStr);
    }

    public DefComp(float _value, bool _isDebuff, bool _isPercent=false, bool _isNormal=true) {
        v = _value;
        debuff = _isDebuff;
        IsPercent = _isPercent;
        IsNormal = _isNormal;
    }


    #region BuffElement.Comp 구현
    public override string ToString(){
        // IsNormal selects the physical DEF keys or the MD ones, then percent and debuff choose
        // among four.
        if(IsNormal){
            if(IsPercent)
                if (IsDebuff) return "BTEXT_DEF_DOWN_PCT";
                else return "BTEXT_DEF_UP_PCT";
            else
                if (IsDebuff) return "BTEXT_DEF_DOWN";
                else return "BTEXT_DEF_UP";
        } else {
            if(IsPercent)
                if (IsDebuff) return "BTEXT_MD_DOWN_PCT";
                else return "BTEXT_MD_UP_PCT";
            else
                if (IsDebuff) return "BTEXT_MD_DOWN";
                else return "BTEXT_MD_UP";
        }
    }

    /// <summary>
    /// Same arithmetic as AddAtk, with the sign applied once after either branch: origVal 80 with v
    /// 25 percent gives 20, or -20 as a debuff.
    /// </summary>
    public void AddDef(ref float val, ref float origVal){
        if(!IsActive()){
            return;
        }

        float addVal = 0;
        if (IsPercent) {
            addVal = Mathf.Max(1, origVal * (v / 100f));
        }
        else {
            addVal = v;
        }

        addVal = (IsDebuff) ? addVal * -1 : addVal;
        val = val + addVal;
    }

    public override void SetEvent(Character targetCha)
    {
        if (IsNormal)
            targetCha.NormDefBuffVal += AddDef;
        else
            targetCha.MagicDefBuffVal += AddDef;

        info.targetUID = targetCha._uniqID;
    }

    public override void RemoveEvent(Character targetCha)
    {
        if (IsNormal)
            targetCha.NormDefBuffVal -= AddDef;
        else
            targetCha.MagicDefBuffVal -= AddDef;

        info.targetUID = 0;
    }

    public override string GetJsonInfo() {
        info.val = v;
        info.isPercent = IsPercent;
        info.isNormal = IsNormal;
        info.isDebuff = IsDebuff;
        info.actCount = actCount;
        info.isInstance = isInstance;
        return MathUtils.ToJson<InternalInfo>(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        InternalInfo i = MathUtils.ParseJson<InternalInfo>(injectStr);
        info = i;
        actCount = i.actCount;
        v = i.val;
        IsPercent = i.isPercent;
        IsNormal = i.isNormal;
        IsDebuff = i.isDebuff;
        isInstance = i.isInstance;
    }

    public override void ResetEvent() {
        Character targetCha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);

        // Without a live target the callback stays unsubscribed.
        if (targetCha == null){
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }

        if (IsNormal) {
            targetCha.NormDefBuffVal += AddDef;
        }
        else {
            targetCha.MagicDefBuffVal += AddDef;
        }
    }
    #endregion
}
