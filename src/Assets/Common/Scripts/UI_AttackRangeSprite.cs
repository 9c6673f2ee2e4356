using UnityEngine;

// The attack range drawn on the unit info screens: its children are the cells of a square grid (row by row) with the
// unit in the middle; Update shows the cells within attackRange steps of the middle (the unit's own cell always).
public class UI_AttackRangeSprite : MonoBehaviour
{
	public int attackRange;

	public void Update()
	{
		int side = Mathf.RoundToInt(Mathf.Sqrt(transform.childCount));
		int center = side / 2;
		for (int i = 0; i < side * side; i++)
		{
			int steps = Mathf.Abs(i % side - center) + Mathf.Abs(i / side - center);
			transform.GetChild(i).gameObject.SetActive(steps <= attackRange);
		}
	}
}
