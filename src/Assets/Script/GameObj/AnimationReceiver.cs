using UnityEngine;

// Put on a unit's model: the unit (its unique ID) whose animation events it receives, handed on to the scene's player.
public class AnimationReceiver : MonoBehaviour
{
    public long uID;

    // A break motion's blow: the object in front of the party breaks (Player.BreakObjImpact).
    void BreakObjImpact()
    {
        GameObject.FindWithTag("Player").SendMessage("BreakObjImpact", SendMessageOptions.DontRequireReceiver);
    }
}
