using UnityEngine;

// The extra motion clips of the units (hit, break...), looked up by name (CharacterManager.FindAnimationClip).
public class ExtraAnimationClip : MonoBehaviour
{
    public AnimationClip[] clip = new AnimationClip[0];
}

// The emotion motion clips of the units, looked up by name (CharacterManager.FindEmotionClip).
public class EmotionAnimationClip : MonoBehaviour
{
    public AnimationClip[] clip = new AnimationClip[0];
}
