// Stand-in for Unity's engine (not the real UnityEngine): Application, Screen, QualitySettings, Debug, the Inspector attributes and scene management.
using System;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        /// <summary>Frames a second; at or below 0 a frame lasts 0.02.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the host's loop (Host.QuitRequested).</summary>
        public static void Quit()
        {
            Host.QuitRequested = true;
        }

        /// <summary>The machine's real state: NotReachable when no interface but loopback is up.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                try
                {
                    foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        {
                            return NetworkReachability.ReachableViaLocalAreaNetwork;
                        }
                    }
                }
                catch (NetworkInformationException)
                {
                }
                return NetworkReachability.NotReachable;
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public struct Resolution
    {
        public int width;
        public int height;

        public Resolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public override string ToString() => width + "x" + height;
    }

    /// <summary>A window of the size last set; the desktop is the largest display mode.</summary>
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution(640, 480), new Resolution(800, 600), new Resolution(1024, 768),
            new Resolution(1200, 800), new Resolution(1280, 720), new Resolution(1920, 1080),
        };

        public static Resolution[] resolutions => (Resolution[])modes.Clone();

        public static int width { get; private set; }

        public static int height { get; private set; }

        public static bool fullScreen { get; set; }

        /// <summary>In a window, the desktop's resolution; in full screen, the screen's.</summary>
        public static Resolution currentResolution => fullScreen ? new Resolution(width, height) : modes[modes.Length - 1];

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        static Screen()
        {
            Reset();
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }
    }

    /// <summary>Prints to standard output and keeps the lines in Host.Logs.</summary>
    public static class Debug
    {
        public static void Log(object message) => Host.Write(Text(message));

        public static void LogWarning(object message) => Host.Write("Warning: " + Text(message));

        public static void LogError(object message) => Host.Write("Error: " + Text(message));

        /// <summary>As Unity's console shows an exception: its type and message.</summary>
        public static void LogException(Exception exception) => LogError(exception.GetType().Name + ": " + exception.Message);

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    public class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public class MultilineAttribute : Attribute
    {
    }

    public class TextAreaAttribute : Attribute
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteAlways : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts name this namespace but load no scenes; the host builds the one scene in code.</summary>
    public static class SceneManager
    {
    }
}
