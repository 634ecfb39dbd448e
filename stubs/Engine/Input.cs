// Stand-in for Unity's engine (not the real UnityEngine): keys, Input fed by the host, Time and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    /// <summary>
    /// What the host pressed: a key held is down from the frame it was pressed; KeyDown and KeyUp
    /// last one frame; the mouse motion is that of the frame.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> releaseNextFrame = new HashSet<KeyCode>();
        private static float mouseX;
        private static float mouseY;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>"Horizontal" (D/Right minus A/Left), "Vertical" (W/Up minus S/Down), "Mouse X", "Mouse Y".</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X":
                    return mouseX;
                case "Mouse Y":
                    return mouseY;
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        private static float Pair(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

        // Down and held this frame, up the next.
        internal static void Press(KeyCode key)
        {
            held.Add(key);
            down.Add(key);
            releaseNextFrame.Add(key);
        }

        internal static void Hold(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
            releaseNextFrame.Remove(key);
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
            releaseNextFrame.Remove(key);
        }

        internal static void Move(float dx, float dy)
        {
            mouseX += dx;
            mouseY += dy;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in releaseNextFrame)
            {
                held.Remove(key);
                up.Add(key);
            }
            releaseNextFrame.Clear();
            mouseX = 0f;
            mouseY = 0f;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            releaseNextFrame.Clear();
            mouseX = 0f;
            mouseY = 0f;
        }
    }

    /// <summary>
    /// Game time, advanced by the host's frames: a frame lasts 1 / Application.targetFrameRate
    /// when that is above 0, else 0.02; fixed steps last 0.02. Inside a fixed step deltaTime and
    /// time are those of the step, as in Unity.
    /// </summary>
    public static class Time
    {
        internal static double now;
        internal static double fixedNow;
        internal static double step = 0.02;
        internal const double fixedStep = 0.02;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)step;

        public static float unscaledDeltaTime => (float)step;

        public static float time => (float)(inFixedStep ? fixedNow : now);

        public static float fixedTime => (float)fixedNow;

        public static float fixedDeltaTime => (float)fixedStep;

        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            step = Application.targetFrameRate > 0 ? 1.0 / Application.targetFrameRate : 0.02;
            now += step;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0.0;
            fixedNow = 0.0;
            step = 0.02;
            inFixedStep = false;
            frameCount = 0;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    /// <summary>Only kept, for the host's display.</summary>
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }
}
