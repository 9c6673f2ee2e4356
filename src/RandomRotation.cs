using UnityEngine;

public class RandomRotation : MonoBehaviour 
{

	Transform myTransform;

	//X, Y, Z 축중에 하나만 선택할 수 있음
	public bool axisX;//x 축을 기준으로 회전
	public bool axisY;
	public bool axisZ;
	Vector3 axis;	//회전축

	void Awake () 
	{
		myTransform = transform;
		// The first set flag wins. With none set, axis stays zero and nothing rotates.
		if(axisX)
		{
			axis = Vector3.right;
		}
		else if(axisY)
		{
			axis = Vector3.up;
		}
		else if(axisZ)
		{
			axis = Vector3.forward;
		}
	}
	
	void OnEnable () 
	{
		myTransform.Rotate(axis * Random.Range(0, 360), Space.Self);   	
	}
 
}
