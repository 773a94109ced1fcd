/*
 * Blasts a cracked block apart. After a short delay, Boom plays the attached clip once and pushes
 * each nearby Rigidbody2D tagged BloxCrack away from a point just below the block.
 */
using UnityEngine;

public class BloxCrackScript : MonoBehaviour
{

    private float boom_timer = 0.01f;
    private bool boom_it;
    private float blastRadius = 1;
    private float blastPower = 300;
    public Rigidbody2D crack1;
    public Rigidbody2D crack2;
    public Rigidbody2D crack3;
    public Rigidbody2D crack4;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!boom_it)
        {
            boom_timer -= Time.deltaTime;
            // With a 0.01 s delay, Boom runs on the first frame whose deltaTime reaches it.
            // boom_it keeps it from running twice.
            if (boom_timer <= 0)
            {
                boom_it = true;
                Boom();
            }
        }
    }

    private void Boom()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
        var explosionPos = transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, blastRadius);

        // The origin is moved 1 unit down after the overlap query, so the pieces fly mostly
        // upward. For example, a piece 0.2 right of centre gets the offset (0.2, 1) and an impulse
        // of (60, 300).
        explosionPos = new Vector3(explosionPos.x, explosionPos.y - 1, explosionPos.z);

        foreach (Collider2D hit in colliders)
        {
            Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
            if (rb != null && hit.tag=="BloxCrack")
            {
                float distanceX = rb.transform.position.x - explosionPos.x;
                float distanceY = rb.transform.position.y - explosionPos.y;
                rb.AddForce(new Vector2(distanceX * blastPower, distanceY * blastPower), ForceMode2D.Impulse);
            }
        }

    }

}
