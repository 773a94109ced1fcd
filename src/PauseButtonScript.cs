/*
 * A clickable pause button with a press animation. Each frame, Update first advances the scale
 * animation. It then checks whether a left click landed within 0.6 world units of the button's x
 * and y position. A hit restarts the animation and, unless the game is already paused, asks the
 * scene's controller to pause: GameControlScript in the "LevelMode" scene and
 * GameControlInfinityScript in any other scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseButtonScript : MonoBehaviour {

	private Vector3 currentCursorPos;
	private Vector3 inputPos;
	private Camera guiCamera;
	private float distance;

	public GameObject game_control;

	private float scale_speed_up = 0.04F;
	private float scale_speed_down = 0.02F;

	/// <summary>
	/// Animation state: "wait" idles, "pressed" grows by 0.04 per frame until x passes 1.4, then
	/// "back" shrinks by 0.02 per frame and snaps to 1.2 before returning to "wait".
	/// </summary>
	private string button_status = "wait";


	void Start () {
		guiCamera=GameObject.Find("MainCamera").GetComponent<Camera>();
	} 

	void Update () {

		if(button_status == "pressed"){
			transform.localScale = new Vector3(transform.localScale.x+scale_speed_up,transform.localScale.y+scale_speed_up,1.0F);
			if(transform.localScale.x > 1.4F){
				button_status = "back";
				transform.localScale = new Vector3(1.4F,1.4F,1.0F);
			}
		}

		if(button_status == "back"){
			transform.localScale = new Vector3(transform.localScale.x-scale_speed_down,transform.localScale.y-scale_speed_down,1.0F);
			if(transform.localScale.x < 1.2F){
				button_status = "wait";
				transform.localScale = new Vector3(1.2F,1.2F,1.0F);
			}
		}

		currentCursorPos = guiCamera.ScreenToWorldPoint( GetInputPosition() );

		inputPos=Camera.main.ScreenToWorldPoint(GetInputPosition());
		inputPos.z=0F;

		if (HasInput ()) {
			distance = Vector2.Distance (new Vector2(transform.position.x,transform.position.y),new Vector2(currentCursorPos.x,currentCursorPos.y));
			if(distance < 0.6F) {
				button_status = "pressed";

				if(!GlobalGameSettings.SharedInstance.game_paused){
					
					if(SceneManager.GetActiveScene().name == "LevelMode"){
						game_control.GetComponent<GameControlScript> ().PauseLevel ();
					} else {
						game_control.GetComponent<GameControlInfinityScript> ().PauseLevel ();
					}
				}
			}
		}

	}

	private bool HasInput()
	{
		return Input.GetMouseButtonDown(0);
	}

	public Vector3 GetInputPosition()
	{
		return Input.mousePosition;
	}


}
