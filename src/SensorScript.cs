/*
 * Flags contact when a trigger not tagged GridElement or MatrixElement enters; any exit clears the
 * flag.
 */
using UnityEngine;

public class SensorScript : MonoBehaviour {

	public bool isContact;

	void Start () {
		
	}

	void Update () {


	}

	void OnTriggerEnter2D(Collider2D collision){

		if(collision.tag != "GridElement" && collision.tag != "MatrixElement"){
			isContact = true;
		}

	}

	void OnTriggerExit2D(Collider2D collision){

		isContact = false;

	}

}
