// Stand-in for Unity's Input, Touch and KeyCode (engine stand-in, stubs/UnityEngine). There is no device:
// the player (stubs/Player) feeds each frame's touches and held keys through StandIn.Device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static Touch[] pendingTouches;
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingKeys;

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always true in this stub; Unity reports whether the device has a touchscreen.
        /// </summary>
        public static bool touchSupported => true;
        /// <summary>
        /// Settable here and starting at straight-down gravity; in Unity acceleration is read-only
        /// and comes from the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get; set; } = new Vector3(0f, -1f, 0f);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool anyKey => held.Count > 0 || touches.Length > 0;
        public static bool anyKeyDown => down.Count > 0 || touches.Any(t => t.phase == TouchPhase.Began);

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 can report true, and only from the first touch; Unity reads the real mouse
        /// for every button index.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && touches.Length > 0 && touches[0].phase != TouchPhase.Ended && touches[0].phase != TouchPhase.Canceled;
        public static bool GetMouseButtonDown(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
        public static bool GetMouseButtonUp(int button) => button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Ended;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void SetNextFrame(Touch[] nextTouches, IEnumerable<KeyCode> nextKeys)
        {
            pendingTouches = nextTouches;
            pendingKeys = nextKeys == null ? null : new HashSet<KeyCode>(nextKeys);
        }

        internal static void BeginFrame()
        {
            touches = pendingTouches ?? new Touch[0];
            var nowHeld = pendingKeys ?? new HashSet<KeyCode>();
            down = new HashSet<KeyCode>(nowHeld.Except(held));
            up = new HashSet<KeyCode>(held.Except(nowHeld));
            held = nowHeld;
            pendingTouches = null;
            pendingKeys = null;
            if (touches.Length > 0) mousePosition = touches[0].position;
        }

        internal static void Reset()
        {
            touches = new Touch[0];
            pendingTouches = null;
            pendingKeys = null;
            held.Clear();
            down.Clear();
            up.Clear();
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The player's hand on the device: what it sets here is what Input reports in the next frame.</summary>
    public static class Device
    {
        public static void Next(Touch[] touches, params KeyCode[] heldKeys) => Input.SetNextFrame(touches, heldKeys);
    }
}
