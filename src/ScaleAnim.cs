/*
 * Makes the object pulse endlessly: local x and y scale grow by 0.005 per frame up to 0.8, then
 * shrink by 0.003 per frame down to 0.7, clamping at each turn.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour {


	private float scale_speed = 0.005F;
	private float scale_speed2 = 0.003F;
	private string scale_status = "up";

	void Start () {
		
	} 

	void Update () {

		if(scale_status == "up"){
			transform.localScale = new Vector3(transform.localScale.x+scale_speed,transform.localScale.y+scale_speed,transform.localScale.z);
		} else {
			transform.localScale = new Vector3(transform.localScale.x-scale_speed2,transform.localScale.y-scale_speed2,transform.localScale.z);
		}

		if(transform.localScale.x > 0.8F && scale_status == "up"){
			scale_status = "down";
			// The clamp also forces z to 1, while the per-frame steps keep z unchanged.
			transform.localScale = new Vector3(0.8F,0.8F,1.0F);
		}

		if(transform.localScale.x < 0.7F && scale_status == "down"){
			scale_status = "up";
			transform.localScale = new Vector3(0.7F,0.7F,1.0F);
		}


	}

}
