/*
 * Runs one of a pair of next/prev buttons that page through block sets. Start reads the shared
 * current_set from GlobalGameSettings, dims the button if it sits at its bound, places the shared
 * blocks_list at that set's page and writes the label. In Update, a click close to the button
 * steps current_set, updates both buttons' alpha, and starts two frame-based animations: a scale
 * pulse on the button and a slide of blocks_list to the new page. RefreshButton then rewrites the
 * label and saves the set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlocksSetScript : MonoBehaviour
{

    /// <summary>
    /// Goes from "wait" to "pressed" while the button grows, then "back" while it shrinks, then
    /// returns to "wait".
    /// </summary>
    private string button_status = "wait";

    private float scale_speed_up = 0.04f;
    private float scale_speed_down = 0.02f;

    /// <summary>
    /// The list moves 0.5 world units per frame, not scaled by deltaTime, so one 12-unit page takes
    /// 24 frames.
    /// </summary>
    private float block_list_speed = 0.5f;
    /// <summary>
    /// Holds "wait", "move_next" or "move_prev". Each button instance keeps its own value, but both
    /// move the same blocks_list transform.
    /// </summary>
    private string blocks_list_status = "wait";

    //экранные координаты пальца нажавшего на экран
    private Vector3 currentCursorPos;
    //тач в мировые координаты
    private Vector3 inputPos;
    private Camera guiCamera;//главная камера для перевода экранных координат в мировые

    private float distance;

    public enum ButtonType
    {
        next, prev
    };
    //создание переменной отображающей тип 
    public ButtonType buttonType;

    public SpriteRenderer button_sprite;

    private Text BlocksSet;
    private string buttonMode;//переменная содержащая тип кнопки

    /// <summary>
    /// After any step this other button is set back to full alpha, because moving away from one
    /// bound always allows the opposite direction again.
    /// </summary>
    public SpriteRenderer another_button;
    private Transform blocks_list;

    // Use this for initialization
    void Start()
    {
        guiCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
        BlocksSet = GameObject.Find("BlocksSet").GetComponent<Text>();
        blocks_list = GameObject.Find("blocks_list").transform;

        switch (buttonType)
        {
            case ButtonType.next:
                buttonMode = "next";//если наша кнопка, которую мы добавляем в инспекторе это next то мы определяем тип нашей кнопки
                break;

            case ButtonType.prev:
                buttonMode = "prev";
                break;
        }
        //делаем определенные кнопки не активными
        if (GlobalGameSettings.SharedInstance.current_set == GlobalGameSettings.SharedInstance.max_set && buttonMode == "next")
        {
            // Alpha 0.2 marks a button at its bound. Clicks on it still pass the distance test,
            // but the bound checks in Update stop any change.
            button_sprite.color = new Color(1, 1, 1, 0.2f);
        }

        if (GlobalGameSettings.SharedInstance.current_set == 1 && buttonMode == "prev")
        {
            button_sprite.color = new Color(1, 1, 1, 0.2f);
        }

        // Set n sits at x = -12 * (n - 1), so set 3 is at -24. Placing the list here shows the
        // saved set at once, without a slide.
        blocks_list.position = new Vector3(-12 * (GlobalGameSettings.SharedInstance.current_set - 1), blocks_list.position.y, blocks_list.position.z);
        RefreshButton();
    }

    // Update is called once per frame
    void Update()
    {

        //запоминаем координаты в настоящий момент
        currentCursorPos = guiCamera.ScreenToWorldPoint(GetInputPosition());//для ИГРОВОЙ камеры тоже
        inputPos = Camera.main.ScreenToWorldPoint(GetInputPosition());//в игровых мировых координатах
        inputPos.z = 0;

        //если есть нажатие/тап
        if (HasInput())
        {
            // A click counts only within 0.6 world units of the button's centre, measured in
            // guiCamera's world space with z ignored.
            distance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(currentCursorPos.x, currentCursorPos.y));
            //если расстояние меньше чем величина коллайдера кнопки то обрабатываем нажатие
            if (distance < 0.6f)
            {
                if (buttonMode == "next" && GlobalGameSettings.SharedInstance.current_set < GlobalGameSettings.SharedInstance.max_set)
                {
                    GlobalGameSettings.SharedInstance.current_set++;
                    if (GlobalGameSettings.SharedInstance.current_set == GlobalGameSettings.SharedInstance.max_set)
                    {
                        button_sprite.color = new Color(1, 1, 1, 0.2f);
                    }
                    else
                    {
                        button_sprite.color = new Color(1, 1, 1, 1);
                    }
                    another_button.color = new Color(1, 1, 1, 1);
                    button_status = "pressed";
                    blocks_list_status = "move_next";
                }

                if (buttonMode == "prev" && GlobalGameSettings.SharedInstance.current_set > 1)
                {
                    GlobalGameSettings.SharedInstance.current_set--;
                    if (GlobalGameSettings.SharedInstance.current_set == 1)
                    {
                        button_sprite.color = new Color(1, 1, 1, 0.2f);
                    }
                    else
                    {
                        button_sprite.color = new Color(1, 1, 1, 1);
                    }
                    another_button.color = new Color(1, 1, 1, 1);
                    button_status = "pressed";
                    blocks_list_status = "move_prev";
                }
                // This runs for any click inside the radius, even one at a bound that changed
                // nothing, so the label is rewritten and the set saved again.
                RefreshButton();
            }
        }

        // After its first pulse the button rests at 1.3. It grows 0.04 per frame until it passes
        // 1.6 (about 8 frames), is clamped there, then shrinks 0.02 per frame until it drops below
        // 1.3 (about 15 frames) and is clamped back.
        if (button_status == "pressed")
        {
            transform.localScale = new Vector3(transform.localScale.x + scale_speed_up, transform.localScale.y + scale_speed_up, 1);

            if (transform.localScale.x > 1.6f)
            {
                button_status = "back";
                transform.localScale = new Vector3(1.6f, 1.6f, 1);
            }
        }

        if (button_status == "back")
        {
            transform.localScale = new Vector3(transform.localScale.x - scale_speed_down, transform.localScale.y - scale_speed_down, 1);

            if (transform.localScale.x < 1.3f)
            {
                button_status = "wait";
                transform.localScale = new Vector3(1.3f, 1.3f, 1);
            }
        }

        if (blocks_list_status == "move_next")
        {
            blocks_list.position = new Vector3(blocks_list.position.x - block_list_speed, blocks_list.position.y, blocks_list.position.z);
            // The target is recomputed from current_set every frame, so a click during a slide
            // just changes the target. The <= test plus the snap absorb overshoot; going from 0
            // toward -12, the list lands on -12 on the 24th frame.
            if (blocks_list.position.x <= -12 * (GlobalGameSettings.SharedInstance.current_set - 1))
            {
                blocks_list_status = "wait";
                blocks_list.position = new Vector3(-12 * (GlobalGameSettings.SharedInstance.current_set - 1), blocks_list.position.y, blocks_list.position.z);
            }

        }

        if (blocks_list_status == "move_prev")
        {
            blocks_list.position = new Vector3(blocks_list.position.x + block_list_speed, blocks_list.position.y, blocks_list.position.z);
            if (blocks_list.position.x >= -12 * (GlobalGameSettings.SharedInstance.current_set - 1))
            {
                blocks_list_status = "wait";
                blocks_list.position = new Vector3(-12 * (GlobalGameSettings.SharedInstance.current_set - 1), blocks_list.position.y, blocks_list.position.z);
            }

        }

    }

    /// <summary>
    /// gameLanguage 0, 1 or 2 selects the heading and the matching name array. The array is indexed
    /// by current_set - 1, so set 1 uses element 0. Any other language value leaves the text
    /// unchanged, but the set is still saved.
    /// </summary>
    public void RefreshButton()
    {
        if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
        {
            BlocksSet.text = "blocks set \n" + GlobalGameSettings.SharedInstance.blocks_set_names_eng[GlobalGameSettings.SharedInstance.current_set - 1];
        }
        if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
        {
            BlocksSet.text = "набор блоков \n" + GlobalGameSettings.SharedInstance.blocks_set_names_rus[GlobalGameSettings.SharedInstance.current_set - 1];
        }
        if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
        {
            BlocksSet.text = "方块图案 \n" + GlobalGameSettings.SharedInstance.blocks_set_names_chin[GlobalGameSettings.SharedInstance.current_set - 1];
        }

        GlobalGameSettings.SharedInstance.SaveBloxSet();
    }

    private bool HasInput()
    {
        return Input.GetMouseButtonDown(0);
    }

    public Vector3 GetInputPosition()
    {
        //в данной реализации работаем только с мышью
        return Input.mousePosition;
    }

}
