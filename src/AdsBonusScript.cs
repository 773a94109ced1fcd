using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that grants a bonus piece after a video ad; a click within 0.6 world units pulses it up
/// to 1.4, eases back to 1.2, then destroys it.
/// </summary>
public class AdsBonusScript : MonoBehaviour
{

    private string button_status = "wait";

    private float scale_speed_up = 0.04f;
    private float scale_speed_down = 0.02f;

    //экранные координаты пальца нажавшего на экран
    private Vector3 currentCursorPos;
    //тач в мировые координаты
    private Vector3 inputPos;
    private Camera guiCamera;//главная камера для перевода экранных координат в мировые

    public float distance;

    // Use this for initialization
    void Start()
    {
        guiCamera = GameObject.Find("MainCamera").GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {

        if (button_status == "pressed")
        {
            // Grows 0.04 per frame; from 1.2 it needs about 5 frames to pass 1.4.
            transform.localScale = new Vector3(transform.localScale.x + scale_speed_up, transform.localScale.y + scale_speed_up, 1);

            if (transform.localScale.x > 1.4f)
            {
                button_status = "back";
                // Clamped so the shrink phase always starts from exactly 1.4.
                transform.localScale = new Vector3(1.4f, 1.4f, 1);
            }
        }

        if (button_status == "back")
        {
            transform.localScale = new Vector3(transform.localScale.x - scale_speed_down, transform.localScale.y - scale_speed_down, 1);

            if (transform.localScale.x < 1.2f)
            {
                button_status = "used";
                transform.localScale = new Vector3(1.2f, 1.2f, 1);
                GameObject.Find("AdsBonusText").GetComponent<Text>().text = "";
                // The button removes itself after one use, at the end of this frame, and takes no
                // click until then, so the bonus can be granted only once per instance.
                Destroy(gameObject);
            }
        }

        //запоминаем координаты в настоящий момент
        currentCursorPos = guiCamera.ScreenToWorldPoint(GetInputPosition());//для ИГРОВОЙ камеры тоже
        inputPos = Camera.main.ScreenToWorldPoint(GetInputPosition());//в игровых мировых координатах
        inputPos.z = 0;

        //если есть нажатие/тап
        if (HasInput())
        {
            distance = Vector2.Distance(new Vector2(this.transform.position.x, this.transform.position.y), new Vector2(currentCursorPos.x, currentCursorPos.y));
            // Only a button still waiting takes a click inside 0.6, so a click while the pulse
            // is playing generates no other multi item.
            if (distance < 0.6f && button_status == "wait")
            {
                button_status = "pressed";
                // Clearing the flag before generating the piece marks the video bonus as spent.
                GlobalGameSettings.SharedInstance.bonus_for_video = false;
                GameObject.Find("TribloxNext").GetComponent<TribloxBehaviour>().GenerateMultiItem();
            }
        }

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
