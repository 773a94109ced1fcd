/*
 * Runs one level of a falling-block match game. It spawns each falling piece and scans a grid of
 * named cell objects, 9 columns by 12 rows, for runs of three of one type and for arrow and
 * wildcard bonus cells. It also drives the start, pause, fail and completion screens in three
 * languages. A scan either sends matched cells straight to destruction or first walks a
 * CheckMatrix probe over each matched position, where RefreshTotalFigureTask can end the level
 * once the task figure is found. StartDestroyBloxes destroys the collected cells through the
 * shared GlobalGameSettings instance, then Update waits for the blocks to settle and scans again,
 * repeating while cascades occur. When a scan destroys nothing, combo rewards are granted, the
 * waiting piece starts falling and a new one is spawned.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Must sit on an object that also has an AudioSource, since every sound here plays through
/// GetComponent&lt;AudioSource&gt;().
/// </summary>
public class GameControlScript : MonoBehaviour {

    /// <summary>
    /// Highest valid column and row index, both inclusive: cells run from 0 to 8 by 0 to 11, which
    /// matches the bounds test in CheckNearBloxType and the loops below that use &lt;=.
    /// </summary>
    int maxX = 8;
    int maxY = 11;

    /// <summary>
    /// Parent whose children are the grid cells, each carrying a GridElementScript; single cells
    /// are also looked up by the name pattern grid_element_x_y.
    /// </summary>
    private Transform GameGrid;
    /// <summary>
    /// Parent of the falling block objects; IsAllBloxesDown reads a Rigidbody2D from each child, so
    /// every child needs one.
    /// </summary>
    private Transform Bloxes;

    /// <summary>
    /// Short delay set by PrepareForCheckGrid; when Update runs it down to zero, a grid scan
    /// follows.
    /// </summary>
    private float check_grid_timer = 0;
    private bool check_grid = false;

    /// <summary>
    /// Polling delay for the settle check in Update: 1 second after a destroy, then 0.2 seconds for
    /// each retry while blocks still move.
    /// </summary>
    private float wait_for_blox_timer = 0;
    private bool wait_for_blox_down = false;

    /// <summary>
    /// World positions, not grid coordinates, of matched cells in scan order; SetGridElement fills
    /// it and the CheckMatrix probe reads it through the 1-based cursor blox_start.
    /// </summary>
    [HideInInspector] public List<Vector2> blox_for_destroy = new List<Vector2>();

    private bool game_started = false;

    public GameObject current_triblox; // curremt game triblox

    public GameObject LevelInfoScreen;

    /// <summary>
    /// Task figures still to find; Start sets it to 1, so the first RefreshTotalFigureTask call
    /// completes the level.
    /// </summary>
    private int figure_for_destroy_count = 0;
    /// <summary>
    /// 1-based figure id of the level task; Start subtracts 1 from it to pick the sprite from
    /// figure_types.
    /// </summary>
    private int figure_id_for_destroy = 0;
    public List<Sprite> figure_types = new List<Sprite>();
    public SpriteRenderer figure_type;
    public SpriteRenderer figure_type_task;
    /// <summary>
    /// Counted down only while prepare_to_level_end is set and never reset, so the completion
    /// screen appears once per scene load, 1.5 scaled seconds after the task is met.
    /// </summary>
    private float prepare_to_level_end_timer = 1.5f;
    /// <summary>
    /// Level state read by NextButtonAction and StartDestroyBloxes: "not" while playing,
    /// "completed" or "failed" once an end screen has been shown.
    /// </summary>
    private string level_end = "not";

    private Text LevelName;
    private Text LevelTaskText;


    /// <summary>
    /// Resources prefab name for spawned pieces; Start chooses it from current_set 1 or 2, and any
    /// other set keeps this default.
    /// </summary>
    private string triblox_name_set = "Triblox";

    public AudioClip crash_sound;
    public AudioClip delete_sound;
    public AudioClip new_bonus_sound;

    /// <summary>
    /// Set by RefreshTotalFigureTask. It stops StartDestroyBloxes from spawning new pieces and
    /// starts the completion countdown in Update.
    /// </summary>
    private bool prepare_to_level_end = false;

    public Transform CheckMatrix;
    /// <summary>
    /// blox_start is a 1-based cursor into blox_for_destroy for the next probe position, and
    /// blox_end is the entry count, so the probe walk is over once blox_start exceeds blox_end.
    /// </summary>
    private int blox_start;
    private int blox_end;

    public ComboBonusScript combo_bonus;
    /// <summary>
    /// Marks a scan that hit an arrow cell, or a SetBloxForDestroy call. On an arrow scan the
    /// collected cells are destroyed without probing their figure shapes.
    /// </summary>
    private bool bonus_delete = false;

    public GameObject BonusPlace;
    public Text BonusTitle;
    public Text BonusDesc;
    private BonusAnimationScript BonusAnim;

    private GameObject NextButton;
    private GameObject ResumeButton;
    private GameObject RestartButton;
    private GameObject MainMenuButton;
    private GameObject GameButtonAds;
    private GameObject overlay_pause;
    private Text ButtonNextText;
    private Text AdsBonusText;
    private GameObject AdsBonusButton;

    public Camera MainCamera;
    public Camera GUICamera;
    public CanvasScaler GUICanvas;

    void Start()
    {
        // All scene objects are looked up by exact name, so renaming any of them in the scene
        // breaks this setup.
        GameGrid = GameObject.Find("GameGrid").transform;
        Bloxes = GameObject.Find("Bloxes").transform;

        LevelName = GameObject.Find("LevelName").GetComponent<Text>();
        LevelTaskText = GameObject.Find("LevelTask").GetComponent<Text>();

        NextButton = GameObject.Find("GameButtonNext");
        ButtonNextText = GameObject.Find("ButtonNextText").GetComponent<Text>();

        GameButtonAds = GameObject.Find("GameButtonAds");

        RestartButton = GameObject.Find("GameButtonRestart");
        ResumeButton = GameObject.Find("GameButtonResume");
        MainMenuButton = GameObject.Find("GameButtonMenu");

        overlay_pause = GameObject.Find("overlay_pause");

        BonusAnim = GameObject.Find("BonusAnimation").GetComponent<BonusAnimationScript>();

        AdsBonusText = GameObject.Find("AdsBonusText").GetComponent<Text>();

        figure_for_destroy_count = 1;
        // task_figure_id is indexed by level minus one, so level 1 reads entry 0; the id read from
        // it is itself 1-based, hence the - 1 on the sprite index.
        figure_id_for_destroy = GlobalGameSettings.SharedInstance.task_figure_id[GlobalGameSettings.SharedInstance.current_level - 1];
        figure_type.sprite = figure_types[figure_id_for_destroy - 1];
        figure_type_task.sprite = figure_types[figure_id_for_destroy - 1];

        // Only language codes 0, 1 and 2 set texts, here and in every later language block; any
        // other value leaves the scene's own text in place.
        if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
        {
            LevelName.text = "level " + GlobalGameSettings.SharedInstance.current_level;
            LevelTaskText.text = "Remove figure";
            ButtonNextText.text = "start";
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
        {
            LevelName.text = "уровень " + GlobalGameSettings.SharedInstance.current_level;
            LevelTaskText.text = "Удалить фигуру";
            ButtonNextText.text = "старт";
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
        {
            LevelName.text = "关卡 " + GlobalGameSettings.SharedInstance.current_level;
            LevelTaskText.text = "目标组合";
            ButtonNextText.text = "开始";
        }

        // Piece settings are written to the shared instance each time the level scene starts.
        GlobalGameSettings.SharedInstance.current_triblox_elements = 6;
        GlobalGameSettings.SharedInstance.current_grid_width = 4;
        GlobalGameSettings.SharedInstance.current_triblox_speed = 0.03f;

        wait_for_blox_timer = 0.2f;

        if (GlobalGameSettings.SharedInstance.current_set == 1)
        {
            triblox_name_set = "Triblox";
        }

        if (GlobalGameSettings.SharedInstance.current_set == 2)
        {
            triblox_name_set = "TribloxFruits";
        }

        // The first piece is spawned here as the waiting piece named TribloxNext; StartLevel later
        // sets it falling.
        AddTriblox();

        // game_started is still false, so PauseLevel only stops time and mutes audio, and the task
        // screen from the scene stays up until StartLevel runs.
        PauseLevel();

        RestartButton.SetActive(false);
        ResumeButton.SetActive(false);
        MainMenuButton.SetActive(false);
        overlay_pause.SetActive(false);

        AdsBonusButton = GameObject.Find("AdsBonusButton");
        AdsBonusButton.SetActive(false);

        HideRewardInformation();


        // This is integer division, so it is true only when the height is at least twice the width
        // and less than three times it: 2340 / 1080 gives 2, while 1920 / 1080 gives 1.
        if (Screen.height / Screen.width == 2)
        {
            FitScreen();
        }
    }

    /// <summary>
    /// Runs three independent countdowns: level completion, delayed scan and settle polling. They
    /// use the scaled Time.deltaTime, so any pause that sets Time.timeScale to 0 freezes all three.
    /// </summary>
    void Update() {


        // The completion screen is delayed 1.5 scaled seconds after the task is met, while the
        // final destroy started by RefreshTotalFigureTask still plays out.
        if (prepare_to_level_end == true)
        {
            prepare_to_level_end_timer -= Time.deltaTime;

            if (prepare_to_level_end_timer <= 0)
            {
                prepare_to_level_end = false;

                overlay_pause.SetActive(true);
                LevelInfoScreen.SetActive(true);
                NextButton.SetActive(true);

                // Freezes the scaled timers, so no further cascade or spawn steps run behind the
                // completion screen.
                Time.timeScale = 0;
                GlobalGameSettings.SharedInstance.game_paused = true;

                if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
                {
                    LevelName.text = "level completed";
                    ButtonNextText.text = "continue";
                }

                if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
                {
                    LevelName.text = "уровень пройден";
                    ButtonNextText.text = "продолжить";
                }

                if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
                {
                    LevelName.text = "通关完成";
                    ButtonNextText.text = "继续";
                }

                // Below level 60 the level counter advances. At 60 and above it stays as it is,
                // and only the one-time all-levels message can appear.
                if (GlobalGameSettings.SharedInstance.current_level < 60)
                {
                    LevelTaskText.text = "";

                    // The rank flag is raised only on levels 9, 19, 29, 39 and 49, and only when
                    // that level is also the furthest one reached, so replaying an older level
                    // does not raise it again.
                    if (GlobalGameSettings.SharedInstance.current_level == 9)
                    {
                        if (GlobalGameSettings.SharedInstance.max_level == 9)
                        {
                            GlobalGameSettings.SharedInstance.get_new_rank = 1;
                            GlobalGameSettings.SharedInstance.SaveGetNewRank();
                        }
                    }

                    if (GlobalGameSettings.SharedInstance.current_level == 19)
                    {
                        if (GlobalGameSettings.SharedInstance.max_level == 19)
                        {
                            GlobalGameSettings.SharedInstance.get_new_rank = 1;
                            GlobalGameSettings.SharedInstance.SaveGetNewRank();
                        }
                    }

                    if (GlobalGameSettings.SharedInstance.current_level == 29)
                    {
                        if (GlobalGameSettings.SharedInstance.max_level == 29)
                        {
                            GlobalGameSettings.SharedInstance.get_new_rank = 1;
                            GlobalGameSettings.SharedInstance.SaveGetNewRank();
                        }
                    }

                    if (GlobalGameSettings.SharedInstance.current_level == 39)
                    {
                        if (GlobalGameSettings.SharedInstance.max_level == 39)
                        {
                            GlobalGameSettings.SharedInstance.get_new_rank = 1;
                            GlobalGameSettings.SharedInstance.SaveGetNewRank();
                        }
                    }

                    if (GlobalGameSettings.SharedInstance.current_level == 49)
                    {
                        if (GlobalGameSettings.SharedInstance.max_level == 49)
                        {
                            GlobalGameSettings.SharedInstance.get_new_rank = 1;
                            GlobalGameSettings.SharedInstance.SaveGetNewRank();
                        }
                    }

                    //level passed

                    GlobalGameSettings.SharedInstance.current_level++;

                    // Example: finishing level 12 with max_level 12 moves both to 13, while
                    // finishing an older level 5 moves current_level to 6 and leaves max_level
                    // alone.
                    if (GlobalGameSettings.SharedInstance.current_level > GlobalGameSettings.SharedInstance.max_level)
                    {
                        GlobalGameSettings.SharedInstance.max_level = GlobalGameSettings.SharedInstance.current_level;
                    }
                }
                else
                {
                    // game_levels_done guards the final message and rank flag, so both are granted
                    // once and then saved.
                    if (GlobalGameSettings.SharedInstance.game_levels_done == 0)
                    {
                        GlobalGameSettings.SharedInstance.get_new_rank = 1;
                        GlobalGameSettings.SharedInstance.SaveGetNewRank();

                        LevelTaskText.transform.localPosition = new Vector3(0, 1.9f, 0);
                        if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
                        {
                            LevelTaskText.text = "Congratulations! You have passed all levels. And now you are king of blocks. Thanks for playing.";
                        }

                        if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
                        {
                            LevelTaskText.text = "Поздравляем! Вы прошли все уровни и теперь вы король блоков. Спасибо за игру.";
                        }

                        if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
                        {
                            LevelTaskText.text = "恭喜！你已经通关了所有关卡，现在你是消除大王了，感谢您喜欢我们的游戏";
                        }

                        GlobalGameSettings.SharedInstance.game_levels_done = 1;
                        GlobalGameSettings.SharedInstance.SaveLevelsDone();
                    }
                }

                // Alpha 0 hides the task figure sprite while the end screen shows.
                figure_type_task.color = new Color(1, 1, 1, 0);

                level_end = "completed";
                // Saved after the increment, so the stored level is the next one to play.
                GlobalGameSettings.SharedInstance.SaveCurrentLevel();
                GlobalGameSettings.SharedInstance.SaveMaxLevel();

                // 60 - last level
                // 21 - level with new bonus (2 same bloc) 
                // 31 - level with new bonus (3 same bloc) 
                // 41 - level with new bonus (arrow bloc) 
                // 51 - level with new bonus (all same bloc) 

                // if current level is 21 and new bonus (2 same bloc) still not available
                if (GlobalGameSettings.SharedInstance.current_level == 21 && GlobalGameSettings.SharedInstance.combo_bonuses[0] == 0)
                {
                    // The counter was already raised, so this fires when level 20 is finished.
                    // Slots 0 to 3 of combo_bonuses map to bonus numbers 1 to 4 shown by
                    // ShowComboBonusDescription, and the == 0 test keeps a replay from showing the
                    // message again.
                    GlobalGameSettings.SharedInstance.combo_bonuses[0] = 1;
                    ShowComboBonusDescription(1);
                }

                // if current level is 31 and new bonus (3 same bloc) still not available 
                if (GlobalGameSettings.SharedInstance.current_level == 31 && GlobalGameSettings.SharedInstance.combo_bonuses[1] == 0)
                {
                    GlobalGameSettings.SharedInstance.combo_bonuses[1] = 1;
                    ShowComboBonusDescription(2);
                }

                // if current level is 41 and new bonus (arrow bloc) still not available 
                if (GlobalGameSettings.SharedInstance.current_level == 41 && GlobalGameSettings.SharedInstance.combo_bonuses[2] == 0)
                {
                    GlobalGameSettings.SharedInstance.combo_bonuses[2] = 1;
                    ShowComboBonusDescription(3);
                }

                // if current level is 51 and new bonus (all same bloc) still not available 
                if (GlobalGameSettings.SharedInstance.current_level == 51 && GlobalGameSettings.SharedInstance.combo_bonuses[3] == 0)
                {
                    GlobalGameSettings.SharedInstance.combo_bonuses[3] = 1;
                    ShowComboBonusDescription(4);
                }

                GlobalGameSettings.SharedInstance.InsVideo();

            }
        }

        // Delayed scan requested by PrepareForCheckGrid; the flag is cleared before scanning, so
        // each request runs once.
        if (check_grid == true)
        {
            check_grid_timer -= Time.deltaTime;

            if (check_grid_timer <= 0)
            {
                check_grid = false;
                CheckGridForDestroyBlocks();
            }

        }

        if (wait_for_blox_down == true)
        {
            wait_for_blox_timer -= Time.deltaTime;

            if (wait_for_blox_timer <= 0)
            {
                // Settle loop: after a destroy, the grid is scanned again only once every block
                // has stopped moving vertically. Blocks that fall into new runs are then destroyed
                // as a cascade.
                if (IsAllBloxesDown())
                {
                    wait_for_blox_down = false;
                    CheckGridForDestroyBlocks();
                }
                else
                {
                    wait_for_blox_timer = 0.2f;
                }

            }
        }

    }

    /// <summary>
    /// Returns true when no child of Bloxes has a nonzero vertical velocity, and also when Bloxes
    /// has no children. The test is exact, so any small drift keeps it false and Update retries
    /// after 0.2 seconds.
    /// </summary>
    private bool IsAllBloxesDown()
    {
        bool ok = true;
        foreach (Transform bt in Bloxes)
        {
            if (bt.GetComponent<Rigidbody2D>().velocity.y != 0)
            {
                ok = false;
                break;
            }
        }

        return ok;
    }

    /// <summary>
    /// Schedules CheckGridForDestroyBlocks 0.1 scaled seconds later through Update; a second call
    /// within that time only restarts the delay.
    /// </summary>
    public void PrepareForCheckGrid()
    {
        check_grid_timer = 0.1f;
        check_grid = true;
    }

    /// <summary>
    /// Collects the cells to destroy in one pass over the children of GameGrid. A blox_type of -1
    /// is an empty cell; 7 to 10 are arrow cells that clear a row, a diagonal or a column; 11 is a
    /// wildcard that matches any type. Other occupied cells are collected when they are part of a
    /// straight line of three of one type. The pass ends by routing to CheckFigureType or straight
    /// to StartDestroyBloxes.
    /// </summary>
    public void CheckGridForDestroyBlocks()
    {
        blox_for_destroy.Clear();

        bonus_delete = false;

        // Fallback target for the wildcard step after the loop; it is used only when a type 11
        // cell was seen, and that cell then replaces it.
        GridElementScript base_grid_blox = GameObject.Find("grid_element_0_0").GetComponent<GridElementScript>();

        bool get_bonus = false;

        foreach (Transform gt in GameGrid)
        {
            GridElementScript g = gt.GetComponent<GridElementScript>();

            if (g.blox_type > -1)
            {
                // bonus blox, clear full line

                if (g.blox_type == 7)
                {
                    // Collects every occupied cell in this cell's row, columns 0 through maxX.
                    int y = g.elem_coor.y;
                    for (int i = 0; i <= maxX; i++)
                    {
                        if (GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().blox_type > -1)
                        {
                            GlobalGameSettings.SharedInstance.AddBlox(GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().elem_coor);
                        }
                    }
                    // The break ends the whole grid pass at the first arrow found, so at most one
                    // arrow fires per scan; cells matched earlier in the same pass stay collected
                    // as well.
                    bonus_delete = true;
                    break;
                }

                // bonus blox, clear full line left

                if (g.blox_type == 8)
                {
                    // Start of the up-right diagonal through this cell, walked from column 0. For
                    // a cell at (3,5) it starts at (0,2) and visits (1,3), (2,4), (3,5) and so on
                    // until row maxY is passed. A negative start row means the diagonal enters at
                    // row 0 further right, so a cell at (5,2) walks from (3,0).
                    int y = g.elem_coor.y - g.elem_coor.x;
                    int start_x = 0;

                    if (y < 0) { start_x = -y; y = 0; }

                    for (int i = start_x; i <= maxX; i++)
                    {
                        if (GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().blox_type > -1)
                        {
                            GlobalGameSettings.SharedInstance.AddBlox(GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().elem_coor);
                        }
                        y++;
                        // The start row is at least 0 and only grows, so stopping past maxY keeps
                        // every looked-up row within 0 to maxY.
                        if (y > maxY) { break; }
                    }
                    bonus_delete = true;
                    break;
                }

                // bonus blox, clear full column

                if (g.blox_type == 9)
                {
                    // Collects every occupied cell in this cell's column, rows 0 through maxY.
                    int x = g.elem_coor.x;
                    for (int i = 0; i <= maxY; i++)
                    {
                        if (GameObject.Find("grid_element_" + x + "_" + i).GetComponent<GridElementScript>().blox_type > -1)
                        {
                            GlobalGameSettings.SharedInstance.AddBlox(GameObject.Find("grid_element_" + x + "_" + i).GetComponent<GridElementScript>().elem_coor);
                        }
                    }
                    bonus_delete = true;
                    break;
                }

                // bonus blox, clear full line right

                if (g.blox_type == 10)
                {

                    // Start of the up-left diagonal, walked from column maxX down to 0. For a cell
                    // at (6,5) it starts at 5 - (8 - 6) = 3, giving (8,3), (7,4), (6,5) and so on.
                    // A negative start row enters at row 0 further left, as for the left diagonal.
                    int y = g.elem_coor.y - (maxX - g.elem_coor.x);
                    Debug.Log("start y " + y);
                    int start_x = maxX;

                    // Example, cell (1,3): 3 - (8 - 1) = -4, so the walk starts at column 8 - 4 =
                    // 4 on row 0 and visits (4,0), (3,1), (2,2), (1,3), (0,4).
                    if (y < 0) { start_x = maxX + y; y = 0; }

                    for (int i = start_x; i >= 0; i--)
                    {
                        if (GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().blox_type > -1)
                        {
                            GlobalGameSettings.SharedInstance.AddBlox(GameObject.Find("grid_element_" + i + "_" + y).GetComponent<GridElementScript>().elem_coor);
                        }
                        y++;
                        if (y > maxY) { break; }
                    }
                    bonus_delete = true;
                    break;
                }

                // bonus same blox

                if (g.blox_type == 11)
                {
                    // Only the last type 11 cell of the pass is remembered. It also runs the line
                    // tests below with its own type, where only other wildcards can match it.
                    base_grid_blox = g;
                    get_bonus = true;
                }

                // The twelve tests collect a cell when it is the middle of three along a column,
                // either diagonal or a row, or the end of three in any of eight directions, so
                // every cell of a line of three or more is taken. The else-if chain adds a cell at
                // most once. Example: type 5 at (2,4), (3,4), (4,4); (2,4) passes the (1,0),(2,0)
                // test, (3,4) the (-1,0),(1,0) test and (4,4) the (-1,0),(-2,0) test.
                if (CheckBlox(g.elem_coor, new Vector2Int(0, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(0, 1), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(1, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(-1, 1), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(-1, 0), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(1, 0), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(-1, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(1, 1), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(0, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(0, -2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(1, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(2, -2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(1, 0), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(2, 0), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(1, 1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(2, 2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(0, 1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(0, 2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(-1, 1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(-2, 2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(-1, 0), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(-2, 0), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }
                else if (CheckBlox(g.elem_coor, new Vector2Int(-1, -1), g.blox_type) == true && CheckBlox(g.elem_coor, new Vector2Int(-2, -2), g.blox_type) == true)
                {
                    SetGridElement(g.elem_coor);
                    g.check_for_destroy = true;
                }

            }
        }

        // When at least two other cells were collected, the last wildcard seen is added too. It
        // cannot join through its own line tests, because those match only other wildcards.
        if (blox_for_destroy.Count >= 2)
        {
            if (get_bonus == true)
            {
                SetGridElement(base_grid_blox.elem_coor);
                base_grid_blox.check_for_destroy = true;
            }
        }

        // Arrow scans skip the figure probe. Scans with matches go through CheckFigureType, and a
        // scan that found nothing goes straight to StartDestroyBloxes.
        if (bonus_delete == false)
        {
            if (blox_for_destroy.Count > 0)
            {
                CheckFigureType();
            }
            else
            {
                StartDestroyBloxes();
            }
        }
        else
        {
            StartDestroyBloxes();
        }


    }

    /// <summary>
    /// If the shared DestroyBlox reports more than zero, Update waits 1 second and then for the
    /// blocks to settle before scanning again. Otherwise the cascade is over: combo rewards are
    /// granted, combo_multiply is reset, the waiting piece starts falling and a new waiting piece
    /// is spawned unless the level is ending.
    /// </summary>
    private void StartDestroyBloxes()
    {
        if (GlobalGameSettings.SharedInstance.DestroyBlox() > 0)
        {
            wait_for_blox_down = true;
            wait_for_blox_timer = 1f;

            GetComponent<AudioSource>().PlayOneShot(crash_sound);

        }
        else
        {

            // combo_multiply values 3 to 6 map to GetBonus2 to GetBonus5, each only when its
            // unlock slot 0 to 3 is set. Any other count grants nothing and is reset below all the
            // same.
            if (GlobalGameSettings.SharedInstance.combo_multiply == 3 && GlobalGameSettings.SharedInstance.combo_bonuses[0] == 1)
            {
                combo_bonus.GetBonus2();
            }

            if (GlobalGameSettings.SharedInstance.combo_multiply == 4 && GlobalGameSettings.SharedInstance.combo_bonuses[1] == 1)
            {
                combo_bonus.GetBonus3();
            }

            if (GlobalGameSettings.SharedInstance.combo_multiply == 5 && GlobalGameSettings.SharedInstance.combo_bonuses[2] == 1)
            {
                combo_bonus.GetBonus4();
            }

            if (GlobalGameSettings.SharedInstance.combo_multiply == 6 && GlobalGameSettings.SharedInstance.combo_bonuses[3] == 1)
            {
                combo_bonus.GetBonus5();
            }

            GlobalGameSettings.SharedInstance.combo_multiply = 0;

            // current_triblox is the waiting piece spawned by AddTriblox. It is released here, and
            // AddTriblox then replaces current_triblox with a fresh one.
            current_triblox.GetComponent<TribloxBehaviour>().StartFall();
            if (level_end == "not" && (!prepare_to_level_end))
            {
                AddTriblox();
            }

        }
    }

    /// <summary>
    /// Collects every cell holding the given type and marks each one with MarkBlox. It also sets
    /// bonus_delete, which CheckGridForDestroyBlocks clears at its start.
    /// </summary>
    public void SetBloxForDestroy(int blox_number)
    {
        foreach (Transform gt in GameGrid)
        {
            GridElementScript g = gt.GetComponent<GridElementScript>();

            if (g.blox_type == blox_number)
            {
                bonus_delete = true;
                GlobalGameSettings.SharedInstance.AddBlox(g.elem_coor);

                g.check_for_destroy = true;
                GameObject.Find("grid_element_" + g.elem_coor.x + "_" + g.elem_coor.y).GetComponent<GridElementScript>().MarkBlox();
            }
        }
    }

    /// <summary>
    /// Collects a cell through the shared AddBlox and records its world position in
    /// blox_for_destroy for the probe. The arrow paths and SetBloxForDestroy call AddBlox without
    /// recording a position.
    /// </summary>
    private void SetGridElement(Vector2Int s_coor)
    {
        GlobalGameSettings.SharedInstance.AddBlox(s_coor);

        Vector3 s_pos = GameObject.Find("grid_element_" + s_coor.x + "_" + s_coor.y).transform.position;

        blox_for_destroy.Add(new Vector2(s_pos.x, s_pos.y));
    }

    /// <summary>
    /// Each call moves the probe to the next recorded position and asks it to identify. Example
    /// with 3 entries: CheckFigureType probes entry 0 and leaves blox_start at 2, the next calls
    /// probe entries 1 and 2, and the call after that parks the probe and starts the destroy.
    /// </summary>
    public void SetCheckMatrixToNextBlock()
    {
        if (blox_start <= blox_end)
        {
            CheckMatrix.position = new Vector3(blox_for_destroy[blox_start - 1].x, blox_for_destroy[blox_start - 1].y, 10);
            CheckMatrix.GetComponent<CheckMatrixScript>().PrepareToIdentify();
            blox_start++;
        }
        else
        {
            CheckMatrix.position = new Vector3(12, 12, 10);
            StartDestroyBloxes();
        }
    }

    /// <summary>
    /// Counts down the task figures. When none are left, it starts the level-end countdown, parks
    /// the probe and destroys at once, which ends the probe walk early. prepare_to_level_end is set
    /// before StartDestroyBloxes runs, so no new piece is spawned; the clamp keeps repeated calls
    /// at 0.
    /// </summary>
    public void RefreshTotalFigureTask()
    {
        figure_for_destroy_count--;

        if (figure_for_destroy_count <= 0)
        {
            figure_for_destroy_count = 0;
            prepare_to_level_end = true;
            CheckMatrix.position = new Vector3(12, 12, 10);
            StartDestroyBloxes();
        }
    }

    /// <summary>
    /// Called only when blox_for_destroy has at least one entry, which the first probe below reads.
    /// </summary>
    private void CheckFigureType()
    {
        GlobalGameSettings.SharedInstance.MarkBloxesForDestroy();

        blox_start = 1;
        blox_end = blox_for_destroy.Count;

        // The first probe reads entry 0, as SetCheckMatrixToNextBlock reads blox_start - 1, and
        // moves blox_start on so each entry is probed once.
        CheckMatrix.position = new Vector3(blox_for_destroy[blox_start - 1].x, blox_for_destroy[blox_start - 1].y, 10);
        blox_start++;
        CheckMatrix.GetComponent<CheckMatrixScript>().PrepareToIdentify();
    }

    public void DeleteBlox()
    {
        GetComponent<AudioSource>().PlayOneShot(delete_sound);
    }

    /// <summary>
    /// Tests the cell at blox_coor shifted by blox_delta, e.g. (3,4) with delta (-2,0) tests (1,4).
    /// </summary>
    private bool CheckBlox(Vector2Int blox_coor, Vector2Int blox_delta, int blox_type)
    {
        return CheckNearBloxType(new Vector2Int(blox_coor.x + blox_delta.x, blox_coor.y + blox_delta.y), blox_type);
    }

    private bool CheckNearBloxType(Vector2Int blox_coor, int blox_type)
    {
        bool result = false;

        // Off-grid coordinates count as no match and are rejected before the name lookup, so edge
        // cells never look up names outside the grid.
        if (blox_coor.x < 0 || blox_coor.y < 0 || blox_coor.x > maxX || blox_coor.y > maxY)
        {
            return false;
        }

        GridElementScript g = GameObject.Find("grid_element_" + blox_coor.x + "_" + blox_coor.y).GetComponent<GridElementScript>();

        // A wildcard neighbour (type 11) matches whatever type is asked for, so a run like 5, 11,
        // 5 collects both type 5 cells.
        if (g.blox_type == blox_type || g.blox_type == 11)
        {
            result = true;
        }

        return result;
    }

    private void AddTriblox()
    {
        // Spawns at (-4.5, 8.8) with this object's rotation and names it TribloxNext, the name
        // StartLevel looks up.
        current_triblox = Instantiate(Resources.Load(triblox_name_set), new Vector2(-4.5f, 8.8f), transform.rotation) as GameObject;
        current_triblox.name = "TribloxNext";
    }

    /// <summary>
    /// Failure screen. PauseLevel freezes time, mutes audio and, once the game has started, shows
    /// the pause buttons; the steps after it swap Resume and Next for Restart while Main menu stays
    /// up. The rewarded-video button appears only when reward_video_ok is set.
    /// </summary>
    public void ShowLevelEndScreen()
    {
        PauseLevel();
        LevelInfoScreen.SetActive(true);
        NextButton.SetActive(true);

        Time.timeScale = 0;

        if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
        {
            LevelName.text = "level failed";
            ButtonNextText.text = "continue";
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
        {
            LevelName.text = "уровень проигран";
            ButtonNextText.text = "продолжить";
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
        {
            LevelName.text = "通关失败";
            ButtonNextText.text = "继续";
        }

        LevelTaskText.text = "";
        figure_type_task.color = new Color(1, 1, 1, 0);

        level_end = "failed";

        ResumeButton.SetActive(false);
        NextButton.SetActive(false);
        RestartButton.SetActive(true);

        if (GlobalGameSettings.SharedInstance.reward_video_ok == true)
        {
            ShowRewardInformation();
        }

    }

    /// <summary>
    /// Sets the time scale and the global listener volume to 0. Before the first StartLevel that is
    /// all it does; afterwards it also shows the pause screen with the Resume and Main menu
    /// buttons.
    /// </summary>
    public void PauseLevel()
    {

        Time.timeScale = 0;
        GlobalGameSettings.SharedInstance.game_paused = true;
        AudioListener.volume = 0;

        if (game_started == true)
        {
            LevelInfoScreen.SetActive(true);

            if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
            {
                LevelName.text = "game paused";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
            {
                LevelName.text = "игра на паузе";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
            {
                LevelName.text = "游戏暂停";
            }

            LevelTaskText.text = "";
            figure_type_task.color = new Color(1, 1, 1, 0);

            ResumeButton.SetActive(true);
            MainMenuButton.SetActive(true);
            overlay_pause.SetActive(true);
        }
    }

    /// <summary>
    /// Restores time scale 1 and full volume, and hides the pause screen and its buttons.
    /// </summary>
    public void UnPauseLevel()
    {
        Time.timeScale = 1;
        GlobalGameSettings.SharedInstance.game_paused = false;
        AudioListener.volume = 1;

        LevelInfoScreen.SetActive(false);

        ResumeButton.SetActive(false);
        MainMenuButton.SetActive(false);
        overlay_pause.SetActive(false);
    }

    public void BackToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("LevelMode");
    }

    /// <summary>
    /// Reloads the level scene right after asking the shared instance for the rewarded video.
    /// </summary>
    public void ShowRewardVideo()
    {
        GlobalGameSettings.SharedInstance.RewardVideo();
        SceneManager.LoadScene("LevelMode");
    }

    /// <summary>
    /// Every call resumes time and audio. Only the first call starts the waiting piece, spawns the
    /// next one, hides the task screen and, when bonus_for_video is set, shows the ads bonus
    /// button.
    /// </summary>
    public void StartLevel()
    {
        Time.timeScale = 1;
        GlobalGameSettings.SharedInstance.game_paused = false;
        AudioListener.volume = 1;

        if (game_started == false)
        {
            game_started = true;
            // Found by name before AddTriblox below, because the new piece takes the same name.
            GameObject.Find("TribloxNext").GetComponent<TribloxBehaviour>().StartFall();
            AddTriblox();
            RemoveTasksUI();

            if (GlobalGameSettings.SharedInstance.bonus_for_video == true)
            {
                if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
                {
                    AdsBonusText.text = "bonus";
                }

                if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
                {
                    AdsBonusText.text = "бонус";
                }

                if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
                {
                    AdsBonusText.text = "奖励";
                }

                AdsBonusButton.SetActive(true);
            }
        }
    }

    private void RemoveTasksUI()
    {
        LevelInfoScreen.SetActive(false);
        NextButton.SetActive(false);
    }



    /// <summary>
    /// With level_end "completed" and the already raised current_level below 60, the scene reloads
    /// for the next level; finishing level 12, for example, reloads as level 13. Any other ended
    /// state goes to the main menu, and while playing the button only starts a level that has not
    /// started yet.
    /// </summary>
    public void NextButtonAction()
    {
        if (level_end != "not")
        {
            if (level_end == "completed" && GlobalGameSettings.SharedInstance.current_level < 60)
            {
                SceneManager.LoadScene("LevelMode");
            }
            else
            {
                SceneManager.LoadScene("MainMenu");
            }
        }
        else
        {
            if (!game_started)
            {
                StartLevel();
            }
        }
    }

    private void HideRewardInformation()
    {
        GameButtonAds.SetActive(false);
    }


    private void ShowRewardInformation()
    {
        GameButtonAds.SetActive(true);
    }

    /// <summary>
    /// For tall screens, both cameras get an orthographic half-height of 11 units and move up to y
    /// 2, and the canvas scaler leans 0.9 towards matching height.
    /// </summary>
    private void FitScreen()
    {
        MainCamera.orthographicSize = 11;
        GUICamera.orthographicSize = 11;
        MainCamera.transform.position = new Vector3(0, 2, -10);
        GUICamera.transform.position = new Vector3(0, 2, -10);

        GUICanvas.matchWidthOrHeight = 0.9f;

    }

    /// <summary>
    /// bonus_number 1 to 4 matches unlock slots 0 to 3 and selects the animation and texts; the
    /// sound plays for any number.
    /// </summary>
    private void ShowComboBonusDescription(int bonus_number)
    {
        BonusAnim.SetBonus(bonus_number);
        BonusPlace.SetActive(true);

        GetComponent<AudioSource>().PlayOneShot(new_bonus_sound);

        if (bonus_number == 1)
        {

            if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
            {
                BonusTitle.text = "New bonus !";
                BonusDesc.text = "Double block (activated after combo delete x2). Next block will contain 2 same blocks.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
            {
                BonusTitle.text = "Новый бонус!";
                BonusDesc.text = "Двойной блок (активируется после комбо удаления x2). Следующий блок будет содержать 2 одинаковых блока.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
            {
                BonusTitle.text = "新的奖励！";
                BonusDesc.text = "双色方块（在同时消除2组方块后激活），下一个方块组将包含两个一样的图案";
            }
        }

        if (bonus_number == 2)
        {
            if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
            {
                BonusTitle.text = "New bonus !";
                BonusDesc.text = "Triple block (activated after combo delete x3). Next block will contain 3 same blocks.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
            {
                BonusTitle.text = "Новый бонус!";
                BonusDesc.text = "Тройной блок (активируется после комбо удаления x3). Следующий блок будет содержать 3 одинаковых блока.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
            {
                BonusTitle.text = "新的奖励！";
                BonusDesc.text = "同色方块（在同时消除3组方块后激活），下一个方块组将包含3个一样的图案";
            }
        }

        if (bonus_number == 3)
        {
            if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
            {
                BonusTitle.text = "New bonus !";
                BonusDesc.text = "Arrows (activated after combo delete x4). Next block will contain the arrow block (remove all blocks in the direction).";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
            {
                BonusTitle.text = "Новый бонус!";
                BonusDesc.text = "Стрелки (активируется после комбо удаления x4). Следующий блок будет содержать блок-стрелку (удаляет все блоки в указанном направлении).";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
            {
                BonusTitle.text = "新的奖励！";
                BonusDesc.text = "消除箭（在同时消除4组方块后激活），下一组方块将包含消除箭（消除方向上的所有方块）";
            }
        }

        if (bonus_number == 4)
        {
            if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
            {
                BonusTitle.text = "New bonus !";
                BonusDesc.text = "Blocks remover (activated after combo delete x5). Removes all blocks with same pictures.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
            {
                BonusTitle.text = "Новый бонус!";
                BonusDesc.text = "Удалитель блоков (активируется после комбо удаления x5). Удаляет все блоки с одинаковым изображением.";
            }

            if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
            {
                BonusTitle.text = "新的奖励！";
                BonusDesc.text = "方块消除器（在同时消除5组方块后激活），消除需哦有相同图案的方块";
            }
        }
    }
}
