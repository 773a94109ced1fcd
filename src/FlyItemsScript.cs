/*
 * Animates a short-lived combo label. It picks a sprite from the global combo multiplier, then
 * over 130 fixed steps rises, grows and fades before destroying its own object.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyItemsScript : MonoBehaviour
{
  

    private bool isTopLevelReach;

    private int flyCount;

    private float alphaCount;

    
    private float dx;
    private float dy;
    private float angle;

    private float a;
    private float b;

    private Transform waterIcon;
    private Transform foamIcon;
    private Transform lifeIcon;
    private Transform ladderIcon;
    private Transform timeIcon;

    public List<Sprite> combo_sprites = new List<Sprite>();

    private SpriteRenderer flyItemSprite;
    



    
    void Start()
    {
        isTopLevelReach = false;
        flyCount = 0;
        alphaCount = 1;

        flyItemSprite = this.gameObject.GetComponent<SpriteRenderer>();

        // A multiplier of 2 to 6 picks combo_sprites 0 to 4, and 7 or more uses entry 5, so the
        // list needs six sprites. A multiplier of 1 or less keeps the sprite already set.
        if (GlobalGameSettings.SharedInstance.combo_multiply >1)
        {
            if (GlobalGameSettings.SharedInstance.combo_multiply < 7)
            {
                flyItemSprite.sprite = combo_sprites[GlobalGameSettings.SharedInstance.combo_multiply-2];

            } else
            {
                flyItemSprite.sprite = combo_sprites[5];
            }
        }
       
    }

    void FixedUpdate()
    {
        if (isTopLevelReach == false)
        {
            transform.position = new Vector3(transform.position.x , transform.position.y + 0.015f, 0);
            transform.localScale = transform.localScale + new Vector3(0.004f, 0.004f, 0f);
            alphaCount -= 0.0025f;
            flyItemSprite.color = new Color(1, 1, 1, alphaCount);



            // At the default 0.02 s fixed step, 130 steps last 2.6 s. By then the object has risen
            // 1.95 units, grown by 0.52 in scale and faded only to alpha 0.675 before it is
            // destroyed.
            flyCount += 1;

            if (flyCount == 130)
            {
                isTopLevelReach = true;
                flyCount = 0;
              

                Destroy(this.gameObject);

            }
        }


    }
}
