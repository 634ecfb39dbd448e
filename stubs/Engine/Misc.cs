// Stand-in for Unity's engine (not the real UnityEngine): Application, Screen, QualitySettings, Debug and the Inspector attributes.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine;

public enum NetworkReachability
{
    NotReachable, ReachableViaLocalAreaNetwork,
}

public static class Application
{
    // Frames a second; at or below 0 a frame lasts 0.02.
    public static int targetFrameRate { get; set; } = -1;

    // Ends the host's loop (Host.QuitRequested).
    public static void Quit() => Host.QuitRequested = true;

    // The machine's real state: NotReachable when no interface but loopback is up.
    public static NetworkReachability internetReachability
    {
        get
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
            catch (NetworkInformationException)
            {
                return NetworkReachability.NotReachable;
            }
        }
    }
}

public static class QualitySettings
{
    public static int vSyncCount { get; set; } = 1;
}

public struct Resolution
{
    public int width, height;

    public Resolution(int width, int height) => (this.width, this.height) = (width, height);
}

// A window of the size last set; the desktop is the largest display mode.
public static class Screen
{
    private static readonly Resolution[] modes = { new(640, 480), new(800, 600), new(1024, 768), new(1200, 800), new(1280, 720), new(1920, 1080) };
    public static Resolution[] resolutions => (Resolution[])modes.Clone();
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static bool fullScreen { get; set; } = true;

    // In a window, the desktop's resolution; in full screen, the screen's.
    public static Resolution currentResolution => fullScreen ? new(width, height) : modes[^1];
    public static void SetResolution(int width, int height, bool fullscreen) => (Screen.width, Screen.height, fullScreen) = (width, height, fullscreen);
}

// Prints to standard output and keeps the lines in Host.Logs.
public static class Debug
{
    public static void Log(object message) => Write("", message);
    public static void LogWarning(object message) => Write("Warning: ", message);
    public static void LogError(object message) => Write("Error: ", message);

    // As Unity's console shows an exception: its type and message.
    public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);

    private static void Write(string prefix, object message)
    {
        string line = prefix + (message ?? "Null");
        Host.Logs.Add(line);
        Console.Out.WriteLine(line);
    }
}

[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public class HeaderAttribute(string header) : Attribute
{
    public readonly string header = header;
}

public class TooltipAttribute(string tooltip) : Attribute
{
    public readonly string tooltip = tooltip;
}

public class RangeAttribute(float min, float max) : Attribute
{
    public readonly float min = min, max = max;
}

public class MultilineAttribute : Attribute;

public class TextAreaAttribute : Attribute;

public class SerializeField : Attribute;

public class HideInInspector : Attribute;

public class ExecuteAlways : Attribute;

public class CreateAssetMenuAttribute : Attribute
{
    public string menuName { get; set; }
    public string fileName { get; set; }
}
