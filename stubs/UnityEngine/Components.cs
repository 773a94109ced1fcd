// Stand-in for the Unity engine: sprites, cameras, sound and the UI components that the scripts use.
// Nothing is drawn or heard here; the host prints what the screen would show.
namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder picture with a name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public int sortingOrder;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag == "MainCamera" && !go.destroyed && go.activeInHierarchy && go.GetComponent<Camera>() != null)
                    {
                        return go.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Orthographic: the screen's centre is the camera's x, y and its height spans twice the
        /// orthographic size.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen_point)
        {
            float units_per_pixel = 2 * orthographicSize / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (screen_point.x - Screen.width / 2f) * units_per_pixel, eye.y + (screen_point.y - Screen.height / 2f) * units_per_pixel, eye.z);
        }

        /// <summary>
        /// For the host: the pixel under a world point.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world_point)
        {
            float pixels_per_unit = Screen.height / (2 * orthographicSize);
            Vector3 eye = transform.position;
            return new Vector3(Screen.width / 2f + (world_point.x - eye.x) * pixels_per_unit, Screen.height / 2f + (world_point.y - eye.y) * pixels_per_unit, 0);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip one_clip)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }

    public class CanvasScaler : Component
    {
        public float matchWidthOrHeight;
    }
}
