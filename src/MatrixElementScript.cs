/*
 * An invisible trigger cell that records whether a block flagged for destruction is inside it. The
 * flag is set while an active cell holds such a "Blox" object, and cleared whenever any collider
 * leaves.
 */
using UnityEngine;

public class MatrixElementScript : MonoBehaviour {

	public bool element_checked = false;
	public bool element_active = true;
	private SpriteRenderer elem_sprite;

	void Start () {
		elem_sprite = this.GetComponent<SpriteRenderer> ();
		elem_sprite.color = new Color (1, 1, 1, 0);
	}
	
	void Update () {
		
	}
	private void OnTriggerStay2D (Collider2D collision)
	{
		if (collision.tag == "Blox" && element_active == true) {
			if (collision.GetComponent<BloxBehaviour> ().check_for_destroy == true) {
				element_checked = true;
			}
		}
	}

	private void OnTriggerExit2D (Collider2D collision)
	{
		element_checked = false;
	}
}
