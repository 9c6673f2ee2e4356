/*
 * Records the unique ID of the character it is attached to and clears it to zero on removal. That
 * ID is saved and restored as its plain string form, and reset does nothing.
 */
using UnityEngine;
using VGameData;
using HFramework;

public class HideBuffComp : BuffComp {

    long uID;

    public HideBuffComp() {

    }

    public override string ToString() {
        return string.Empty;
    }

    public override void SetEvent(Character targetCha) {
        uID = targetCha._uniqID;
    }

    public override void RemoveEvent(Character targetCha) {
        uID = 0;
    }

    public override string GetJsonInfo() {
        return uID.ToString();
    }

    public override void LoadJsonInfo(string injectStr) {
        uID = injectStr.ToLong();
    }

    public override void ResetEvent() {
        
    }
}
