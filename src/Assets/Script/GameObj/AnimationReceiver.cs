using UnityEngine;

// Put on a unit's model: the unit (its unique ID) whose animation events it receives.
public class AnimationReceiver : MonoBehaviour
{
    public long uID;
}
