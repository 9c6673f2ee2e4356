using UnityEngine;

// Put on a model that a UI screen shows: onEvent, the screen's handler of its animation's events (an int each).
public class AnimationListener : MonoBehaviour
{
	public System.Action<int> onEvent;
}
