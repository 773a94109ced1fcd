/*
 * Tutorial version of the falling three-element piece, driven by the tutorial controller's
 * current_game_tip counter. It moves, rotates, drops and splits like the regular piece, but each
 * control unlocks with the tip number: dragging from tip 1, tap-rotation from tip 2 and swipe-drop
 * from tip 3. While fewer than four tips have been shown, the piece spawns low, and on reaching y
 * 4 ShowTip raises the counter and holds the descent. Doing the taught action starts a 0.8 second
 * timer, after which the piece falls on without further tips.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TribloxTutorialBehaviour : MonoBehaviour {

	private Vector3 currentCursorPos;
	private Vector3 inputPos;

	public List<Sprite> triblox_elements = new List<Sprite>();

	public SpriteRenderer elem_base;
	public SpriteRenderer element1;
	public SpriteRenderer element2;
	public SpriteRenderer element3;

	private float grid = 1.2F;

	private Vector3 prevPosition;
	private Vector3 newPosition;
	private Vector3 potentialPosition;

	private float width_blox_restrict = 4.9F;

	private Camera guiCamera;

	private bool mouse_left_button;
	private bool mouse_move;

	public int[] elements = new int[3];

	private Rigidbody2D triblox_body;

	public SensorScript sensor_bottom;
	public SensorScript sensor_left;
	public SensorScript sensor_right;

	private GameTutorialScript game_control;

	private float split_timer = 0.02F;

	private Transform BloxContainer;

	private Vector2 fp;   //First touch position
	private Vector2 lp;   //Last touch position
	private Vector2 touch_dir;
	private float dragDistance;
	private bool start_fall;
	private bool split_it;

	private int max_pics_blox = 6;
	private string blox_name_set = "Blox";

	public TutorialFingerScript finger;
	/// <summary>
	/// True while a tip is on screen; it holds the per-frame descent until the release timer runs
	/// out.
	/// </summary>
	private bool waiting_action;
	/// <summary>
	/// Seconds left, after the taught action, before the piece resumes falling; ShowTip sets it to
	/// 0.8.
	/// </summary>
	private float goto_next_tip_timer;
	private bool go_next_tip;
	/// <summary>
	/// Set once the release timer ends, so this piece never shows a second tip.
	/// </summary>
	private bool tip_showed;

	void Start () {
		guiCamera=GameObject.Find("MainCamera").GetComponent<Camera>();
		game_control = GameObject.Find ("GameControl").GetComponent<GameTutorialScript> ();
		BloxContainer = GameObject.Find ("Bloxes").transform;
		triblox_body = GetComponent<Rigidbody2D> ();
		triblox_body.simulated = false;
		// Swipe threshold in pixels using integer arithmetic; a 1080-high screen gives 1080 × 20 /
		// 100 = 216.
		dragDistance = Screen.height * 20 / 100;
		// At least three kinds are needed, or the third draw in GenerateElementsList has no
		// candidates to index.
		max_pics_blox = GlobalGameSettings.SharedInstance.current_triblox_elements;
		GenerateElementsList ();
	} 

	// Update is called once per frame
	void Update () {

		if(!GlobalGameSettings.SharedInstance.game_paused){

			if (go_next_tip) {
				// Counts down only after the taught action; on expiry the hold lifts and
				// tip_showed blocks further tips for this piece.
				goto_next_tip_timer -= Time.deltaTime;
				if (goto_next_tip_timer <= 0.0F) {
					waiting_action = false;
					go_next_tip = false;
					tip_showed = true;
				}
			}


			if (sensor_bottom.isContact && !split_it) {
				// Contact while the piece is still above y 8, close to the spawn height of 10,
				// ends the tutorial level instead of splitting.
				if(transform.position.y > 8.0F){
					
					GameObject.Find ("GameControl").GetComponent<GameTutorialScript> ().ShowLevelEndScreen ();

				} else {
					split_it = true;
				}
			} else {
				if (start_fall && !split_it && !waiting_action) {
					transform.position = new Vector3 (transform.position.x, transform.position.y - GlobalGameSettings.SharedInstance.current_triblox_speed, 0.0F);
					// A tip fires on the first descent frame at or below y 4; with fewer than four
					// tips done, StartFall spawns the piece at y 4, so the tip shows at once.
					if ((transform.position.y <= 4.0F) && !tip_showed && game_control.current_game_tip < 4) {
						ShowTip ();
					}
				}
			}

			currentCursorPos = guiCamera.ScreenToWorldPoint( GetInputPosition() );

			inputPos=Camera.main.ScreenToWorldPoint(GetInputPosition());
			inputPos.z=0F;

			if (split_it) {
				split_timer -= Time.deltaTime;
				if (split_timer <= 0.0F) {
					SplitIntoThree ();
				}
			} 

			if (HasInput () && start_fall) {
				mouse_left_button = true;
				mouse_move = false;
				prevPosition = GetGridCoor (currentCursorPos);
			}

			if (InputReleased () && start_fall) {
				mouse_left_button = false;

				if (!mouse_move && currentCursorPos.y < 6.5F) {
					// Tap-rotation stays locked until the second tip has been shown.
					if (game_control.current_game_tip > 1) {
						SpinElements ();
					}
				}
			}

			// Horizontal dragging unlocks with the first tip; during that tip, simply pressing
			// counts as the taught action, before any move.
			if (mouse_left_button == true && game_control.current_game_tip > 0) {

				if (game_control.current_game_tip == 1 && waiting_action) {
					game_control.TutorialText.text = "";
					go_next_tip = true;
					finger.HideSprite ();
				}

				if (Input.GetAxis ("Mouse X") < 0.0F) {
					newPosition = GetGridCoor (currentCursorPos);
					// Example: the press snapped to x 0 and the pointer now snaps to −1.2, so the
					// difference of 1.2 passes the 1.176 threshold and the piece steps one cell
					// left if the bound and left sensor allow it.
					if ((Mathf.Abs (prevPosition.x - newPosition.x) >= (grid * 0.98F))) {
						
						potentialPosition = new Vector3 (transform.position.x - grid, transform.position.y, transform.position.z);

						if (potentialPosition.x >= -width_blox_restrict && potentialPosition.x < transform.position.x && !sensor_left.isContact) {
							transform.position = potentialPosition;
							mouse_move = true;
							prevPosition = newPosition; 
						}
					}
				}

				if (Input.GetAxis ("Mouse X") > 0.0F) {
					newPosition = GetGridCoor (currentCursorPos);
					if (Mathf.Abs (prevPosition.x - newPosition.x) >= (grid * 0.98F)) {
						potentialPosition = new Vector3 (transform.position.x + grid, transform.position.y, transform.position.z);
 						// With grid width 4 the bound is 4.9, so the rightmost reachable x is 4.8.
 						if (potentialPosition.x <= width_blox_restrict && potentialPosition.x > transform.position.x && !sensor_right.isContact) {
							transform.position = potentialPosition;
							mouse_move = true;
							prevPosition = newPosition; 
						}
					}
				}
			}

			//Touch screen

			if (Input.touchCount > 0) {

				Touch touch = Input.GetTouch (0);

				switch (touch.phase) {

				case TouchPhase.Began:
					fp = touch.position;
					break;

				case TouchPhase.Moved:

					touch_dir = touch.position - fp;

					// Swipe-drop unlocks at tip 3; it throws the piece down by impulse and clears
					// start_fall, which stops the per-frame descent and the mouse handling.
					if((touch_dir.y < 0.0F) && (Mathf.Abs(touch_dir.y) > dragDistance) && start_fall && game_control.current_game_tip > 2){

						mouse_move = true;
						start_fall = false;
						triblox_body.AddForce(new Vector2(0f,-40.0f), ForceMode2D.Impulse);

						// During tip 3 the swipe itself is the taught action.
						if (game_control.current_game_tip == 3 && waiting_action) {
							game_control.TutorialText.text = "";
							go_next_tip = true;
							finger.HideSprite ();
						}
					}
					break;

				case TouchPhase.Ended:
					lp = touch.position;  
					break;
				}

			}
		
		}
	}

	/// <summary>
	/// Advances the shared tip counter, holds the piece, passes the new tip number to the finger
	/// and arms the 0.8 second release timer. That timer starts counting only once the taught
	/// action sets go_next_tip. The text for tips 1 to 4 is chosen by gameLanguage 0, 1 or 2; any
	/// other value leaves the previous text in place.
	/// </summary>
	private void ShowTip(){

			game_control.current_game_tip++;
			waiting_action = true;
			finger.ResetFinger (game_control.current_game_tip);
			goto_next_tip_timer = 0.8F;

			if (game_control.current_game_tip == 1) {
				if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
					game_control.TutorialText.text = "Tap screen and drag your finger to move block left or right";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
					game_control.TutorialText.text = "Коснитесь экрана и перетаскивайте палец, для сдвига блока влево или вправо";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
					game_control.TutorialText.text = "按住并拖动你的手指来控制方块左右移动";
				}
			}

			if (game_control.current_game_tip == 2) {
				if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
					game_control.TutorialText.text = "Tap screen to change pictures order";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
					game_control.TutorialText.text = "Коснитесь экрана для изменения порядка картинок";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
					game_control.TutorialText.text = "点击屏幕来改变方块顺序";
				}
			}

			if (game_control.current_game_tip == 3) {
				if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
					game_control.TutorialText.text = "Swipe down to drop the block";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
					game_control.TutorialText.text = "Проведите пальцем вниз, чтобы уронить блок";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
					game_control.TutorialText.text = "向下滑动来加速方块下降";
				}
			}

			if (game_control.current_game_tip == 4) {
				if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
					game_control.TutorialText.text = "Combine the same blocks of 3 or more in any direction";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
					game_control.TutorialText.text = "Соберите 3 или более одинаковых блоков в любом направлении";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
					game_control.TutorialText.text = "以任何方向组合三个或更多相同的方块";
				}
			}

	}

	/// <summary>
	/// Uses the same distinct three-way draw as the regular piece. Example with 4 kinds: the first
	/// is 1, the second comes from {0,2,3}, and the third from the two kinds left.
	/// </summary>
	private void GenerateElementsList(){
		elements [0] = Random.Range (0, max_pics_blox);
		List<int> restricted_list = new List<int> ();
		for(int i=0;i<max_pics_blox;i++){
			if (i != elements [0]) {
				restricted_list.Add (i);
			}
		}

		elements [1] = restricted_list[Random.Range (0, max_pics_blox-1)];
		List<int> restricted_list2 = new List<int> ();
		for(int i=0;i<max_pics_blox;i++){
			if (i != elements [0] && i != elements [1]) {
				restricted_list2.Add (i);
			}
		}
		elements [2] = restricted_list2[Random.Range (0, max_pics_blox-2)];

		RefreshElementsPictures ();
	}

	/// <summary>
	/// Indices map straight into triblox_elements; element1 shows elements[0], which becomes the
	/// top block after the split.
	/// </summary>
	private void RefreshElementsPictures(){

		element1.sprite = triblox_elements [elements[0]];
		element2.sprite = triblox_elements [elements[1]];
		element3.sprite = triblox_elements [elements[2]];

	}

	/// <summary>
	/// Spawns blocks one cell below the centre (elements[2]), at it (elements[1]) and above it
	/// (elements[0]), parents them under the Bloxes container, then has the tutorial controller
	/// check the grid before this piece is destroyed.
	/// </summary>
	private void SplitIntoThree(){
		
		Destroy (triblox_body);

		GameObject blox1 = Instantiate (Resources.Load (blox_name_set), new Vector2 (transform.position.x, transform.position.y - grid), transform.rotation) as GameObject;
		blox1.name = "Blox";
		blox1.GetComponent<BloxBehaviour> ().InitializeBlox (elements [2]);
		blox1.transform.parent = BloxContainer;

		GameObject blox2 = Instantiate (Resources.Load (blox_name_set), new Vector2 (transform.position.x, transform.position.y), transform.rotation) as GameObject;
		blox2.name = "Blox";
		blox2.GetComponent<BloxBehaviour> ().InitializeBlox (elements [1]);
		blox2.transform.parent = BloxContainer;

		GameObject blox3 = Instantiate (Resources.Load (blox_name_set), new Vector2 (transform.position.x, transform.position.y + grid), transform.rotation) as GameObject;
		blox3.name = "Blox";
		blox3.GetComponent<BloxBehaviour> ().InitializeBlox (elements [0]);
		blox3.transform.parent = BloxContainer;

		game_control.PrepareForCheckGrid ();

		Destroy (this.gameObject);


	}

	private Vector3 GetGridCoor(Vector3 current_coor){

		// Example: pointer x −0.5 → −0.417 → rounds to 0 → snapped x 0; y is the piece's own y, so
		// only x matters to the drag test.
		return new Vector3 (Mathf.Round (current_coor.x / grid) * grid, transform.position.y, 0.0F);

	}

	//Move Triblox

	public void StartFall(){
		
		// After the first four tips the piece starts at the normal height of 10; before that it
		// starts at y 4 so its tip appears immediately.
		if (game_control.current_game_tip > 3) {
			transform.position = new Vector3 (0.0F, 10.0F, 0.0F);
		} else {
			transform.position = new Vector3 (0.0F, 4.0F, 0.0F);
		}
		start_fall = true;
		triblox_body.simulated = true;
		elem_base.sortingOrder = 2;
		element1.sortingOrder = 3;
		element2.sortingOrder = 3;
		element3.sortingOrder = 3;
		// Grid width 3 gives 3.7, allowing x up to ±3.6.
		width_blox_restrict = GlobalGameSettings.SharedInstance.current_grid_width * grid + 0.1F;
		this.name = "CurrentTriblox";
	}

	private void SpinElements () {
		// During the second tip a rotation is the taught action and starts the release timer.
		if(game_control.current_game_tip == 2 && waiting_action){
			game_control.TutorialText.text = "";
			go_next_tip = true;
			finger.HideSprite ();
		}

		// Rotation: [a, b, c] becomes [c, a, b].
		int last = elements [2];
		int zero_element = elements [0];
		int first = elements [1];

		elements [0] = last;
		elements [1] = zero_element;
		elements [2] = first;

		RefreshElementsPictures ();
	}

	//Input
	private bool HasInput ()
	{
		return Input.GetMouseButtonDown (0);
	}

	private bool InputReleased ()
	{
		return Input.GetMouseButtonUp (0);
	}

	public Vector3 GetInputPosition ()
	{
		return Input.mousePosition;
	}

}
