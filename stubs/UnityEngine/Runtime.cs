// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement), not the
// engine: time and input that the host sets, the log, object lookup, random numbers, the active
// scene and the UI image.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host advances time once a frame.</summary>
    public static class Time
    {
        public static float deltaTime { get; set; } = 0.02f;
        public static float time { get; set; }
    }

    /// <summary>
    /// The host presses and releases keys; a key counts as pressed down in the frame it went down,
    /// until the host starts the next frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => s_held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_held.Add(key)) s_down.Add(key);
            if (!held) s_held.Remove(key);
        }

        public static void NextFrame() => s_down.Clear();
    }

    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Every live object of the type, loaded assets included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live<T>().ToArray();
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static float value
        {
            get
            {
                lock (s_random) return (float)s_random.NextDouble();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene s_active = new Scene { name = "start" };

        public static Scene GetActiveScene() => s_active;

        public static void LoadScene(string sceneName) => s_active = new Scene { name = sceneName };
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}
