// Stand-in for the game engine's input, screen and time. The host sets this frame's touches, the mouse
// and the keys pressed; as on a phone, the first touch also drives mouse button 0 and the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>Host: this frame's touches.</summary>
        public static Touch[] touches = new Touch[0];
        /// <summary>Host: mouse button 0 held.</summary>
        public static bool mouseHeld;
        /// <summary>Host: keys pressed this frame; cleared after it.</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool wasHeld;

        static bool held { get { return touches.Length > 0 ? touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled : mouseHeld; } }

        public static Vector3 mousePosition { get { return touches.Length > 0 ? touches[0].position : mouse; } set { mouse = value; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

        internal static void EndFrame()
        {
            wasHeld = held;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            touches = new Touch[0];
            mouseHeld = wasHeld = false;
            mouse = new Vector3();
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>Set by the host; portrait by default.</summary>
        public static int width = 720, height = 1280;
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 60; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static int frameCount { get { return Player.frameCount; } }
    }
}
