// Stand-in for UnityEngine's Input, Touch and KeyCode: no devices, values are set by tests or the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId, tapCount;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        // Held state and the frame in which a switch (key, mouse button, named button) changed.
        static readonly Dictionary<string, bool> held = new Dictionary<string, bool>();
        static readonly Dictionary<string, int> changed = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        // A change made between frames shows as Down/Up during the next frame.
        static void Set(string k, bool down)
        {
            if (Held(k) == down) return;
            held[k] = down;
            changed[k] = Time.frameCount + 1;
        }
        static bool Held(string k) { bool v; return held.TryGetValue(k, out v) && v; }
        static bool Edge(string k, bool down) { int f; return Held(k) == down && changed.TryGetValue(k, out f) && f == Time.frameCount; }

        public static void SetKey(KeyCode key, bool down) { Set("k" + key, down); }
        public static bool GetKey(KeyCode key) { return Held("k" + key); }
        public static bool GetKeyDown(KeyCode key) { return Edge("k" + key, true); }
        public static bool GetKeyUp(KeyCode key) { return Edge("k" + key, false); }

        public static void SetMouseButton(int button, bool down) { Set("m" + button, down); }
        public static bool GetMouseButton(int button) { return Held("m" + button); }
        public static bool GetMouseButtonDown(int button) { return Edge("m" + button, true); }
        public static bool GetMouseButtonUp(int button) { return Edge("m" + button, false); }

        public static void SetButton(string name, bool down) { Set("b" + name, down); }
        /// <summary>
        /// Button names need no setup here, and one never set reads as not held; Unity throws an
        /// ArgumentException for a button name that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string name) { return Held("b" + name); }
        public static bool GetButtonDown(string name) { return Edge("b" + name, true); }
        public static bool GetButtonUp(string name) { return Edge("b" + name, false); }

        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>
        /// An axis never set reads 0, and a set value is returned as is with no smoothing; Unity
        /// throws an ArgumentException for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string name) { float v; axes.TryGetValue(name, out v); return v; }

        internal static void ResetState()
        {
            held.Clear(); changed.Clear(); axes.Clear();
            mousePosition = acceleration = Vector3.zero;
            deviceOrientation = DeviceOrientation.Unknown;
            touches = new Touch[0];
        }
    }
}
