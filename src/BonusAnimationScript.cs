/*
 * Animates a bonus slot. SetBonus stores the bonus kind, shows the slot item and its number
 * marker, and picks a first sprite. While current_bonus is above zero, Update pulses the scale
 * between 0.9 and 1.1 and swaps the shown sprite at each low point. Kind 3 steps through
 * arrow_set; the other kinds show random elements from the block set chosen by current_set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BonusAnimationScript : MonoBehaviour
{

    public int current_bonus;
    public List<Sprite> blox_set = new List<Sprite>();
    public List<Sprite> blox_set_fruits = new List<Sprite>();
    public List<Sprite> arrow_set = new List<Sprite>();

    public SpriteRenderer cb_item_sprite;
    public GameObject cb_item;

    public GameObject cb2_number;
    public GameObject cb3_number;
    public GameObject cb5_bumber;

    /// <summary>
    /// Indexes arrow_set for kind 3, and blox_set or blox_set_fruits for the other kinds.
    /// </summary>
    private int current_fruit;

    private float scale_speed = 0.01f;
    private float scale_speed2 = 0.005f;
    private string scale_status = "up";

    // Use this for initialization
    void Start()
    {
			
    }

    // Update is called once per frame
    void Update()
    {
        if (current_bonus > 0)
        {
            // The scale grows 0.01 per frame (20 frames from 0.9 to 1.1) and shrinks 0.005 per
            // frame (40 frames), so the sprite changes about every 60 frames.
            if (scale_status == "up")
            {
                transform.localScale = new Vector3(transform.localScale.x + scale_speed, transform.localScale.y + scale_speed, transform.localScale.z);
            }
            else
            {
                transform.localScale = new Vector3(transform.localScale.x - scale_speed2, transform.localScale.y - scale_speed2, transform.localScale.z);
            }

            if (transform.localScale.x > 1.1f && scale_status == "up")
            {
                scale_status = "down";
                transform.localScale = new Vector3(1.1f, 1.1f, 1);
            }

            if (transform.localScale.x < 0.9f && scale_status == "down")
            {
                scale_status = "up";
                transform.localScale = new Vector3(0.9f, 0.9f, 1);

                if (current_bonus == 3)
                {
                    // The arrows wrap around; with four arrows the index runs 0, 1, 2, 3, 0.
                    if (current_fruit < arrow_set.Count - 1)
                    {
                        current_fruit++;
                    }
                    else
                    {
                        current_fruit = 0;
                    }
                    SetArrowInSlot();
                }
                else
                {
                    // The int overload of Random.Range excludes its maximum, so a value of 5 gives
                    // 0 to 4. Both sprite lists need at least that many entries.
                    current_fruit = Random.Range(0, GlobalGameSettings.SharedInstance.current_triblox_elements);

                    SetFruitInSlot();
                }
            }
        }

    }

    private void SetArrowInSlot()
    {
        cb_item_sprite.sprite = arrow_set[current_fruit];
    }

    private void SetFruitInSlot()
    {
        // Only sets 1 and 2 have sprite lists here. Any other current_set leaves the previous
        // sprite in place.
        if (GlobalGameSettings.SharedInstance.current_set == 1)
        {
            cb_item_sprite.sprite = blox_set[current_fruit];
        }

        if (GlobalGameSettings.SharedInstance.current_set == 2)
        {
            cb_item_sprite.sprite = blox_set_fruits[current_fruit];
        }
    }


    /// <summary>
    /// A value outside 1 to 4 still activates cb_item but sets no marker or sprite.
    /// </summary>
    public void SetBonus (int bonus_numer)
    {
        current_bonus = bonus_numer;

        cb_item.SetActive(true);

        if (bonus_numer == 1) // +2
        {
            cb2_number.SetActive(true);
            SetFruitInSlot();
        }
        if (bonus_numer == 2) // +3
        {
            cb3_number.SetActive(true);
            SetFruitInSlot();
        }
        if (bonus_numer == 3) // arrow
        {
            SetArrowInSlot();
        }
        if (bonus_numer == 4) // bomb
        {
            cb5_bumber.SetActive(true);
            SetFruitInSlot();
        }
    }
}
