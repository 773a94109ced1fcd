/*
 * Gives the object's Rigidbody2D an upward impulse every few seconds, at an interval drawn once at
 * start from 4 to 6.8 seconds.
 */
using UnityEngine;
using System;

public class ObjectsIdleAnimate : MonoBehaviour {

	void Start () {
		stopTimeAnim = UnityEngine.Random.Range(4.0F, 6.8F);
		timerAnim = stopTimeAnim;
	}
	
	void Update () {

		timerAnim -= Time.deltaTime;

		if(timerAnim <= 0.0F){
			timerAnim = stopTimeAnim;
			gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0f, 4.0f), ForceMode2D.Impulse);
		}
	}

	private float stopTimeAnim = 2.4F;
	private float timerAnim;

}
