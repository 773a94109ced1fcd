/*
 * Runs the tutorial level. It releases falling pieces, scans the grid for runs of three blocks of
 * the same type, and clears them. Update drives everything through countdown timers.
 * PrepareForCheckGrid arms a 0.2 s delay before CheckGridForDestroyBlocks runs. That scan
 * registers matched cells through GlobalGameSettings.AddBlox. StartDestroyBloxes then either waits
 * for the blocks to settle and scans again, or releases the waiting piece and spawns the next.
 * Cells are found by the name "grid_element_x_y" that GridBehaviourScript gives them. A clear
 * while current_game_tip is 4 ends the level after two seconds, and a click then loads the level
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameTutorialScript : MonoBehaviour
{

	/// <summary>
	/// These are the highest valid indices, not counts: the grid has columns 0 to 8 and rows 0 to
	/// 11, and CheckNearBloxType rejects anything outside them.
	/// </summary>
	private int maxX = 8;
	private int maxY = 11;

	[HideInInspector]
	public List<Vector2> blox_for_destroy = new List<Vector2> ();
	/// <summary>
	/// Only the value 4 matters here: a clear while it is 4 starts the level-end countdown.
	/// </summary>
	public int current_game_tip = 0;
	private Transform GameGrid;
	private Transform Bloxes;
	private float prepare_to_level_end_timer = 2.0f;
	/// <summary>
	/// Stays "not" until the tutorial is completed, and only "completed" lets a click leave the
	/// scene.
	/// </summary>
	private string level_end = "not";
	public GameObject current_triblox;
	/// <summary>
	/// This is the delay before the first piece is released.
	/// </summary>
	private float start_tutorial_timer = 0.5f;
	private bool game_started = false;
	private float check_grid_timer = 0f;
	private bool check_grid = false;
	private float wait_for_blox_timer = 0f;
	private bool wait_for_blox_down = false;
	private bool prepare_to_level_end = false;

	public AudioClip crash_sound;
	public AudioClip delete_sound;
	public Text TutorialText;
	public GameObject TutorialNoticeText;
	public Camera MainCamera;
	public Camera GUICamera;
	public CanvasScaler GUICanvas;

	void Start ()
	{
		// GameGrid parents the cells that are scanned, and Bloxes parents the physical blocks
		// whose velocities decide when the grid has settled.
		GameGrid = GameObject.Find ("GameGrid").transform;
		Bloxes = GameObject.Find ("Bloxes").transform;

		// Sets the shared piece parameters for the tutorial before the first piece is spawned.
		GlobalGameSettings.SharedInstance.current_triblox_elements = 5;
		GlobalGameSettings.SharedInstance.current_grid_width = 4;
		GlobalGameSettings.SharedInstance.current_triblox_speed = 0.04f;
			
		// The first piece is created here but only released by Update once start_tutorial_timer
		// runs out.
		AddTriblox ();

		// PauseLevel sets the global time scale to 0, so it is restored on entry.
		Time.timeScale = 1;
		TutorialNoticeText.SetActive (false);

		// This is integer division, so it is true when the height is at least twice but under
		// three times the width: 2160/1080 and 2340/1080 both give 2, while 1920/1080 gives 1.
		if (Screen.height / Screen.width == 2) {
			FitScreen ();
		}
	}

	void Update ()
	{
		// When this countdown, started by StartDestroyBloxes, runs out, the game pauses and the
		// completion text is shown for language 0, 1 or 2.
		if (prepare_to_level_end) {
			prepare_to_level_end_timer -= Time.deltaTime;
			if (prepare_to_level_end_timer <= 0) {
				prepare_to_level_end = false;
				PauseLevel ();
				if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
					TutorialText.text = "well done!";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
					TutorialText.text = "хорошо!";
				}
				if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
					TutorialText.text = "干得不错！";
				}
				TutorialNoticeText.SetActive (true);
				level_end = "completed";
			}
		}

		// Clicks are still read after the pause, because a time scale of 0 stops only the
		// deltaTime timers.
		if (Input.GetMouseButtonDown (0)) {
			if (level_end != "not") {
				if (level_end == "completed") {
					SceneManager.LoadScene ("LevelMode");
				}
			}
		}

		// After the start delay, the game is unpaused and the piece named "TribloxNext" is
		// released. A new piece is then spawned and takes that name, which is why the lookup comes
		// first.
		if (!game_started) {
			start_tutorial_timer -= Time.deltaTime;
			if (start_tutorial_timer <= 0) {
				GlobalGameSettings.SharedInstance.game_paused = false;
				AudioListener.volume = 1f;
				game_started = true;
				GameObject.Find ("TribloxNext").GetComponent<TribloxTutorialBehaviour> ().StartFall ();
				AddTriblox ();
			}
		}

		if (check_grid) {
			check_grid_timer -= Time.deltaTime;
			if (check_grid_timer <= 0) {
				check_grid = false;
				CheckGridForDestroyBlocks ();
			}
		}
		// The first check comes after 1 s, then every 0.2 s until nothing moves vertically. The
		// rescan then lets blocks that dropped into new positions form further matches.
		if (wait_for_blox_down) {
			wait_for_blox_timer -= Time.deltaTime;
			if (wait_for_blox_timer <= 0) {
				if (IsAllBloxesDown ()) {
					wait_for_blox_down = false;
					CheckGridForDestroyBlocks ();
				} else {
					wait_for_blox_timer = 0.2f;
				}
			}
		}
	}

	// some function for preparation to grid checking
	public void PrepareForCheckGrid ()
	{
		check_grid_timer = 0.2f;
		check_grid = true;

	}

	/// <summary>
	/// Returns true when no child of Bloxes has vertical velocity, including when there are no
	/// children. Each child needs a Rigidbody2D.
	/// </summary>
	private bool IsAllBloxesDown ()
	{
		bool all_down = true;
		foreach (Transform one_blox in Bloxes) {
			if (one_blox.GetComponent<Rigidbody2D> ().velocity.y != 0) {
				all_down = false;
				break;
			}
		}
		return all_down;
	}

	// some function for checking all grid elements and find 3 blox elements of the same type in line 
	public void CheckGridForDestroyBlocks ()
	{
		blox_for_destroy.Clear ();
		GridElementScript zero_element = GameObject.Find ("grid_element_0_0").GetComponent<GridElementScript> ();
		bool zero_add = false;
		// A filled cell (type above -1) is tested first as the middle of a vertical, diagonal,
		// horizontal or other diagonal run, then as the end of a run in eight directions. With
		// else-if, each cell is added at most once per scan. For example, with equal types at
		// (2,5), (2,6) and (2,7), the middle matches on (0,±1), (2,5) on (0,1) and (0,2), and
		// (2,7) on (0,-1) and (0,-2).
		foreach (Transform one_element in GameGrid) {
			GridElementScript single_element = one_element.GetComponent<GridElementScript> ();
			if (single_element.blox_type > -1) {
				if (CheckBlox (single_element.elem_coor, new Vector2Int (0, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (0, 1), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (1, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (-1, 1), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (-1, 0), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (1, 0), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (-1, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (1, 1), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (0, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (0, -2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (1, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (2, -2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (1, 0), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (2, 0), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (1, 1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (2, 2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (0, 1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (0, 2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (-1, 1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (-2, 2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (-1, 0), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (-2, 0), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				} else if (CheckBlox (single_element.elem_coor, new Vector2Int (-1, -1), single_element.blox_type) && CheckBlox (single_element.elem_coor, new Vector2Int (-2, -2), single_element.blox_type)) {
					SetGridElement (single_element.elem_coor);
					single_element.check_for_destroy = true;
				}


			}
		}

		if (blox_for_destroy.Count >= 2) {
			if (zero_add) {
				SetGridElement (zero_element.elem_coor);
				zero_element.check_for_destroy = true;
			}
		}
		// Runs whether or not anything matched, because StartDestroyBloxes decides between
		// clearing and releasing the next piece.
		StartDestroyBloxes ();
	}

	// destroy 3 or more bloxes
	private void StartDestroyBloxes ()
	{
		// A count above zero from DestroyBlox means blocks were removed, so the code waits 1 s for
		// the rest to settle and then rescans. Otherwise the chain is over: the combo multiplier
		// resets, the current piece falls and a new one is spawned.
		if (GlobalGameSettings.SharedInstance.DestroyBlox () > 0) {
			wait_for_blox_down = true;
			wait_for_blox_timer = 1f;
			GetComponent<AudioSource> ().PlayOneShot (crash_sound);
			if (this.current_game_tip == 4) {
				this.prepare_to_level_end = true;
			}
		} else {
			// start fall new blox
			GlobalGameSettings.SharedInstance.combo_multiply = 0;
			current_triblox.GetComponent<TribloxTutorialBehaviour> ().StartFall ();
			AddTriblox ();
		}
	}

	public void ShowLevelEndScreen ()
	{
		// Removes every block before showing the rule that overflowing the grid fails the level.
		foreach (Transform one_blox in Bloxes) {
			Destroy (one_blox.gameObject);
		}
		if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
			TutorialText.text = "If the blocks go beyond the grid the level will be failed";
		}
		if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
			TutorialText.text = "Если блоки выходят за пределы сетки, уровень будет проигран";
		}
		if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
			TutorialText.text = "如果方块超出最上面的边线，当前关卡将会失败";
		}
	}

	// set tutorial element in element grid
	private void SetGridElement (Vector2Int s_coor)
	{
		// Registers the cell with the shared settings and records its position in the scene.
		GlobalGameSettings.SharedInstance.AddBlox (s_coor);
		Vector3 elem_pos = GameObject.Find ("grid_element_" + s_coor.x + "_" + s_coor.y).transform.position;
		blox_for_destroy.Add (new Vector2 (elem_pos.x, elem_pos.y));
	}

	// play the delete sound
	public void DeleteBlox ()
	{
		GetComponent<AudioSource> ().PlayOneShot (delete_sound);
	}

	// check grid
	private bool CheckBlox (Vector2Int blox_coor, Vector2Int blox_delta, int blox_type)
	{
		// Adds the offset to the coordinate, so (3,4) with (1,-1) is checked as (4,3).
		return CheckNearBloxType (new Vector2Int (blox_coor.x + blox_delta.x, blox_coor.y + blox_delta.y), blox_type);
	}

	private bool CheckNearBloxType (Vector2Int blox_coor, int blox_type)
	{
		bool check_result = false;
		// A cell off the grid counts as no match, so runs that would reach past an edge never
		// match, and Find is never asked for a cell that does not exist.
		if (blox_coor.x < 0 || blox_coor.y < 0 || blox_coor.x > maxX || blox_coor.y > maxY) {
			return false;
		}
		GridElementScript single_element = GameObject.Find ("grid_element_" + blox_coor.x + "_" + blox_coor.y).GetComponent<GridElementScript> ();
		if (single_element.blox_type == blox_type || single_element.blox_type == 11) {
			// blox_type == 11 => mixed Triblox
			check_result = true;
		}
		return check_result;
	}

	private void AddTriblox ()
	{
		// Spawns the tutorial piece at a fixed point above the grid and names it "TribloxNext" so
		// that Update can find it.
		current_triblox = Instantiate (Resources.Load ("TribloxTutorial"), new Vector2 (-4.5f, 8.8f), transform.rotation) as GameObject;
		current_triblox.name = "TribloxNext";
	}

	public void PauseLevel ()
	{
		// Freezing time also stops every deltaTime countdown in Update.
		Time.timeScale = 0;
		GlobalGameSettings.SharedInstance.game_paused = true;
	}

	private void FitScreen ()
	{
		// On tall screens, both cameras show a larger area and move up 2 units, and the canvas
		// scales mostly by height.
		MainCamera.orthographicSize = 11f;
		GUICamera.orthographicSize = 11f;
		MainCamera.transform.position = new Vector3 (0, 2f, -10);
		GUICamera.transform.position = new Vector3 (0, 2f, -10);
		GUICanvas.matchWidthOrHeight = 0.9f;
	}
}
