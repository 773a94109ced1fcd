// Stand-in for the Unity engine: the frame loop, scenes, resources, time, input, screen,
// PlayerPrefs and the small static services that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers scenes and prefabs and runs the frames.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pending_destroy = new List<Object>();
        internal static string pending_scene;
        internal static string active_scene = "";
        static float fixed_time;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public const float fixed_delta_time = 0.02f;

        /// <summary>
        /// Forgets every object, scene, prefab and setting, for a fresh start in the same process.
        /// </summary>
        public static void Reset()
        {
            objects.ToArray().ToList().ForEach(DestroyNow);
            behaviours.Clear();
            pending_destroy.Clear();
            pending_scene = null;
            active_scene = "";
            fixed_time = 0;
            scenes.Clear();
            Resources.prefabs.Clear();
            Physics2D.Reset();
            Time.timeScale = 1;
            AudioListener.volume = 1;
            PlayerPrefs.Reset();
            Input.EndFrame();
        }

        /// <summary>
        /// Clears the loaded objects but those kept by DontDestroyOnLoad and builds the scene.
        /// </summary>
        public static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            pending_destroy.Clear();
            Physics2D.Reset();
            active_scene = name;
            scenes[name]();
        }

        public static void Frame(float delta_time)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            fixed_time += delta_time * Time.timeScale;
            while (Time.timeScale > 0 && fixed_time >= fixed_delta_time)
            {
                fixed_time -= fixed_delta_time;
                Time.deltaTime = fixed_delta_time;
                SendStarted("FixedUpdate");
                Physics2D.Step(fixed_delta_time);
            }
            Time.deltaTime = delta_time * Time.timeScale;
            SendStarted("Update");
            GUI.labels.Clear();
            SendStarted("OnGUI");
            foreach (Object o in pending_destroy.ToArray())
            {
                if (o is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (o is Component c && !c.destroyed)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    behaviours.Remove(c as MonoBehaviour);
                }
            }
            pending_destroy.Clear();
            if (pending_scene != null)
            {
                string name = pending_scene;
                pending_scene = null;
                LoadNow(name);
            }
            Input.EndFrame();
        }

        static void SendStarted(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// Sends a message to every script of every active object, as the phone's pause does.
        /// </summary>
        public static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Runs(b))
                {
                    Send(b, message, args);
                }
            }
        }

        internal static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = c.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                method?.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            go.destroyed = true;
            go.transform.parent_transform?.children.Remove(go.transform);
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                behaviours.Remove(c as MonoBehaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Registers a prefab for the host: it leaves the loaded objects and stays across scenes.
        /// </summary>
        public static void Add(string name, GameObject prefab)
        {
            prefabs[name] = prefab;
            foreach (GameObject go in Engine.objects.ToArray())
            {
                for (Transform t = go.transform; t != null; t = t.parent)
                {
                    if (t.gameObject == prefab)
                    {
                        Engine.objects.Remove(go);
                        go.components.ForEach(c => Engine.behaviours.Remove(c as MonoBehaviour));
                    }
                }
            }
        }

        public static Object Load(string name)
        {
            // A name that was never added throws KeyNotFoundException here, while Unity's
            // Resources.Load returns null.
            return prefabs[name];
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        Space
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool mouse_held;
        static bool mouse_down;
        static bool mouse_up;
        static float mouse_x;
        static List<KeyCode> keys_down = new List<KeyCode>();
        static List<Touch> touches = new List<Touch>();

        /// <summary>
        /// For the host: where the mouse is this frame (pixels) and whether its button is held.
        /// </summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mouse_x = position.x - mousePosition.x;
            mousePosition = position;
            mouse_down = held && !mouse_held;
            mouse_up = !held && mouse_held;
            mouse_held = held;
        }

        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touches.Add(new Touch { phase = phase, position = position });
        }

        public static void PressKey(KeyCode key)
        {
            keys_down.Add(key);
        }

        internal static void EndFrame()
        {
            mouse_down = false;
            mouse_up = false;
            mouse_x = 0;
            keys_down.Clear();
            touches.Clear();
        }

        public static bool GetMouseButtonDown(int button)
        {
            // The button argument is ignored and the host's single button is reported, while Unity
            // tells buttons 0, 1 and 2 apart.
            return mouse_down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouse_up;
        }

        public static float GetAxis(string axis_name)
        {
            // Any axis name returns the horizontal mouse move in pixels since the last sample,
            // while Unity reads the named axis from its input settings.
            return mouse_x;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys_down.Contains(key);
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, int> values;

        internal static void Reset()
        {
            values = null;
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('=');
                            values[parts[0]] = int.Parse(parts[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // This always returns Android, while Unity reports the platform actually running.
            get { return RuntimePlatform.Android; }
        }
    }

    public static class GUI
    {
        public static List<string> labels = new List<string>();

        public static void Label(Rect position, string text)
        {
            // The position is ignored and nothing is drawn; the text is only collected for
            // Host.Show, while Unity draws it in that rectangle.
            labels.Add(text);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name)
        {
            Engine.pending_scene = name;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.active_scene };
        }
    }
}
