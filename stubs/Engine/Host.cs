// Stand-in for Unity's engine (not the real UnityEngine): the host side, the frame loop, the scene's registers and the script messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The player's side: runs frames, keeps every live object and the prefabs, feeds input.
public static partial class Host
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static event Action FrameStarted, FixedStepped, AfterUpdate, Resetting;

    public static List<string> Logs { get; } = new();
    public static bool QuitRequested { get; set; }

    // Every live object (scene objects, templates, assets), in creation order.
    internal static readonly List<Object> objects = new();
    internal static readonly List<Object> pendingDestroy = new();
    internal static readonly Dictionary<string, GameObject> prefabs = new();

    private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new();

    // Runs one frame, in Unity's order.
    public static void Frame()
    {
        Time.BeginFrame();
        Raise(FrameStarted);
        RunStarts();
        while (Time.fixedNow + Time.fixedStep <= Time.now + 1e-6)
        {
            Time.fixedNow += Time.fixedStep;
            Time.inFixedStep = true;
            CallAll("FixedUpdate");
            Raise(FixedStepped);
            Time.inFixedStep = false;
        }
        CallAll("Update");
        Coroutine.AdvanceAll();
        Raise(AfterUpdate);
        foreach (UI.LayoutGroup group in Behaviours().OfType<UI.LayoutGroup>().Where(Runs))
        {
            Try(() =>
            {
                group.CalculateLayoutInputHorizontal();
                group.CalculateLayoutInputVertical();
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            });
        }
        while (pendingDestroy.Count > 0)
        {
            Object[] due = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            Array.ForEach(due, Object.DestroyImmediate);
        }
        Input.EndFrame();
    }

    // Runs frames until that much game time has passed.
    public static void Run(float seconds)
    {
        double end = Time.now + seconds;
        while (Time.now + 1e-6 < end)
        {
            Frame();
        }
    }

    // Destroys everything; time, input and settings back to their start.
    public static void Reset()
    {
        Array.ForEach(objects.ToArray(), Object.DestroyImmediate);
        objects.Clear();
        pendingDestroy.Clear();
        prefabs.Clear();
        Coroutine.running.Clear();
        Time.Reset();
        Input.Reset();
        Screen.SetResolution(1920, 1080, true);
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 1;
        Cursor.lockState = CursorLockMode.None;
        Logs.Clear();
        QuitRequested = false;
        Raise(Resetting);
    }

    // A tree built with an inactive root becomes a prefab: out of the scene, active but unwoken, found by Resources.Load.
    public static void MakePrefab(GameObject root)
    {
        root.Tree().ForEach(g => g.IsTemplate = true);
        root.active = true;
        prefabs[root.name] = root;
    }

    // Every live scene object, active or not, in creation order.
    public static IEnumerable<GameObject> SceneObjects()
    {
        foreach (GameObject g in objects.ToArray().OfType<GameObject>().Where(g => !g.destroyed && !g.IsTemplate))
        {
            yield return g;
        }
    }

    // Alive, enabled, on an active scene object.
    internal static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject != null && !b.gameObject.IsTemplate && b.gameObject.activeInHierarchy;
    private static MonoBehaviour[] Behaviours() => objects.OfType<MonoBehaviour>().ToArray();

    private static void CallAll(string message)
    {
        foreach (MonoBehaviour b in Behaviours().Where(b => b.started && Runs(b)))
        {
            Call(b, message);
        }
    }

    private static void RunStarts()
    {
        for (bool any = true; any;)
        {
            any = false;
            foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && Runs(b)))
            {
                b.started = any = true;
                Call(b, "Start");
            }
        }
    }

    private static void Raise(Action handlers) => Array.ForEach(handlers?.GetInvocationList() ?? [], h => Try((Action)h));

    private static void Try(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    // The instance method (any access, below MonoBehaviour) of that name and parameter count, or null.
    internal static MethodInfo FindMessage(Type type, string name, int parameters)
    {
        if (!messages.TryGetValue((type, name, parameters), out MethodInfo found))
        {
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            messages[(type, name, parameters)] = found;
        }
        return found;
    }

    // Calls a message the script has; given an argument, falls back to the one without parameters.
    internal static void Call(MonoBehaviour b, string name, params object[] args)
    {
        MethodInfo m = FindMessage(b.GetType(), name, args.Length);
        if (m != null)
        {
            Invoke(b, m, args);
        }
        else if (args.Length > 0)
        {
            Call(b, name);
        }
    }

    // What the method throws is logged as Unity's console does, and play goes on.
    internal static object Invoke(object target, MethodInfo method, object[] args)
    {
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        catch (ArgumentException e)
        {
            Debug.LogException(e);
        }
        return null;
    }
}
