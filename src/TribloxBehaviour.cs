/*
 * Drives a falling piece made of three stacked elements. Start looks up the camera, controllers
 * and block container, draws three different element indices and keeps physics off until StartFall
 * places the piece at the top and enables it. Each unpaused frame, Update lowers the piece. A
 * click-drag moves it one grid cell sideways, a click without a drag rotates the elements, and a
 * downward touch swipe throws it down by impulse. Once the bottom sensor reports contact,
 * SplitIntoThree replaces the piece with three single blocks and tells the active controller to
 * check the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TribloxBehaviour : MonoBehaviour {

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

	/// <summary>
	/// Element indices into triblox_elements; SplitIntoThree places [0] one cell above the centre,
	/// [1] at the centre and [2] one cell below.
	/// </summary>
	public int[] elements = new int[3];

	private Rigidbody2D triblox_body;

	public SensorScript sensor_bottom;
	public SensorScript sensor_left;
	public SensorScript sensor_right;

	private GameControlScript game_control;
	private GameControlInfinityScript game_control_infinity;

	/// <summary>
	/// Delay in seconds between the bottom sensor's contact and the split.
	/// </summary>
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

	void Start () {
		guiCamera=GameObject.Find("MainCamera").GetComponent<Camera>();
		game_control = GameObject.Find ("GameControl").GetComponent<GameControlScript> ();
		game_control_infinity = GameObject.Find ("GameControl").GetComponent<GameControlInfinityScript> ();
		BloxContainer = GameObject.Find ("Bloxes").transform;
		triblox_body = GetComponent<Rigidbody2D> ();
		triblox_body.simulated = false;
		// Swipe threshold in pixels using integer arithmetic: 20% of screen height, so a 1920-high
		// screen gives 384.
		dragDistance = Screen.height * 20 / 100;

		// GenerateElementsList needs at least three kinds here, or its third draw has no
		// candidates to index.
		max_pics_blox = GlobalGameSettings.SharedInstance.current_triblox_elements;

		if(GlobalGameSettings.SharedInstance.current_set == 1){
			blox_name_set = "Blox";
		}
		if(GlobalGameSettings.SharedInstance.current_set == 2){
			blox_name_set = "BloxFruits";
		}

		// A GenerateDoubleItem, GenerateTripleItem, GenerateMultiItem or SetArrowItem call made
		// before Start is overwritten by this random draw, so those calls take effect only after
		// Start.
		GenerateElementsList ();
	} 
	
	// Update is called once per frame
	void Update () {

		if(!GlobalGameSettings.SharedInstance.game_paused){

			// Contact latches split_it, which stops the per-frame descent; the split itself waits
			// for split_timer below.
			if (sensor_bottom.isContact && !split_it) {
				split_it = true;
			} else {
				if (start_fall && !split_it) {
					// Descent is a fixed distance per frame taken from the global speed setting,
					// not scaled by deltaTime.
					transform.position = new Vector3 (transform.position.x, transform.position.y - GlobalGameSettings.SharedInstance.current_triblox_speed, 0.0F);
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
				// Remembers the snapped pointer x at press time; horizontal moves are measured
				// against it.
				prevPosition = GetGridCoor (currentCursorPos);
			}

			if (InputReleased () && start_fall) {
				mouse_left_button = false;

				// A release counts as a tap only if no grid move happened since the press and the
				// pointer is below world y 6.5.
				if (!mouse_move && currentCursorPos.y < 6.5F) {
					SpinElements ();
				}
			}

			if (mouse_left_button == true) {

				// Direction comes from the sign of this frame's horizontal mouse axis, while the
				// distance test uses the snapped pointer position.
				if (Input.GetAxis ("Mouse X") < 0.0F) {
					newPosition = GetGridCoor (currentCursorPos);
					// A move needs the snapped pointer to reach the next cell; 1.2 × 0.98 = 1.176
					// leaves room for float error in the snapped positions.
					if (Mathf.Abs(prevPosition.x - newPosition.x) >= (grid*0.98F)) {
						
						potentialPosition = new Vector3 (transform.position.x - grid, transform.position.y, transform.position.z);
						// With grid width 4, width_blox_restrict is 4.9, so x can step through 0,
						// ±1.2 up to ±4.8 but not ±6.0; the move is also refused while the left
						// sensor reports contact.
						if (potentialPosition.x >= -width_blox_restrict && potentialPosition.x < transform.position.x && !sensor_left.isContact) {
							transform.position = potentialPosition;
							mouse_move = true;
							// Resetting the reference makes each further 1.2 of snapped pointer
							// travel produce one more step.
							prevPosition = newPosition;
						}
					}
				}

				if (Input.GetAxis ("Mouse X") > 0.0F) {
					newPosition = GetGridCoor (currentCursorPos);
					if (Mathf.Abs(prevPosition.x - newPosition.x) >= (grid*0.98F)) {
						potentialPosition = new Vector3 (transform.position.x + grid, transform.position.y, transform.position.z);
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

					// Screen y grows upward, so a negative y difference larger than dragDistance
					// since the touch began is a downward swipe.
					if((touch_dir.y < 0.0F) && (Mathf.Abs(touch_dir.y) > dragDistance) && start_fall){

						mouse_move = true;
						// Clearing start_fall ends the per-frame descent and the mouse handling,
						// leaving physics to carry the piece after the downward impulse.
						start_fall = false;
						triblox_body.AddForce(new Vector2(0f,-40.0f), ForceMode2D.Impulse);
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
	/// Draws three distinct indices: the first from all kinds, the second from the kinds left after
	/// removing the first, and the third from those left after removing both. Example with 6 kinds:
	/// the first is 2, giving list {0,1,3,4,5}; index 3 picks 4, leaving {0,1,3,5} for the third
	/// draw.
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

	private void RefreshElementsPictures(){

		element1.sprite = triblox_elements [elements [0]];
		element2.sprite = triblox_elements [elements [1]];
		element3.sprite = triblox_elements [elements [2]];

	}

	private void SpinElements () {
		// Rotates by one slot: [a, b, c] becomes [c, a, b], so the bottom element moves to the
		// top.
		int last = elements [2];
		int zero_element = elements [0];
		int first = elements [1];

		elements [0] = last;
		elements [1] = zero_element;
		elements [2] = first;

		RefreshElementsPictures ();
	}

	private void SplitIntoThree(){

		// Removes the piece's Rigidbody2D, then spawns three blocks from the chosen set's resource
		// at the centre and one cell above and below it, each parented under the Bloxes container.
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

		// Only one of the two controller references found in Start is used, chosen by the scene
		// name.
		if(SceneManager.GetActiveScene().name == "LevelMode"){
			game_control.PrepareForCheckGrid ();
		} else {
			game_control_infinity.PrepareForCheckGrid ();
		}

		Destroy (this.gameObject);


	}

	/// <summary>
	/// Snaps x to the nearest multiple of grid and takes y from the piece itself. Example: x 2.0 →
	/// 2.0 / 1.2 ≈ 1.67 → rounds to 2 → 2.4.
	/// </summary>
	private Vector3 GetGridCoor(Vector3 current_coor){

		return new Vector3 (Mathf.Round (current_coor.x / grid) * grid, transform.position.y, 0.0F);

	}

	//Move Triblox
	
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

	/// <summary>
	/// Depends on triblox_body, which Start fetches. Places the piece at (0, 10), enables physics
	/// and the per-frame descent, and draws it above sprites with lower sorting orders. It also
	/// sets the horizontal bound from the grid width, so a width of 4 gives 4 × 1.2 + 0.1 = 4.9.
	/// </summary>
	public void StartFall(){
		transform.position = new Vector3 (0.0F, 10.0F, 0.0F);
		start_fall = true;
		triblox_body.simulated = true;
		elem_base.sortingOrder = 2;
		element1.sortingOrder = 3;
		element2.sortingOrder = 3;
		element3.sortingOrder = 3;
		width_blox_restrict = GlobalGameSettings.SharedInstance.current_grid_width * grid + 0.1F;
		this.name = "CurrentTriblox";
	}

	/// <summary>
	/// The top two slots share item_number and the bottom slot gets a different kind; item 3 with 6
	/// kinds gives [3, 3, one of 0, 1, 2, 4, 5].
	/// </summary>
	public void GenerateDoubleItem(int item_number){
		elements [0] = item_number;
		elements [1] = item_number;
		List<int> restricted_list2 = new List<int> ();
		for(int i=0;i<max_pics_blox;i++){
			if (i != item_number) {
				restricted_list2.Add (i);
			}
		}
		elements [2] = restricted_list2[Random.Range (0, max_pics_blox-1)];
		RefreshElementsPictures ();
	}

	public void GenerateTripleItem(int item_number){
		elements [0] = item_number;
		elements [1] = item_number;
		elements [2] = item_number;
		RefreshElementsPictures ();
	}

	/// <summary>
	/// The top slot is random, the bottom slot is another kind and the middle slot is fixed at
	/// index 11, so triblox_elements needs at least twelve sprites.
	/// </summary>
	public void GenerateMultiItem(){
		elements [0] = Random.Range (0, max_pics_blox);
		List<int> restricted_list2 = new List<int> ();
		for(int i=0;i<max_pics_blox;i++){
			if (i != elements [0]) {
				restricted_list2.Add (i);
			}
		}
		elements [2] = restricted_list2[Random.Range (0, max_pics_blox-1)];
		elements [1] = 11;
		RefreshElementsPictures ();
	}

	/// <summary>
	/// The bottom slot uses an index offset past the element kinds; with 6 kinds and item 2,
	/// elements become [2, 2, 9].
	/// </summary>
	public void SetArrowItem(int item_number){
		elements [0] = item_number;
		elements [1] = item_number;
		elements [2] = item_number + (GlobalGameSettings.SharedInstance.current_triblox_elements+1);
		RefreshElementsPictures ();
	}

	void OnGUI () {

	}
		

}
