// Stand-in for Unity's engine (not the real UnityEngine): keys, Input fed by the host, Time and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    None, Tab, Return, Escape, Space,
    Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, RightControl, LeftControl, Mouse0, Mouse1,
}

// Fed by the host: a held key is down from its press; KeyDown, KeyUp and the mouse motion last one frame.
public static class Input
{
    internal static readonly HashSet<KeyCode> held = new(), down = new(), up = new(), releaseNextFrame = new();
    internal static float mouseX, mouseY;

    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);

    // "Horizontal" (D/Right minus A/Left), "Vertical" (W/Up minus S/Down), "Mouse X", "Mouse Y".
    public static float GetAxis(string axisName) => axisName switch
    {
        "Horizontal" => Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow),
        "Vertical" => Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow),
        "Mouse X" => mouseX,
        "Mouse Y" => mouseY,
        _ => throw new ArgumentException("Input Axis " + axisName + " is not setup."),
    };
    private static float Pair(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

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
        mouseX = mouseY = 0f;
    }

    internal static void Reset()
    {
        EndFrame();
        held.Clear();
        up.Clear();
    }
}

public static partial class Host
{
    // Down and held this frame, up the next.
    public static void KeyPress(KeyCode key)
    {
        Input.held.Add(key);
        Input.down.Add(key);
        Input.releaseNextFrame.Add(key);
    }

    public static void KeyHold(KeyCode key)
    {
        if (Input.held.Add(key))
        {
            Input.down.Add(key);
        }
        Input.releaseNextFrame.Remove(key);
    }

    public static void KeyRelease(KeyCode key)
    {
        if (Input.held.Remove(key))
        {
            Input.up.Add(key);
        }
        Input.releaseNextFrame.Remove(key);
    }

    public static void MouseMove(float dx, float dy)
    {
        Input.mouseX += dx;
        Input.mouseY += dy;
    }
}

// A frame lasts 1 / targetFrameRate (0.02 if that is not above 0), a fixed step 0.02; inside one, deltaTime and time are its.
public static class Time
{
    internal static double now, fixedNow, step = 0.02;
    internal const double fixedStep = 0.02;
    internal static bool inFixedStep;

    public static float deltaTime => inFixedStep ? fixedDeltaTime : (float)step;
    public static float time => (float)(inFixedStep ? fixedNow : now);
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
        now = fixedNow = 0.0;
        step = 0.02;
        inFixedStep = false;
        frameCount = 0;
    }
}

public enum CursorLockMode
{
    None, Locked, Confined,
}

// Only kept, for the host's display.
public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
}
