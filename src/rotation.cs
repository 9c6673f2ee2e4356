/*
 * Spins the object by the per-axis Euler amounts every 0.0167 seconds while it is enabled. clickOn
 * and clickOff start and stop the same repeating call.
 */
using UnityEngine;

public class rotation : MonoBehaviour {

	public float xRotation, yRotation, zRotation;
	void OnEnable(){
		InvokeRepeating ("rotate", 0, 0.0167f);
	}
	void OnDisable(){
		CancelInvoke ();
	}
	public void clickOn(){
		InvokeRepeating ("rotate", 0, 0.0167f);
	}
	public void clickOff(){
		CancelInvoke ();
	}
	void rotate (){
		transform.localEulerAngles += new Vector3 (xRotation, yRotation, zRotation);
	}
}
