/*
 * Each frame, moves this object's local position toward targetPos, using MoveTowards at speed
 * units per second or Lerp by speed × deltaTime of the remaining gap. The motion never stops, so
 * changing targetPos at run time redirects it.
 */
using UnityEngine;

public class MoveTargetPos_Update : MonoBehaviour {
	
	public Vector3 targetPos;
	private Transform myTransform;
	
	public int speed = 8;
	public bool lerp = false;

	//-------------------------------------------------------------------------------------
	void Awake() {
		myTransform = transform;
	}
	//-------------------------------------------------------------------------------------
	void Update() {
		if (!lerp) {
			myTransform.localPosition = Vector3.MoveTowards (myTransform.localPosition, targetPos, Time.deltaTime * speed);
		} else {
			// Lerp clamps its factor at 1, so a speed × deltaTime of 1 or more jumps straight to
			// the target.
			myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, targetPos, Time.deltaTime * speed);
		}
	}
}
