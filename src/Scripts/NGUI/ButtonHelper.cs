using UnityEngine;

// The index of the row or slot a button stands for; its onClick handler reads it from UIButton.current.
public class ButtonHelper : MonoBehaviour
{
	public int index;
}
