/*
 * Runs one combo bonus slot at a time. GetBonus2 to GetBonus5 show the matching bonus object and
 * start a roll that changes the slot's sprite every 0.05 s for a random 1 to 1.5 s. Bonuses 2, 3
 * and 5 pick a random block index on each tick, and bonus 4 steps through the arrow sprites in
 * order. The index showing when the roll ends is the one used. After that the light turns on, and
 * a left click within 0.6 world units of this object claims the bonus: current_fruit goes to the
 * object that applies it, the bonus is hidden, and a short grow-and-shrink press animation plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ComboBonusScript : MonoBehaviour
{

    public List<Sprite> blox_set = new List<Sprite>();

    public List<Sprite> blox_set_fruits = new List<Sprite>();

    public List<Sprite> arrow_set = new List<Sprite>();

    /// <summary>
    /// Roll state moves from wait to set_fruit or set_arrow, then to bonus_activated. Only
    /// bonus_activated accepts a click, and claiming sets the state back to wait.
    /// </summary>
    public string bonus_status = "wait";


    public GameObject combo_bonus_2;
    public GameObject combo_bonus_3;
    public GameObject combo_bonus_4;
    public GameObject combo_bonus_5;


    public GameObject bonus_light;

    private float choose_item_timer;

    private float choose_timer;


    private float scale_speed_up = 0.04f;

    private float scale_speed_down = 0.02f;


    public int current_bonus;



    /// <summary>
    /// Press animation state: pressed grows the scale, back shrinks it, and wait leaves it alone.
    /// </summary>
    private string button_status = "wait";

    public SpriteRenderer c2_fruit;
    public SpriteRenderer c3_fruit;
    public SpriteRenderer c4_arrow;
    public SpriteRenderer c5_fruit;

    /// <summary>
    /// Shared by the roll and the claim: it is the sprite index while rolling and the value passed
    /// on when the bonus is taken.
    /// </summary>
    private int current_fruit;

    private Vector3 currentCursorPos;
    private Vector3 inputPos;
    private Camera guiCamera;


    public float distance;



    // Start is called before the first frame update
    void Start()
    {
        guiCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

        if (button_status == "pressed")
        {
            
            // Grows by 0.04 per frame, not per second, so the animation speed follows the frame
            // rate.
            transform.localScale = new Vector3(transform.localScale.x + scale_speed_up, transform.localScale.y + scale_speed_up, 1);

            if (transform.localScale.x > 1.4f)
            {
                button_status = "back";
                transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            }
        }

        // A separate if rather than an else. On the frame the scale is clamped to 1.4, this block
        // runs too, so the scale is already 1.38 when that frame ends.
        if (button_status == "back")
        {

            transform.localScale = new Vector3(transform.localScale.x - scale_speed_down, transform.localScale.y - scale_speed_down, 1);

            if (transform.localScale.x < 1.2f)
            {
                button_status = "wait";
                transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            }
        }


        if (bonus_status == "set_arrow")
        {
            choose_timer -= Time.deltaTime;
            choose_item_timer -= Time.deltaTime;


            if (choose_item_timer <= 0)
            {
                choose_item_timer  = 0.05f;

                // Wraps to 0 after the last arrow sprite. With four arrows the index goes 0, 1, 2,
                // 3, 0, and the final arrow depends on how many ticks fit in the roll, at most one
                // per frame.
                if (current_fruit < arrow_set.Count-1)
                {                  
                    current_fruit += 1;
                } else
                {
                    current_fruit  = 0;
                }

                SetArrowInSlot();
            }

           

            if (choose_timer <= 0)
            {
                bonus_status = "bonus_activated";
                bonus_light.SetActive(true);
            }
        }

        if (bonus_status == "set_fruit")
        {
            choose_timer -= Time.deltaTime;
            choose_item_timer -= Time.deltaTime;


            if (choose_item_timer <= 0)
            {
                choose_item_timer = 0.05f;

                // The integer overload of Random.Range excludes its upper bound, so with 4
                // elements the index is 0 to 3. blox_set and blox_set_fruits need at least that
                // many sprites.
                current_fruit = Random.Range(0, GlobalGameSettings.SharedInstance.current_triblox_elements);

                // There is no branch for bonus 4 here, because GetBonus4 uses set_arrow instead.
                if (current_bonus == 2)
                {
                    SetFruitInSlot2();
                }
                if (current_bonus == 3)
                {
                    SetFruitInSlot3();
                }
                if (current_bonus == 5)
                {
                    SetFruitInSlot5();

                }

            }

        

            if (choose_timer <= 0)
            {
                bonus_status = "bonus_activated";
                bonus_light.SetActive(true);
            }
        }


        // Maps the cursor through the camera found by name in Start. Only its x and y are used in
        // the distance test below.
        currentCursorPos = guiCamera.ScreenToWorldPoint(GetInputPosition());

        inputPos = Camera.main.ScreenToWorldPoint(GetInputPosition());
        inputPos.z = 0;


        // GetMouseButtonDown is true only on the frame the button goes down, so holding the button
        // does not claim a bonus that activates later.
        if (HasInput() && (bonus_status == "bonus_activated"))
        {
            distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(currentCursorPos.x, currentCursorPos.y));

        

            if (distance < 0.6f)
            {
                // The status returns to wait at once, so later clicks cannot claim the same bonus
                // a second time.
                bonus_status = "wait";
                button_status = "pressed";

                if (current_bonus == 2)
                {
                    GameObject.Find("TribloxNext").GetComponent<TribloxBehaviour>().GenerateDoubleItem(current_fruit);
                    combo_bonus_2.SetActive(false);
                    bonus_light.SetActive(false);

                }
                if (current_bonus == 3)
                {
                    GameObject.Find("TribloxNext").GetComponent<TribloxBehaviour>().GenerateTripleItem(current_fruit);
                    combo_bonus_3.SetActive(false);
                    bonus_light.SetActive(false);

                }
                if (current_bonus == 4)
                {
                    GameObject.Find("TribloxNext").GetComponent<TribloxBehaviour>().SetArrowItem(current_fruit);
                    combo_bonus_4.SetActive(false);
                    bonus_light.SetActive(false);

                }
                if (current_bonus == 5)
                {
                    // Bonus 5 goes to GameControlScript in the scene named LevelMode and to
                    // GameControlInfinityScript in any other scene.
                    if (SceneManager.GetActiveScene().name == "LevelMode")
                    {
                        GameObject.Find("GameControl").GetComponent<GameControlScript>().SetBloxForDestroy(current_fruit);
                    }
                    else
                    {
                        GameObject.Find("GameControl").GetComponent<GameControlInfinityScript>().SetBloxForDestroy(current_fruit);
                    }
                    combo_bonus_5.SetActive(false);
                    bonus_light.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// For each slot, current_set 1 draws from blox_set and 2 from blox_set_fruits. Any other value
    /// leaves the sprite unchanged.
    /// </summary>
    void SetFruitInSlot2()
    {
        if (GlobalGameSettings.SharedInstance.current_set == 1)
            c2_fruit.sprite = blox_set[current_fruit];
        if (GlobalGameSettings.SharedInstance.current_set == 2)
            c2_fruit.sprite = blox_set_fruits[current_fruit];
    }

    void SetFruitInSlot3()
    {
        if (GlobalGameSettings.SharedInstance.current_set == 1)
            c3_fruit.sprite = blox_set[current_fruit];
        if (GlobalGameSettings.SharedInstance.current_set == 2)
            c3_fruit.sprite = blox_set_fruits[current_fruit];
    }

    void SetFruitInSlot5()
    {
        if (GlobalGameSettings.SharedInstance.current_set == 1)
            c5_fruit.sprite = blox_set[current_fruit];
        if (GlobalGameSettings.SharedInstance.current_set == 2)
            c5_fruit.sprite = blox_set_fruits[current_fruit];
    }

    void SetArrowInSlot()
    {       

            c4_arrow.sprite = arrow_set[current_fruit];
       
    }

    /// <summary>
    /// Each GetBonus method first hides all four bonus objects, so it replaces a bonus that is
    /// still rolling or waiting to be claimed. current_fruit is reset to 0 and its sprite is shown
    /// at once, until the first 0.05 s tick replaces it.
    /// </summary>
    public void GetBonus2()
    {
        HideAnotherBonus();

        current_bonus = 2;

        combo_bonus_2.SetActive(true);
        bonus_light.SetActive(false);

        choose_item_timer = 0.05f;
        choose_timer = Random.Range(1f, 1.5f);

        bonus_status = "set_fruit";

        current_fruit = 0;

        SetFruitInSlot2();
    }

    public void GetBonus3()
    {
        HideAnotherBonus();

        current_bonus = 3;

        combo_bonus_3.SetActive(true);
        bonus_light.SetActive(false);

        choose_item_timer = 0.05f;
        choose_timer = Random.Range(1f, 1.5f);

        bonus_status = "set_fruit";

        current_fruit = 0;

        SetFruitInSlot3();
    }

    public void GetBonus4()
    {
        HideAnotherBonus();

        current_bonus = 4;

        combo_bonus_4.SetActive(true);
        bonus_light.SetActive(false);

        choose_item_timer = 0.05f;
        choose_timer = Random.Range(1f, 1.5f);

        bonus_status = "set_arrow";

        current_fruit = 0;

        SetArrowInSlot();
    }

    public void GetBonus5()
    {
        HideAnotherBonus();

        current_bonus = 5;

        combo_bonus_5.SetActive(true);
        bonus_light.SetActive(false);

        choose_item_timer = 0.05f;
        choose_timer = Random.Range(1f, 1.5f);

        bonus_status = "set_fruit";

        current_fruit = 0;

        SetFruitInSlot5();
    }

    void HideAnotherBonus()
    {
        combo_bonus_2.SetActive(false);
        combo_bonus_3.SetActive(false);
        combo_bonus_4.SetActive(false);
        combo_bonus_5.SetActive(false);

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
