using UnityEngine;

// The id (a long: a unit or item id) a button stands for; its onClick handler reads it from UIButton.current.
public class ButtonHelper_Long : MonoBehaviour
{
	public long index;
}
