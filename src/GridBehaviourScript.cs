/*
 * Builds the 9 × 12 grid of cells, names each one "grid_element_i_j" and stores its index. Column
 * i sits at x = -4.8 + 1.2i and row j at y = 6.0 − 1.2j, so cell (8,11) lies at (4.8, -7.2).
 */
using UnityEngine;

public class GridBehaviourScript : MonoBehaviour
{

	private float grid = 1.2f;
	private float initiateX = -4.8f;
	private float initiateY = 6.0f;
	/// <summary>
	/// These are counts, so the indices run from 0 to 8 and from 0 to 11.
	/// </summary>
	private int maxX = 9;
	private int maxY = 12;

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void SetGridElement ()
	{
		// create grid
		for (int i = 0; i < maxX; i++) {
			for (int j = 0; j < maxY; j++) {
				GameObject one_element = Instantiate (Resources.Load ("GridElement"), new Vector2 (initiateX + i * grid, initiateY - j * grid), transform.rotation) as GameObject;
				one_element.name = "grid_element_" + i + "_" + j;
				one_element.transform.parent = transform;
				one_element.GetComponent<GridElementScript> ().elem_coor = new Vector2Int (i, j);
			}
		}
	}
}
