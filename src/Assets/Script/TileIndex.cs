/*
 * Stores a grid coordinate on a scene object and returns it on request.
 */
using UnityEngine;

public class TileIndex : MonoBehaviour
{
	IntVector2 index;

	public void SetIndex(int _x, int _y)
	{
		index.x = _x;
		index.y = _y;
	}

	public IntVector2 GetIndex()
	{
		return index;
	}
}
