/*
 * Animates a tutorial hand sprite through one of three looping motions: a side-to-side swipe, a
 * press that shrinks and tilts, or a downward drag that pauses and restarts. ResetFinger picks the
 * motion and puts the hand back at its start; after that, Update moves it a fixed step each frame.
 * animation_stage holds the phase within the motion. Each phase runs until it passes its limit,
 * then it is clamped to that limit and the next phase begins. Start caches the renderer and hides
 * the hand, so ShowSprite and HideSprite depend on Start having run.
 */
using UnityEngine;

public class TutorialFingerScript : MonoBehaviour
{
	/// <summary>
	/// Step sizes are applied per Update call, not per second, so the pace follows the frame rate.
	/// </summary>
	private float finger_speed = 0.06f;
	private float finger_speed2 = 0.04f;
	private float finger_speed3 = 0.15f;
	private float finger_scale_speed = 0.002f;
	/// <summary>
	/// 0 means no motion and 1 to 3 select a motion; only ResetFinger changes it.
	/// </summary>
	private int current_animation;
	private int animation_stage = 1;
	private float finger_timer;
	private SpriteRenderer finger_sprite;

	private void Start()
	{
		finger_sprite = GetComponent<SpriteRenderer>();
		HideSprite();
	}

	private void Update()
	{
		// Swipe example from ResetFinger's x of 1.4: moving left 0.06 a frame passes -2 after 57
		// frames. The hand then moves right 0.06 to 2 and left 0.04 to 0, and later loops start
		// from 0 rather than 1.4.
		if (current_animation == 1)
		{
			if (animation_stage == 1)
			{
				transform.localPosition = new Vector3(transform.localPosition.x - finger_speed, transform.localPosition.y, transform.localPosition.z);
			}
			if (animation_stage == 2)
			{
				transform.localPosition = new Vector3(transform.localPosition.x + finger_speed, transform.localPosition.y, transform.localPosition.z);
			}
			if (animation_stage == 3)
			{
				transform.localPosition = new Vector3(transform.localPosition.x - finger_speed2, transform.localPosition.y, transform.localPosition.z);
			}
			// The limit checks come after the moves, so any overshoot is clamped in the same frame
			// it happens.
			if (transform.localPosition.x < -2f && animation_stage == 1)
			{
				animation_stage = 2;
				transform.localPosition = new Vector3(-2f, transform.localPosition.y, transform.localPosition.z);
			}
			if (transform.localPosition.x > 2f && animation_stage == 2)
			{
				animation_stage = 3;
				transform.localPosition = new Vector3(2f, transform.localPosition.y, transform.localPosition.z);
			}
			if (transform.localPosition.x < 0f && animation_stage == 3)
			{
				animation_stage = 1;
				transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
			}
		}
		if (current_animation == 2)
		{
			if (animation_stage == 1)
			{
				// Press shrinks from 1 to 0.9 while tilting forward to 30 degrees, then grows back.
				// At 0.002 and 0.6 degrees per frame that is about 50 frames each way.
				transform.localScale = new Vector3(transform.localScale.x - finger_scale_speed, transform.localScale.y - finger_scale_speed, transform.localScale.z);
				transform.Rotate(new Vector3(1f, 0f, 0f), 0.6f);
			}
			if (animation_stage == 2)
			{
				transform.localScale = new Vector3(transform.localScale.x + finger_scale_speed, transform.localScale.y + finger_scale_speed, transform.localScale.z);
				transform.Rotate(new Vector3(1f, 0f, 0f), -0.6f);
			}
			// Snapping to exact scale and to a fresh rotation removes the drift that builds up
			// from the small per-frame steps.
			if (transform.localScale.x < 0.9f && animation_stage == 1)
			{
				animation_stage = 2;
				transform.localScale = new Vector3(0.9f, 0.9f, transform.localScale.z);
				transform.localRotation = Quaternion.Euler(30f, 0f, 0f);
			}
			if (transform.localScale.x > 1f && animation_stage == 2)
			{
				animation_stage = 1;
				transform.localScale = new Vector3(1f, 1f, transform.localScale.z);
				transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			}
		}
		// Only motion 3 gets past here; motion 0 and any other value do nothing.
		if (current_animation != 3)
		{
			return;
		}
		if (animation_stage == 1)
		{
			// Falling 0.15 a frame from y 0 passes -5 after 34 frames.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - finger_speed3, transform.localPosition.z);
		}
		if (animation_stage == 2)
		{
			// Starting from 1, a 0.02 step holds the hand at the bottom for about 50 frames.
			finger_timer -= 0.02f;
			if (finger_timer <= 0f)
			{
				animation_stage = 1;
				// Jumps back to ResetFinger's start point but keeps the current z.
				transform.localPosition = new Vector3(1.4f, 0f, transform.localPosition.z);
			}
		}
		if (transform.localPosition.y < -5f && animation_stage == 1)
		{
			animation_stage = 2;
			transform.localPosition = new Vector3(transform.localPosition.x, -5f, transform.localPosition.z);
			finger_timer = 1f;
		}
	}

	public void HideSprite()
	{
		finger_sprite.color = new Color(1f, 1f, 1f, 0f);
	}

	private void ShowSprite()
	{
		finger_sprite.color = new Color(1f, 1f, 1f, 1f);
	}

	public void ResetFinger(int cur_anim)
	{
		// Values of 4 and above are ignored, leaving the current motion running. 0 is accepted: it
		// stops all motion but still shows the hand at its start.
		if (cur_anim < 4)
		{
			current_animation = cur_anim;
			animation_stage = 1;
			transform.localPosition = new Vector3(1.4f, 0f, 10f);
			transform.localScale = new Vector3(1f, 1f, transform.localScale.z);
			transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			ShowSprite();
		}
	}
}
