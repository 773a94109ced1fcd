/*
 * Drives a next or previous level button that moves GlobalGameSettings.current_level within 1 to
 * max_level, saves it, and rewrites the shared GameLevel text. Start caches the camera and text
 * objects, turns buttonType into the string mode used by the checks, and dims the button if it
 * already sits at its limit. Update treats a mouse press within 0.6 world units of the button as a
 * click. On a click it changes the level, sets this button's alpha by whether it reached its
 * limit, makes the paired another_button opaque, and plays a grow-and-shrink animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonScript : MonoBehaviour
{
    public enum ButtonType
    {
        next,
        prev
    }


    public ButtonType buttonType;
    private Vector3 currentCursorPos;
    private Vector3 inputPos;
    private Camera guiCamera;
    private float distance;
    public SpriteRenderer button_sprite;
    private Text GameLevel;
    private string buttonMode;
    public SpriteRenderer another_button;

    private float scale_speed_up = 0.04f;
    private float scale_speed_down = 0.02f;
    private string button_status = "wait";

    // Start is called before the first frame update
    void Start()
    {
        guiCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
        GameLevel = GameObject.Find("GameLevel").GetComponent<Text>();
        
        switch (buttonType)
        {
            case ButtonType.next:
                buttonMode = "next";
                break;
            case ButtonType.prev:
                buttonMode = "prev";
                break;
            default:
                break;
        }

        // An alpha of 0.2 marks a button that cannot move further. With current_level 1 and
        // max_level 1, both buttons start dimmed.
        if ((GlobalGameSettings.SharedInstance.current_level == GlobalGameSettings.SharedInstance.max_level) && (buttonMode == "next"))
        {
            button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
        }

        if ((GlobalGameSettings.SharedInstance.current_level == 1) && (buttonMode == "prev"))
        {
            button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
        }

        RefreshButton();
    }

    // Update is called once per frame
    void Update()
    {
        // The hit test below uses currentCursorPos, taken through the camera object named
        // MainCamera.
        currentCursorPos = guiCamera.ScreenToWorldPoint(GetInputPosition());
        inputPos = Camera.main.ScreenToWorldPoint(GetInputPosition());
        inputPos.z = 0;

        if (HasInput())
        {
            distance = Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(currentCursorPos.x, currentCursorPos.y));
            // Only x and y count toward the 0.6 radius. A click at the limit changes nothing
            // except rerunning RefreshButton, and no animation starts.
            if (distance < 0.6f)
            {
                // Example: at level 4 with max_level 5, a click moves to 5 and dims this button,
                // because 5 equals max_level.
                if ((buttonMode == "next") && (GlobalGameSettings.SharedInstance.current_level < GlobalGameSettings.SharedInstance.max_level))
                {
                    GlobalGameSettings.SharedInstance.current_level++;
                    GlobalGameSettings.SharedInstance.SaveCurrentLevel();
                    if (GlobalGameSettings.SharedInstance.current_level == GlobalGameSettings.SharedInstance.max_level)
                    {
                        button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                    }
                    else
                    {
                        button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    }

                    // Moving away from one end always makes the opposite direction possible, so
                    // the paired button is brightened without a check.
                    another_button.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    button_status = "pressed";
                }

                if ((buttonMode == "prev") && (GlobalGameSettings.SharedInstance.current_level > 1))
                {
                    GlobalGameSettings.SharedInstance.current_level--;
                    GlobalGameSettings.SharedInstance.SaveCurrentLevel();
                    if (GlobalGameSettings.SharedInstance.current_level == 1)
                    {
                        button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                    }
                    else
                    {
                        button_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    }
                    another_button.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                    button_status = "pressed";
                }
                RefreshButton();
            }
        }

        // Starting from a scale of 1.3, the button grows by 0.04 per frame for about 8 frames and
        // is clamped at 1.6. It then shrinks by 0.02 per frame for about 15 frames and is clamped
        // at 1.3. A new click during the shrink sets pressed again and grows it from its current
        // size.
        if (button_status == "pressed")
        {
            transform.localScale = new Vector3(transform.localScale.x + scale_speed_up, transform.localScale.y + scale_speed_up, 1.0f);
            if (transform.localScale.x > 1.6f)
            {
                button_status = "back";
                transform.localScale = new Vector3(1.6f, 1.6f, 1.0f);
            }
        }
        if (button_status == "back")
        {
            transform.localScale = new Vector3(transform.localScale.x - scale_speed_down, transform.localScale.y - scale_speed_down, 1.0f);
            if (transform.localScale.x < 1.3f)
            {
                button_status = "wait";
                transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Both buttons write to the same GameLevel text. A gameLanguage value outside 0 to 2 leaves
    /// the text unchanged.
    /// </summary>
    public void RefreshButton()
    {
        if (GlobalGameSettings.SharedInstance.gameLanguage == 0)
        {
            GameLevel.text = "level \n" + GlobalGameSettings.SharedInstance.current_level;
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 1)
        {
            GameLevel.text = "уровень \n" + GlobalGameSettings.SharedInstance.current_level;
        }

        if (GlobalGameSettings.SharedInstance.gameLanguage == 2)
        {
            GameLevel.text = "关卡 \n" + GlobalGameSettings.SharedInstance.current_level;
        }
    }

    /// <summary>
    /// Fires only on the frame the left mouse button goes down, so holding the button steps the
    /// level just once.
    /// </summary>
    private bool HasInput()
    {
        return Input.GetMouseButtonDown(0);
    }

    public Vector3 GetInputPosition()
    {
        return Input.mousePosition;
    }
}
