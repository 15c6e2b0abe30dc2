// Stand-in for the Unity engine (UnityEngine): Input, Touch, KeyCode and Screen; the host feeds keys and touches (Host.PressKey, Host.SetTouches).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, E }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Touch[] current = new Touch[0];

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }
        public static Touch GetTouch(int index) { return current[index]; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity also switches the window's
        /// fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
