using System.Collections.Generic;
using UnityEngine;

// A portrait or skill card that runs its onPress delegates when pressed (NGUI sends OnPress); while they run,
// UIDragSimple.current is the pressed one.
public class UIDragSimple : MonoBehaviour
{
    public static UIDragSimple current;
    public List<EventDelegate> onPress = new List<EventDelegate>();

    void OnPress(bool isPressed)
    {
        // Release is ignored, and a press made while another card's delegates run is dropped, so
        // current is never replaced mid-run.
        if (!isPressed || current != null) return;
        current = this;
        EventDelegate.Execute(onPress);
        current = null;
    }
}
