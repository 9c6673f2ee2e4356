using UnityEngine;

// Put on the preview model of the member info screen: it takes the model's animation events (the preview ignores them).
public class AnimationReceiver_preview : MonoBehaviour
{
}
