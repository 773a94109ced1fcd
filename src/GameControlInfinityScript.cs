/*
 * Runs the endless mode of a falling-block match game on a 9-by-12 grid of cells that are looked
 * up by name as grid_element_x_y. Start finds the scene objects, hides every column except the
 * three centre ones and spawns the first triblox. Update then drives each timed step: the first
 * drop, the speed ramp, the column reveal, the delayed match checks and the score count-up.
 * PrepareForCheckGrid arms a 0.2 s delay before CheckGridForDestroyBlocks runs. Each pass that
 * clears blocks waits for falling blocks to stop and then checks again, so a chain repeats until a
 * pass clears nothing. That last pass drops the waiting triblox, spawns the next one and starts
 * paying the chain's points into the total, whose thresholds raise the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameControlInfinityScript : MonoBehaviour
{
	/// <summary>
	/// Colours for the speed label, indexed by current_speed - 1, so UpdateSpeedSprite needs at
	/// least four entries once the speed reaches 4.
	/// </summary>
	public List<Color> speed_sprites = new List<Color>();

	Text SpeedRateText;

	/// <summary>
	/// Inclusive upper cell indices: columns run 0..8 and rows 0..11, matching the 9 by 12 loop in
	/// PrepareGrid.
	/// </summary>
	private int maxX = 8;
	private int maxY = 11;

	private Transform GameGrid;
	private Transform Bloxes;

	/// <summary>
	/// When check_grid is set, Update counts this down and then runs CheckGridForDestroyBlocks
	/// once.
	/// </summary>
	private float check_grid_timer;
	private bool check_grid;

	/// <summary>
	/// After a clearing pass, Update waits 1 s, then polls IsAllBloxesDown every 0.2 s until every
	/// block has stopped, and only then checks the grid again.
	/// </summary>
	private float wait_for_blox_timer;
	private bool wait_for_blox_down;

	/// <summary>
	/// total_score is the shown, banked score; current_score collects the points of the running
	/// chain until the chain ends.
	/// </summary>
	private int total_score;
	private int current_score;
	private Text TotalScore;

	/// <summary>
	/// Set for 1 s when a chain ends; Update only counts it down.
	/// </summary>
	private float show_score_timer;
	private bool show_score;

	private bool game_started = false;

	//START SPINNING
	private float stopTimeIdle = 0.05f;
	/// <summary>
	/// The triblox spawned by AddTriblox that waits to be dropped; CheckGridForDestroyBlocks
	/// releases it when a chain ends.
	/// </summary>
	public GameObject current_triblox;
	public GameObject LevelEndScreen;

	/// <summary>
	/// Count-up state: total_score_spini is what is still to be paid into total_score,
	/// score_to_spini is the step per tick, and timerIdle counts down to the next tick.
	/// </summary>
	private bool startSpini;
	private int score_to_spini;
	private int total_score_spini;
	private float timerIdle;
	/// <summary>
	/// Goes from 1 to 9 through CountScore, one step per finished count-up.
	/// </summary>
	private int current_inf_level = 1;

	public AudioClip crash_sound;
	public AudioClip delete_sound;
	public AudioClip score_counter_sound;
	public AudioClip inf_level_up_sound;

	/// <summary>
	/// current_triblox_speed grows by 0.01 only while it is below this cap, so starting from 0.03
	/// it can grow at most four times.
	/// </summary>
	private float max_blox_speed = 0.07f;
	/// <summary>
	/// The speed level from 1 to 4 shown as x1..x4. Time raises it, and a combo of two or more
	/// lowers it.
	/// </summary>
	private int current_speed = 1;

	/// <summary>
	/// The column-reveal animation that RefreshGrid starts and Update steps, one row per 0.2 s.
	/// </summary>
	private bool is_grid_refresh;
	private float show_grid_timer;
	private int current_grid_row;

	//SPEED BUTTON
	private float speed_timer;
	/// <summary>
	/// speed_timer restarts from this value after each speed step and after each combo slowdown.
	/// </summary>
	private float speed_stop_time;
	private Image ProgressBar;

	public ComboBonusScript combo_bonus;

	/// <summary>
	/// Name of the prefab that AddTriblox loads with Resources.Load. Start picks it from
	/// current_set 1 or 2, and any other set keeps this default.
	/// </summary>
	private string triblox_name_set = "Triblox";

	/// <summary>
	/// Set by UnpauseLevel on the first frame, so the first triblox falls start_timer seconds after
	/// the game begins.
	/// </summary>
	private bool triblox_first_start = false;
	private float start_timer = 0.1f;

	private Text LevelName;
	private Text LevelTask;

	private GameObject RestartButton;
	private GameObject ResumeButton;
	private GameObject MainMenuButton;
	private GameObject overlay_pause;

	public Camera MainCamera;
	public Camera GUICamera;
	public CanvasScaler GUICanvas;

	void Start ()
	{
		// Every lookup here uses GameObject.Find, which only sees active objects, so the named
		// objects must be active when the scene starts.
		GameGrid = GameObject.Find ("GameGrid").transform;
		Bloxes = GameObject.Find ("Bloxes").transform;

		TotalScore = GameObject.Find ("TotalScore").GetComponent <Text> ();

		ProgressBar = GameObject.Find ("ProgressBar").GetComponent<Image> ();

		SpeedRateText = GameObject.Find ("SpeedRateText").GetComponent<Text> ();

		LevelName = GameObject.Find ("LevelName").GetComponent<Text> ();
		LevelTask = GameObject.Find ("LevelTask").GetComponent<Text> ();

		RestartButton = GameObject.Find ("RestartButton");

		ResumeButton = GameObject.Find ("GameButtonResume");
		MainMenuButton = GameObject.Find ("GameButtonMenu");
		overlay_pause = GameObject.Find ("overlay_pause");

		LevelName.text = "";

		RestartButton.SetActive (false);

		// The play field begins with 3 tile types and width 1, meaning columns 4 - 1 to 4 + 1,
		// which are the columns PrepareGrid leaves visible.
		timerIdle = stopTimeIdle;

		GlobalGameSettings.SharedInstance.current_triblox_elements = 3;
		GlobalGameSettings.SharedInstance.current_grid_width = 1;
		GlobalGameSettings.SharedInstance.current_triblox_speed = 0.03f;

		// The speed timer is reset before the first spawn, and the prefab set is read before
		// AddTriblox loads it.
		PrepareGrid ();

		speed_timer = speed_stop_time;

		if (GlobalGameSettings.SharedInstance.current_set == 1) {
			triblox_name_set = "Triblox";
		}
		if (GlobalGameSettings.SharedInstance.current_set == 2) {
			triblox_name_set = "TribloxFruits";
		}

		AddTriblox ();

		// Both values are ints, so the division truncates: a 2340 by 1080 screen gives 2 and takes
		// the taller layout, while 1920 by 1080 gives 1.
		if (Screen.height / Screen.width == 2)
            FitScreen ();

	}

	/// <summary>
	/// Widens the view for tall screens by enlarging both orthographic cameras, raising them 2
	/// units and leaning the canvas scaler toward height.
	/// </summary>
	void FitScreen()
	{
		MainCamera.orthographicSize = 11;
		GUICamera.orthographicSize = 11;
		MainCamera.transform.position = new Vector3 (0, 2f, -10);
		GUICamera.transform.position = new Vector3 (0, 2f, -10);
		GUICanvas.matchWidthOrHeight = 0.9f;
	}

	void Update ()
	{
		// The first frame unpauses, which sets game_started and triblox_first_start. Later pauses
		// only happen through PauseLevel, because game_started stays true.
		if (!game_started) {
			UnpauseLevel ();
		}

		if (triblox_first_start) {
			start_timer -= Time.deltaTime;

			if (start_timer <= 0f) {
				triblox_first_start = false;
				// Start has already spawned a triblox named TribloxNext. It falls here, and
				// AddTriblox creates the next waiting one.
				GameObject.Find ("TribloxNext").GetComponent<TribloxBehaviour> ().StartFall ();
				AddTriblox ();
			}
		}

		// Every 25 s of unpaused time the speed steps up. The bar fills as speed_timer / 25, for
		// example 12.5 s gives 0.5, and it stops moving once the speed cap is reached. At speed 4
		// the whole block stops.
		if (current_speed < 4) {
			speed_timer += Time.deltaTime;
			if (GlobalGameSettings.SharedInstance.current_triblox_speed < max_blox_speed) {
				ProgressBar.fillAmount = (speed_timer * 100 / 25) / 100;
			}
			if (speed_timer >= 25) {
				speed_timer = speed_stop_time;
				if (GlobalGameSettings.SharedInstance.current_triblox_speed < max_blox_speed) {
					GlobalGameSettings.SharedInstance.current_triblox_speed += 0.01f;
				}
				if (current_speed + 1 < 5) {
					current_speed += 1;
				}
				UpdateSpeedSprite ();
			}
		}

		if (is_grid_refresh) {
			// Time.timeScale is 0 while paused, so this and every other deltaTime countdown here
			// freezes during a pause.
			show_grid_timer -= Time.deltaTime;
			if (show_grid_timer <= 0f) {
				show_grid_timer = 0.2f;
				// This reveals one cell on each side of the centre column 4, at 4 - width and 4 +
				// width. It goes one row every 0.2 s from the bottom row, 11, up to row 0. With
				// width 2 that is columns 2 and 6.
				GameObject.Find ("grid_element_" + (4 - GlobalGameSettings.SharedInstance.current_grid_width) + "_" + current_grid_row).GetComponent<GridElementScript> ().ShowGridElement ();
				GameObject.Find ("grid_element_" + (4 + GlobalGameSettings.SharedInstance.current_grid_width) + "_" + current_grid_row).GetComponent<GridElementScript> ().ShowGridElement ();
				current_grid_row -= 1;
				if (current_grid_row < 0) {
					is_grid_refresh = false;
				}
			}
		}

		if(check_grid)
		{
			check_grid_timer -= Time.deltaTime;
			// The delay gives the landed piece time to settle before the grid is read.
			if (check_grid_timer <= 0f) {
				check_grid = false;
				CheckGridForDestroyBlocks ();
			}
		}

		if (wait_for_blox_down) {
			wait_for_blox_timer -= Time.deltaTime;
			if (wait_for_blox_timer <= 0) {
				// An empty Bloxes container counts as all down, so the recheck runs at once.
				if (IsAllBloxesDown ()) {
					wait_for_blox_down = false;
					CheckGridForDestroyBlocks ();
				} else {
					wait_for_blox_timer = 0.2f;
				}
			}
		}

		if (show_score) {
			show_score_timer -= Time.deltaTime;
			if (show_score_timer <= 0) {
				show_score = false;
			}
		}

		//START SPINNING
		if(startSpini)
		{
			timerIdle -= Time.deltaTime;
			if(timerIdle <= 0) {
				timerIdle = stopTimeIdle;
				CountScore();
			}
		}

	}

	/// <summary>
	/// One count-up tick moves 10 points into the total and plays a tick sound. For example, a
	/// 60-point chain takes 6 ticks at 0.05 s each. When nothing is left, level thresholds are
	/// checked.
	/// </summary>
	void CountScore()
	{
		if (total_score_spini > 0) {
			total_score_spini -= score_to_spini;
			total_score += score_to_spini;
			TotalScore.text = GetSeparateNumber (total_score);
			GetComponent<AudioSource>().PlayOneShot(score_counter_sound);
		} else {
			startSpini = false;
		

			// The else-if chain allows at most one level per finished count-up. A total of 2050
			// reached at level 1 gives only level 2, and level 3 waits for the next count-up to
			// finish. Even levels add a tile type, and odd levels widen the field and animate the
			// reveal.
			if(total_score >= 1000 && current_inf_level == 1){
				current_inf_level = 2;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_triblox_elements = 4;
			}

			else if(total_score >= 2000 && current_inf_level == 2){
				current_inf_level = 3;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_grid_width = 2;
				RefreshGrid();
			}
			else if(total_score >= 3000 && current_inf_level == 3){
				current_inf_level = 4;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_triblox_elements = 5;
			}
			else if(total_score >= 4000 && current_inf_level == 4){
				current_inf_level = 5;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_grid_width = 3;
				RefreshGrid();
			}
			else if(total_score >= 5000 && current_inf_level == 5){
				current_inf_level = 6;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_triblox_elements = 6;
			}
			else if(total_score >= 6000 && current_inf_level == 6){
				current_inf_level = 7;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_grid_width = 3;
				RefreshGrid();
			}
			else if(total_score >= 7000 && current_inf_level == 7){
				current_inf_level = 8;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_triblox_elements = 7;
			}
			else if(total_score >= 8000 && current_inf_level == 8){
				current_inf_level = 9;
				GetComponent<AudioSource>().PlayOneShot(inf_level_up_sound);
				GlobalGameSettings.SharedInstance.current_grid_width = 4;
				RefreshGrid();
			}
		}
	}

	/// <summary>
	/// Reads each child of Bloxes and needs an exact vertical velocity of zero. It stops at the
	/// first moving block.
	/// </summary>
	bool IsAllBloxesDown()
	{
		bool res = true;
		foreach (Transform blox in Bloxes) {
			if (blox.GetComponent<Rigidbody2D> ().velocity.y != 0) {
				res = false;
				break;
			}
		}

		return res;

	}

	/// <summary>
	/// Arms the delayed grid check that Update runs after 0.2 s.
	/// </summary>
	public void PrepareForCheckGrid()
	{
		check_grid_timer = 0.2f;
		check_grid = true;
	}

	/// <summary>
	/// Marks cells for clearing and hands them to GlobalGameSettings.DestroyBlox, whose returned
	/// count decides between another chain step and ending the chain. Tile types 7 to 10 clear a
	/// whole row, a diagonal, a column or the other diagonal. Every other type matches lines of
	/// three of the same type.
	/// </summary>
	public void CheckGridForDestroyBlocks()
	{
		// Children are visited in hierarchy order. The break after a special type ends the whole
		// scan, so only the first special tile found acts in a pass, and the three-in-a-row checks
		// for later cells are skipped.
		foreach(Transform blox in GameGrid)
		{
			GridElementScript blox_script = blox.GetComponent<GridElementScript>();
			// A blox_type of -1 or less is an empty cell.
			if (blox_script.blox_type > -1) {
				if (blox_script.blox_type == 7) {
					// Collects every occupied cell in the special tile's row, the tile itself
					// included.
					int H = blox_script.elem_coor.y;
					for (int W = 0; W <= maxX; W++) {
						GameObject blox_opponent = GameObject.Find ("grid_element_" + W + "_" + H);
						if (blox_opponent.GetComponent<GridElementScript> ().blox_type > -1) {
							GlobalGameSettings.SharedInstance.AddBlox (blox_opponent.GetComponent<GridElementScript> ().elem_coor);
						}
					}
					break;
				}
				if (blox_script.blox_type == 8) {
					// This is the start of the up-right diagonal through the block, walking back
					// to column 0. For example, a block at (2,5) starts at row 3. A negative start
					// row means the diagonal enters at row 0 further right, so (5,2) starts at (3,0).
					int H = blox_script.elem_coor.y - blox_script.elem_coor.x;
					int start_W = 0;
					if (H < 0) {
						start_W = -H;
						H = 0;
					}
					for (int W = start_W; W <= maxX; W++) {
						GameObject blox_opponent = GameObject.Find ("grid_element_" + W + "_" + H);
						if (blox_opponent.GetComponent<GridElementScript> ().blox_type > -1) {
							GlobalGameSettings.SharedInstance.AddBlox (blox_opponent.GetComponent<GridElementScript> ().elem_coor);
						}
						H += 1;
						if (H > maxY) {
							break;
						}
					}
					break;
				}
				if (blox_script.blox_type == 9) {
					// Collects every occupied cell in the tile's column, from row 0 to the top.
					int W = blox_script.elem_coor.x;
					for (int H = 0; H <= maxY; H++) {
						GameObject blox_opponent = GameObject.Find ("grid_element_" + W + "_" + H);
						if (blox_opponent.GetComponent<GridElementScript> ().blox_type > -1) {
							GlobalGameSettings.SharedInstance.AddBlox (blox_opponent.GetComponent<GridElementScript> ().elem_coor);
						}
					}
					break;
				}
				if (blox_script.blox_type == 10) {
					// This is the start of the up-left diagonal, walked from column maxX back to
					// 0. For example, a block at (6,5) starts at row 5 - (8 - 6) = 3. A negative
					// start row enters at row 0 further left, so (3,2) starts at (5,0).
					int H = blox_script.elem_coor.y - (maxX - blox_script.elem_coor.x);
					Debug.Log ("start y " + H);
					int start_W = maxX;
					if (H < 0) {
						start_W = maxX + H;
						H = 0;
					}
					for (int W = start_W; W >= 0; W--) {
						GameObject blox_opponent = GameObject.Find ("grid_element_" + W + "_" + H);
						if (blox_opponent.GetComponent<GridElementScript> ().blox_type > -1) {
							GlobalGameSettings.SharedInstance.AddBlox (blox_opponent.GetComponent<GridElementScript> ().elem_coor);
						}
						H += 1;
						if (H > maxY) {
							break;
						}
					}
					break;
				}

				// The first four tests mark the cell as the middle of three in a vertical,
				// diagonal, horizontal or other diagonal line. The eight after them mark it as one
				// end of three in each direction. Together they mark every cell of a run of three
				// or more, and a cell is added once even if it matches several ways.
				if (CheckBlox (blox_script.elem_coor, new Vector2Int (0, -1), blox_script.blox_type) 
					    && CheckBlox (blox_script.elem_coor, new Vector2Int (0, 1), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (1, -1), blox_script.blox_type) 
					    && CheckBlox (blox_script.elem_coor, new Vector2Int (-1, 1), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (-1, 0), blox_script.blox_type) 
					    && CheckBlox (blox_script.elem_coor, new Vector2Int (1, 0), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (-1, -1), blox_script.blox_type) 
					    && CheckBlox (blox_script.elem_coor, new Vector2Int (1, 1), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (0, -1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (0, -2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (1, -1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (2, -2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (1, 0), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (2, 0), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (1, 1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (2, 2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (0, 1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (0, 2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (-1, 1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (-2, 2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (-1, 0), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (-2, 0), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				} else if (CheckBlox (blox_script.elem_coor, new Vector2Int (-1, -1), blox_script.blox_type) 
					&& CheckBlox (blox_script.elem_coor, new Vector2Int (-2, -2), blox_script.blox_type)) {
					GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
					blox_script.check_for_destroy = true;
				}
			}
		}

		// A single pass, where combo_multiply is 1, scores 10 per block. Longer chains multiply by
		// it, so 3 blocks at combo 2 give 60 points. They also slow the triblox by 0.01 down to
		// 0.03, lower the speed level and restart the speed timer.
		int blox_destroyed = GlobalGameSettings.SharedInstance.DestroyBlox ();
		if (blox_destroyed > 0) {
			wait_for_blox_down = true;
			if (GlobalGameSettings.SharedInstance.combo_multiply == 1) {
				current_score += (blox_destroyed * 10);
				wait_for_blox_timer = 1f;
			} else {
				current_score += (blox_destroyed * 10 * GlobalGameSettings.SharedInstance.combo_multiply);
				wait_for_blox_timer = 1f;
				if (GlobalGameSettings.SharedInstance.current_triblox_speed > 0.03f) {
					GlobalGameSettings.SharedInstance.current_triblox_speed -= 0.01f;
				}
				if (current_speed - 1 > 0) {
					current_speed -= 1;
				}
				UpdateSpeedSprite ();
				speed_timer = speed_stop_time;
			}
			GetComponent<AudioSource>().PlayOneShot(crash_sound);
		} else {
			// A chain that ended at combos 3 to 6 grants the matching bonus, but only where the
			// flag for it in combo_bonuses is 1.
			if (GlobalGameSettings.SharedInstance.combo_multiply == 3 && GlobalGameSettings.SharedInstance.combo_bonuses[0] == 1) {
				combo_bonus.GetBonus2 ();
			}
			if (GlobalGameSettings.SharedInstance.combo_multiply == 4 && GlobalGameSettings.SharedInstance.combo_bonuses[1] == 1) {
				combo_bonus.GetBonus3 ();
			}
			if (GlobalGameSettings.SharedInstance.combo_multiply == 5 && GlobalGameSettings.SharedInstance.combo_bonuses[2] == 1) {
				combo_bonus.GetBonus4 ();
			}
			if (GlobalGameSettings.SharedInstance.combo_multiply == 6 && GlobalGameSettings.SharedInstance.combo_bonuses[3] == 1) {
				combo_bonus.GetBonus5 ();
			}
			// Resets the combo so the next chain starts from the shared settings' base.
			GlobalGameSettings.SharedInstance.combo_multiply = 0;
			current_triblox.GetComponent<TribloxBehaviour> ().StartFall ();
			AddTriblox ();
			show_score = true;
			show_score_timer = 1f;

			//start spinning
			if(current_score > 0) {
				startSpini = true;
				// The chain's points move from current_score to what the count-up still has to
				// pay, which goes into total_score 10 at a time, every stopTimeIdle seconds. Points
				// are multiples of 10 and each is moved once, so the total lands exactly.
				total_score_spini += current_score;
				current_score = 0;
				score_to_spini = 10;
			}
		}	
	}

	/// <summary>
	/// Marks every cell holding the given tile type for clearing and highlights it. It does not
	/// call DestroyBlox itself.
	/// </summary>
	public void SetBloxForDestroy(int blox_number)
	{
		foreach(Transform blox in GameGrid)
		{
			GridElementScript blox_script = blox.GetComponent<GridElementScript>();
			if (blox_script.blox_type == blox_number) {
				GlobalGameSettings.SharedInstance.AddBlox (blox_script.elem_coor);
				blox_script.check_for_destroy = true;
				GameObject.Find ("grid_element_" + blox_script.elem_coor.x + "_" + blox_script.elem_coor.y)
					      .GetComponent<GridElementScript> ().MarkBlox ();
			}
		}
	}

	public void DeleteBlox()
	{
		GetComponent<AudioSource>().PlayOneShot(delete_sound);
	}


	/// <summary>
	/// Checks the cell at blox_coor + blox_delta. Cells off the grid count as no match, so runs at
	/// the edges need no special case.
	/// </summary>
	bool CheckBlox(Vector2Int blox_coor, Vector2Int blox_delta, int blox_type)
	{
		return CheckNearBloxType(new Vector2Int(blox_coor.x + blox_delta.x, blox_coor.y + blox_delta.y), blox_type);
	}

	bool CheckNearBloxType(Vector2Int blox_coor, int blox_type)
	{
		bool res = false;
		if (blox_coor.x < 0 || blox_coor.y < 0 || blox_coor.x > maxX || blox_coor.y > maxY) {
			return false;
		}
		GameObject blox_opponent = GameObject.Find ("grid_element_" + blox_coor.x +  "_" + blox_coor.y);
		if (blox_opponent.GetComponent<GridElementScript>().blox_type == blox_type) {
			res = true;
		}
		return res;
	}

	/// <summary>
	/// Spawns the waiting piece at the fixed preview spot and names it TribloxNext, the name Update
	/// looks it up by for the first drop.
	/// </summary>
	void AddTriblox()
	{
		current_triblox = Instantiate (Resources.Load (triblox_name_set), new Vector2 (-4.5f, 8.8f), this.transform.rotation) as GameObject;
		current_triblox.name = "TribloxNext";
	}

	/// <summary>
	/// Makes every cell outside columns 3 to 5 fully transparent, leaving the starting 3-column
	/// field visible.
	/// </summary>
	private void PrepareGrid()
	{
		for (int x = 0; x < 9; x++) {
			if (x != 3 && x != 4 && x != 5) {
				for (int y = 0; y < 12; y++) {
					GameObject.Find ("grid_element_" + x + "_" + y).GetComponent<SpriteRenderer> ().color 
						= new Color (1f,1f,1f,0f);
				}
			}		
		}
	}

	private void RefreshGrid()
	{
		// The reveal runs from the bottom row, maxY, up to row 0, one row every 0.2 s in Update.
		current_grid_row = maxY;
		show_grid_timer = 0.2f;
		is_grid_refresh = true;
	}

	//END LEVEl
	public void ShowLevelEndScreen()
	{
		PauseLevel ();
		// gameLanguage 0, 1 or 2 picks the caption; any other value leaves the text blank.
		if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
			LevelName.text = "total score";
		}
		if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
			LevelName.text = "Итого очков";
		}
		if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
			LevelName.text = "总分";
		}
		LevelTask.text = GetSeparateNumber(total_score);
		RestartButton.SetActive (true);
		ResumeButton.transform.localPosition = new Vector3 (0f, 1000f, 0f);
		ResumeButton.SetActive (false);
	}


	public void PauseLevel()
	{
		// A time scale of 0 stops physics and every timer in Update, and the listener volume of 0
		// mutes all audio.
		Time.timeScale = 0;
		GlobalGameSettings.SharedInstance.game_paused = true;
		AudioListener.volume = 0;
		// The pause menu only appears after the game has started, so the automatic first unpause
		// never shows it.
		if (game_started) {
			if (GlobalGameSettings.SharedInstance.gameLanguage == 0) {
				LevelName.text = "game paused";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 1) {
				LevelName.text = "игра на паузе";
			}
			if (GlobalGameSettings.SharedInstance.gameLanguage == 2) {
				LevelName.text = "游戏暂停";
			}

			ResumeButton.SetActive (true);
			MainMenuButton.SetActive (true);
			overlay_pause.SetActive (true);
		}
	}

	public void UnpauseLevel()
	{
		// Also used on the first frame to start the game, where it sets triblox_first_start for
		// the delayed first drop.
		Time.timeScale = 1;
		GlobalGameSettings.SharedInstance.game_paused = false;
		AudioListener.volume = 1;
		if (!game_started) {
			game_started = true;
			triblox_first_start = true;
		}
		ResumeButton.SetActive (false);
		MainMenuButton.SetActive (false);
		overlay_pause.SetActive (false);
		LevelName.text = "";
	}

	public void RestartGame()
	{
		SceneManager.LoadScene ("InfinityMode");
	}

	public void BackToMainMenu()
	{
		// Saves this run's score and raises the stored high score if it was beaten, before the
		// menu scene loads.
		GlobalGameSettings.SharedInstance.level_score = total_score;
		if (total_score > GlobalGameSettings.SharedInstance.high_score) {
			GlobalGameSettings.SharedInstance.high_score = total_score;
		}
		GlobalGameSettings.SharedInstance.SaveHighScore ();
		SceneManager.LoadScene ("MainMenu");
	}

	private void UpdateSpeedSprite()
	{
		// Speeds outside 1 to 4 leave the label unchanged.
		if (current_speed == 1) {
			SpeedRateText.color = speed_sprites [0];
			SpeedRateText.text = "x1";
		}

		if (current_speed == 2) {
			SpeedRateText.color = speed_sprites [1];
			SpeedRateText.text = "x2";
		}

		if (current_speed == 3) {
			SpeedRateText.color = speed_sprites [2];
			SpeedRateText.text = "x3";
		}

		if (current_speed == 4) {
			SpeedRateText.color = speed_sprites [3];
			SpeedRateText.text = "x4";
		}
	}

    /// <summary>
    /// Groups thousands with spaces: 45000 becomes "45 000" and 1234567 becomes "1 234 567".
    /// Numbers below 1000 are returned unchanged.
    /// </summary>
    private string GetSeparateNumber(int number)
    {
        string res = "";
        string str_num = number.ToString();
        if (number < 1000)
        {
			res = str_num;
        }
        else if (number < 1000000)
        {
            res = str_num.Substring(0, str_num.Length - 3) + " " + str_num.Substring(str_num.Length - 3, 3);
        }
        else
        {
            res = str_num.Substring(0, str_num.Length - 6) + " " + str_num.Substring(str_num.Length - 6, 3) + " " + str_num.Substring(str_num.Length - 3, 3);
        }
        return res;
    }


}
