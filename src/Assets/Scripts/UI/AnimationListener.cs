using UnityEngine;

// Put on a model that a UI screen shows: its animation's events (an int each) go to the screen's onEvent.
public class AnimationListener : MonoBehaviour
{
	public System.Action<int> onEvent;

	// Called by the animation's event.
	public void OnEvent(int _value)
	{
		if (onEvent != null)
			onEvent(_value);
	}
}
