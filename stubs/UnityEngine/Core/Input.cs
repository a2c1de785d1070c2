// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode (engine not available here): touches and key presses given by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public sealed class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly HashSet<string> keys = new HashSet<string>();

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static bool GetKeyDown(string name) { return keys.Contains(name.ToLowerInvariant()); }

        // Host API: touches stay until changed; a key is down for the next frame only.
        public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }
        public static void PressKey(KeyCode key) { PressKey(key.ToString()); }
        public static void PressKey(string name) { keys.Add(name.ToLowerInvariant()); }

        internal static void EndFrame() { keys.Clear(); }
        internal static void Reset() { touches = new Touch[0]; keys.Clear(); }
    }
}
