/*
 * Moves this object's local position toward targetPos or back to its starting point with
 * coroutines, taking a float speed so it can go slower than one unit per second. MoveOn picks the
 * direction and stops any move already running, so only one runs at a time. An optional delay
 * comes before each move. Enabling the object resets it to the start and can begin the forward
 * move, and a finished return can switch the object off.
 */
using UnityEngine;
using System.Collections;

public class MoveTargetPos_float : MonoBehaviour {
	
	public Vector3 targetPos;
	private Vector3 originPos;
	private Transform myTransform;
	
	private bool moveOn = false;
	public bool playAutomatically = false;
	public bool autoDisable = false;
	
	public float speed = 8f;
	public bool lerp = false;
	
	public float delay;
	WaitForSeconds wait;
	
	private Coroutine moveCoroutine = null;
	
	//-------------------------------------------------------------------------------------
	void Awake() {
		myTransform = transform;
		// The start point is captured once here; SetOriginPos is the only way to change it
		// afterwards.
		originPos = myTransform.localPosition;
		// The delay is read only in Awake; zero or less means each move starts one frame later.
		if (delay > 0) {
			wait = new WaitForSeconds (delay);
		}
	}
	//-------------------------------------------------------------------------------------
	void OnEnable() {
		moveOn = false;
		myTransform.localPosition = originPos;
		
		if (playAutomatically) {
			MoveOn (true);
		}
	}
	//-------------------------------------------------------------------------------------
	public void SetOriginPos(Vector3 _pos) {
		originPos = _pos;
	}
	//-------------------------------------------------------------------------------------
	public void MoveOn(bool _on) {
		// Coroutines cannot start on an inactive object, so the call does nothing and the flag
		// keeps its old value.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		
		moveOn = _on;
		
		// Only one move runs at a time; a new call stops the current one wherever it is.
		if (moveCoroutine != null) {
			StopCoroutine (moveCoroutine);
		}
		
		if (moveOn) {
			moveCoroutine = StartCoroutine (MoveForward ());
		} else {
			moveCoroutine = StartCoroutine (MoveBackward ());
		}
	}
	//-------------------------------------------------------------------------------------
	public void SetTargetPosAxis(int _axis, float _value) {
		// Uses the current local position as the base and overrides one component; for example, at
		// (0,1,0), calling with (2, 4) gives a target of (0,1,4).
		targetPos = transform.localPosition;
		targetPos [_axis] = _value;
	}
	//-------------------------------------------------------------------------------------
	public void MoveOnToggle() {
		moveOn = moveOn ? false : true;
		MoveOn (moveOn);
	}
	//-------------------------------------------------------------------------------------
	IEnumerator MoveForward() {
		if (wait != null) {
			yield return wait;
		} else {
			yield return null;
		}
		
		// The loop relies on Vector3's approximate equality, which also lets a Lerp move finish.
		while(myTransform.localPosition != targetPos) {
			if (!moveOn) {
				break;
			}
			
			if (!lerp) {
				// With speed 0.5 and a 0.02 s frame, the step is 0.01 units, and it stops exactly
				// on the target.
				myTransform.localPosition = Vector3.MoveTowards (myTransform.localPosition, targetPos, Time.deltaTime * speed);
			} else {
				// Lerp eases in, covering a shrinking share of the gap each frame.
				myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, targetPos, Time.deltaTime * speed);
			}
			yield return null;
		}
		
		// The final snap removes any small leftover gap.
		myTransform.localPosition = targetPos;
	}
	
	//-------------------------------------------------------------------------------------
	IEnumerator MoveBackward() {
		if (wait != null) {
			yield return wait;
		} else {
			yield return null;
		}
		
		while(myTransform.localPosition != originPos) {
			if (moveOn) {
				break;
			}
			
			if (!lerp) {
				myTransform.localPosition = Vector3.MoveTowards (myTransform.localPosition, originPos, Time.deltaTime * speed);
			} else {
				myTransform.localPosition = Vector3.Lerp (myTransform.localPosition, originPos, Time.deltaTime * speed);
			}
			yield return null;
		}
		
		myTransform.localPosition = originPos;
		
		// After deactivation, the next enable resets the position to the origin.
		if (autoDisable) {
			myTransform.gameObject.SetActive(false);
		}
	}
}
