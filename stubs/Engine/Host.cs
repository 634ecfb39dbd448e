// Stand-in for Unity's engine (not the real UnityEngine): the host side, the frame loop, the scene's registers and the script messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player does around the scripts: runs frames, keeps every live object, holds
    /// the prefabs, and feeds input. The start and the tests drive it.
    /// </summary>
    public static partial class Host
    {
        public static event Action FrameStarted, FixedStepped, AfterUpdate, Resetting;

        public static List<string> Logs { get; } = new List<string>();

        public static bool QuitRequested { get; set; }

        // Every live object (scene objects, templates, assets), in creation order.
        internal static readonly List<Object> objects = new List<Object>();
        // Every MonoBehaviour that sits on an object, in creation order.
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Runs one frame, in Unity's order.</summary>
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
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b is UI.LayoutGroup group && Runs(b))
                {
                    try
                    {
                        group.CalculateLayoutInputHorizontal();
                        group.CalculateLayoutInputVertical();
                        group.SetLayoutHorizontal();
                        group.SetLayoutVertical();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] due = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in due)
                {
                    Object.DestroyNow(o);
                }
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now + 1e-6 < end)
            {
                Frame();
            }
        }

        /// <summary>Destroys everything and puts time, input and settings back to their start.</summary>
        public static void Reset()
        {
            foreach (Object o in objects.ToArray())
            {
                Object.DestroyImmediate(o);
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            prefabs.Clear();
            Coroutine.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.targetFrameRate = -1;
            QualitySettings.vSyncCount = 1;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Logs.Clear();
            QuitRequested = false;
            Raise(Resetting);
        }

        /// <summary>
        /// Turns a tree built with an inactive root into a prefab: out of the scene, active again
        /// without waking anything, found by Resources.Load under the root's name.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            root.SetTemplate(true);
            root.SetActiveQuietly(true);
            prefabs[root.name] = root;
        }

        /// <summary>Every live scene object, active or not, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (Object o in objects.ToArray())
            {
                if (o is GameObject g && !g.destroyed && !g.IsTemplate)
                {
                    yield return g;
                }
            }
        }

        public static void KeyPress(KeyCode key) => Input.Press(key);

        public static void KeyHold(KeyCode key) => Input.Hold(key);

        public static void KeyRelease(KeyCode key) => Input.Release(key);

        public static void MouseMove(float dx, float dy) => Input.Move(dx, dy);

        internal static void Write(string line)
        {
            Logs.Add(line);
            Console.Out.WriteLine(line);
        }

        // Alive, enabled, on an active scene object.
        internal static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject != null && !b.gameObject.IsTemplate && b.gameObject.activeInHierarchy;

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Runs(b))
                {
                    Call(b, message);
                }
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (b.awoken && !b.started && Runs(b))
                    {
                        b.started = true;
                        any = true;
                        Call(b, "Start");
                    }
                }
            }
        }

        private static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action h in handlers.GetInvocationList())
            {
                try
                {
                    h();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// The instance method of that name (any access, declared below MonoBehaviour) taking
        /// that many parameters, or null.
        /// </summary>
        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            if (messages.TryGetValue((type, name, parameters), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            messages[(type, name, parameters)] = found;
            return found;
        }

        /// <summary>Calls a message without parameters, if the script has it.</summary>
        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMessage(b.GetType(), name, 0);
            if (m != null)
            {
                Invoke(b, m, null);
            }
        }

        /// <summary>Calls a message with one parameter, or without any when the script has only that.</summary>
        internal static void Call(MonoBehaviour b, string name, object arg)
        {
            MethodInfo m = FindMessage(b.GetType(), name, 1);
            if (m != null)
            {
                Invoke(b, m, new object[] { arg });
            }
            else
            {
                Call(b, name);
            }
        }

        /// <summary>Invokes a script's method; what it throws is printed as Unity's console does, and play goes on.</summary>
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
}
