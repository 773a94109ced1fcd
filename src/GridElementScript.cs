/*
 * Represents one grid cell that tracks the block overlapping it through 2D trigger callbacks and
 * passes mark and destroy requests on to that block's BloxBehaviour. While a Blox-tagged collider
 * stays inside, the cell stores that object and its current_element_num as blox_type. On exit both
 * are reset to null and -1. ShowGridElement starts a fade-in that Update runs until the sprite is
 * opaque.
 */
using UnityEngine;

public class GridElementScript : MonoBehaviour
{
    public GameObject blox;
    public Vector2Int elem_coor;
    public int blox_type = -1;
    public bool check_for_destroy = false;
    private bool is_showing = false;

    private float show_speed = 0.03f;
    private SpriteRenderer grid_sprite;

    // Start is called before the first frame update
    void Start()
    {
        grid_sprite = gameObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (is_showing)
        {
            // Alpha rises by 0.03 per frame, so starting from 0 it reaches 1.02 after 34 frames,
            // and the branch below clamps it to exactly 1.
            grid_sprite.color = new Color(1.0f, 1.0f, 1.0f, grid_sprite.color.a + show_speed);
            if (grid_sprite.color.a >= 1.0f)
            {
                is_showing = false;
                grid_sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }
    }

    public void MarkBlox()
    {
        blox.gameObject.GetComponent<BloxBehaviour>().MarkBlox();
    }

    public void DestroyBlox()
    {
        blox.gameObject.GetComponent<BloxBehaviour>().DestroyBlox();
    }

    public void MarkBloxForDestroy()
    {
        blox.gameObject.GetComponent<BloxBehaviour>().check_for_destroy = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Blox")
        {
            blox = collision.gameObject;
            blox_type = collision.gameObject.GetComponent<BloxBehaviour>().current_element_num;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        blox = null;
        blox_type = -1;
    }

    public void ShowGridElement()
    {
        is_showing = true;
    }
}
