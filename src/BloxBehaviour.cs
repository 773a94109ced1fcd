/*
 * A single block on the board. InitializeBlox gives it a sprite from blox_elements and, when it is
 * placed above y 6.5, asks the scene's controller to show the level end screen. MarkBlox tints its
 * base. DestroyBlox starts a 0.8 s flashing countdown in Update; near its end the countdown spawns
 * a fly effect, reports to the controller through DeleteBlox, and then removes the object. The
 * controller and the effect are chosen by the active scene's name.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public class BloxBehaviour : MonoBehaviour
{

    public List<Sprite> blox_elements = new List<Sprite>();
    public int current_element_num;
    public bool start_destroy;
    public bool check_for_destroy;

    private SpriteRenderer blox_sprite;
    /// <summary>
    /// A positive value darkens the sprite each frame and a negative one brightens it; the sign
    /// flips at the 0.3 and 1 limits.
    /// </summary>
    private float flash_color_speed = 0.2f;

    private float start_destroy_timer = 0.8f;
    private bool is_score_fly;

    public SpriteRenderer blox_base;

    // Use this for initialization
    void Start()
    {
       blox_sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (start_destroy)
        {
            start_destroy_timer -= Time.deltaTime;
            // The first pass darkens 0.2 per frame (1, 0.8, 0.6, 0.4, then 0.2 clamped to 0.3).
            // After that the sprite brightens and darkens 0.1 per frame until the timer runs out.
            blox_sprite.color = new Color(blox_sprite.color.r - flash_color_speed,  blox_sprite.color.g - flash_color_speed, blox_sprite.color.b - flash_color_speed, 1); 
            if (blox_sprite.color.r < 0.3f)
            {
                flash_color_speed = -0.1f;
                blox_sprite.color = new Color(0.3f, 0.3f, 0.3f, 1);
            }

            if (blox_sprite.color.r >= 1)
            {
                flash_color_speed = 0.1f;
                blox_sprite.color = new Color(1, 1, 1, 1);
            }

            // is_score_fly makes the effect and the DeleteBlox report happen once, about 0.05 s
            // before removal, not every frame. Tutorial reports without spawning an effect.
            if (start_destroy_timer < 0.05f && !is_score_fly)
            {
                is_score_fly = true;
                if (SceneManager.GetActiveScene().name == "InfinityMode")
                {
                    GameObject fly_anim = Instantiate(Resources.Load("FlyScore10"), new Vector2(this.transform.position.x, this.transform.position.y), this.transform.rotation) as GameObject; //создание
                    fly_anim.transform.position = new Vector2(this.transform.position.x, this.transform.position.y+0.1f);
                    GameObject.Find("GameControl").GetComponent<GameControlInfinityScript>().DeleteBlox();
                }

                else if (SceneManager.GetActiveScene().name == "LevelMode")
                {
                    GameObject fly_anim = Instantiate(Resources.Load("FlyCombo"), new Vector2(this.transform.position.x, this.transform.position.y), this.transform.rotation) as GameObject; //создание
                    fly_anim.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 0.1f);
                    GameObject.Find("GameControl").GetComponent<GameControlScript>().DeleteBlox();
                }

                else if (SceneManager.GetActiveScene().name == "Tutorial")
                {
                    GameObject.Find("GameControl").GetComponent<GameTutorialScript>().DeleteBlox();
                }
            }

            if (start_destroy_timer <= 0)
            {
                start_destroy = false;
                Destroy(gameObject);
            }
        }
    }

    public void InitializeBlox(int element_blox_number)
    {
        current_element_num = element_blox_number;
        GetComponent<SpriteRenderer>().sprite = blox_elements[current_element_num];

        // A block initialized above this height ends the level. Scenes other than LevelMode and
        // InfinityMode ignore it.
        if (transform.position.y > 6.5f)
        {
            if (SceneManager.GetActiveScene().name == "LevelMode")
            {
                GameObject.Find("GameControl").GetComponent<GameControlScript>().ShowLevelEndScreen();
            }

            else if (SceneManager.GetActiveScene().name == "InfinityMode")
            {
                GameObject.Find("GameControl").GetComponent<GameControlInfinityScript>().ShowLevelEndScreen();
            }
        }

    }

    public void MarkBlox()
    {
        // Only the base renderer is tinted; the element sprite stays as it is.
        blox_base.color = new Color(0.5f, 1f, 0f, 1);
    }

    public void DestroyBlox()
    {
        // This only raises the flag; the flashing, report and removal happen over the following
        // frames. A second call does not restart the timer.
        start_destroy = true;
    }

}
