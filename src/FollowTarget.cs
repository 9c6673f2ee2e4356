using UnityEngine;

// Keeps an effect on its target: it takes the target's position each frame while the target stands.
public class FollowTarget : MonoBehaviour {
	private Transform target;

	public void SetTarget(Transform _target) {
		target = _target;
		if (target != null)
			transform.position = target.position;
	}

	/// <summary>
	/// Runs after every Update, so the target's move this frame has already been applied.
	/// </summary>
	void LateUpdate() {
		if (target != null)
			transform.position = target.position;
	}
}
