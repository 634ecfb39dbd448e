/*
 * Reads standard input one line at a time and plays each line as a command against the built
 * scene, stopping at end of input, on `quit`, or when the game asks to quit. Run splits the line
 * into words and checks the verb and the count of required words against the usages table. Act
 * then performs the command on objects that Find locates by name or path, and the host advances
 * one frame, or the waited seconds for `wait`. A NoteException carries a mistake of the player's:
 * it is printed, and no frame runs. Screenshot prints the header and the active object tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, then plays one command per line of standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        string line;
        // The body is empty because Run does all the work; the loop ends on end of input or when
        // Run returns false.
        while ((line = Console.ReadLine()) != null && Commands.Run(line, Console.Out))
        {
        }
    }
}

/// <summary>
/// The player's side: one typed line becomes input, a click, another player's move, or a look at
/// the screen. A command that acts runs one frame after it; `wait` runs many. A command that
/// cannot act prints a note and changes nothing.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The first word of each entry is the verb. Words in brackets or ending in "..." are optional,
    /// and the rest count as required, so "spawn NICK PREFAB X Y Z" needs five words after the verb
    /// and "room NAME MAX NICK..." needs two.
    /// </summary>
    private static readonly string[] usages =
    {
        "click NAME", "type NAME [TEXT...]", "set NAME VALUE", "key KEY", "hold KEY", "release KEY",
        "mouse DX DY", "wait SECONDS", "show [NAME]", "room NAME MAX NICK...", "join NICK", "leave NICK",
        "spawn NICK PREFAB X Y Z", "rpc VIEWID METHOD [ARGS...]", "drop CAUSE", "quit",
    };

    /// <summary>Performs one line; false when the session ends (quit, or the game quit).</summary>
    public static bool Run(string line, TextWriter output)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
        {
            // Blank lines are not echoed and run no frame.
            return true;
        }
        // The echo comes before the `#` check, so comment lines still appear in the output.
        output.WriteLine("> " + line.Trim());
        string verb = words[0].ToLowerInvariant();
        if (verb.StartsWith("#"))
        {
            return true;
        }
        if (verb == "quit")
        {
            return false;
        }
        string usage = usages.FirstOrDefault(u => u.Split(' ')[0] == verb);
        if (usage == null)
        {
            output.WriteLine("note: unknown command '" + words[0] + "'; commands: " + string.Join(", ", usages.Select(u => u.Split(' ')[0])));
            return true;
        }
        // This counts the required words of the usage. For "type NAME [TEXT...]", a bare "type"
        // has 0 words against 1 required and prints the usage.
        if (words.Count - 1 < usage.Split(' ').Skip(1).Count(w => !w.StartsWith("[") && !w.EndsWith("...")))
        {
            output.WriteLine("note: usage: " + usage);
            return true;
        }
        // A NoteException means nothing acted, so Run returns before any frame runs. Any other
        // exception is logged, and the frame still runs.
        try
        {
            Act(verb, words, output);
        }
        catch (NoteException e)
        {
            output.WriteLine("note: " + e.Message);
            return true;
        }
        catch (Exception e)
        {
            // What a script throws in a click or an RPC is printed, as Unity's console does.
            Debug.LogException(e);
        }
        try
        {
            // The seconds are parsed again here. Act has already rejected a non-number or a
            // negative value with a note, so this parse cannot fail.
            if (verb == "wait")
            {
                Host.Run(Number(words[1]));
            }
            else
            {
                Host.Frame();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        if (Host.QuitRequested)
        {
            output.WriteLine("(the game quit)");
        }
        output.Flush();
        // Returning false ends the loop in Main.
        return !Host.QuitRequested;
    }

    private static void Act(string verb, List<string> words, TextWriter output)
    {
        switch (verb)
        {
            case "click":
                Button button = Need<Button>(words[1]);
                // A button that is not interactable is refused, as a real click would be.
                if (!button.interactable)
                {
                    throw new NoteException(words[1] + " is not interactable");
                }
                button.onClick.Invoke();
                break;
            case "type":
                // The remaining words are joined with single blanks, so "type Name" clears the
                // text. Only quoted blanks survive inside a word.
                Need<Text>(words[1]).text = string.Join(" ", words.Skip(2));
                break;
            case "set":
                SetValue(words[1], words[2]);
                break;
            case "key":
                Host.KeyPress(Key(words[1]));
                break;
            case "hold":
                Host.KeyHold(Key(words[1]));
                break;
            case "release":
                Host.KeyRelease(Key(words[1]));
                break;
            case "mouse":
                Host.MouseMove(Number(words[1]), Number(words[2]));
                break;
            case "wait":
                if (Number(words[1]) < 0)
                {
                    throw new NoteException("cannot wait a negative time");
                }
                break;
            case "show":
                // Without a name, every active root is printed.
                Screenshot.Print(words.Count > 1 ? Need(words[1]) : null, output);
                break;
            case "room":
                // MAX is truncated to an int, so "4.7" becomes 4. The nicknames are every word
                // after it.
                OtherPlayers.AddRoom(words[1], (int)Number(words[2]), words.Skip(3).ToArray());
                break;
            case "join":
                OtherPlayers.Join(words[1]);
                break;
            case "leave":
                OtherPlayers.Leave(words[1]);
                break;
            case "spawn":
                Vector3 at = new Vector3(Number(words[3]), Number(words[4]), Number(words[5]));
                GameObject spawned = OtherPlayers.Spawn(words[1], words[2], at);
                if (spawned != null)
                {
                    // Without a PhotonView, the `?.` leaves the view number empty.
                    output.WriteLine(words[1] + "'s " + words[2] + " has view " + spawned.GetComponent<PhotonView>()?.ViewID);
                }
                break;
            case "rpc":
                // The arguments are passed on as strings, exactly as typed.
                OtherPlayers.Rpc((int)Number(words[1]), words[2], words.Skip(3).ToArray<object>());
                break;
            case "drop":
                // Parsing ignores case, so "timeout" matches "Timeout". When it fails, the note
                // lists the first six names of the enum.
                if (!Enum.TryParse(words[1], true, out DisconnectCause cause))
                {
                    throw new NoteException("no DisconnectCause '" + words[1] + "' (e.g. " + string.Join(", ", Enum.GetNames(typeof(DisconnectCause)).Take(6)) + ")");
                }
                OtherPlayers.Drop(cause);
                break;
        }
    }

    /// <summary>
    /// The first active scene object named so, or whose path ends in NAME (a/b/c); the exact
    /// spelling first, then ignoring case.
    /// </summary>
    public static GameObject Find(string name)
    {
        string[] parts = name.Split('/');
        // All objects are tried with the exact spelling before any are tried ignoring case. An
        // exact match later in the scene therefore beats a case-insensitive match earlier.
        foreach (StringComparison comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
        {
            foreach (GameObject go in Host.SceneObjects())
            {
                // Objects that are inactive in the hierarchy are never matched.
                if (go.activeInHierarchy && Matches(go.transform, parts, comparison))
                {
                    return go;
                }
            }
        }
        return null;
    }

    private static bool Matches(Transform t, string[] parts, StringComparison comparison)
    {
        // The parts are matched from the last one upward through the parents. "b/c" matches an
        // object c whose parent is b, whatever lies above b.
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
        {
            // A null parent means the path has more parts than the object has ancestors.
            if (t == null || !string.Equals(t.gameObject.name, parts[i], comparison))
            {
                return false;
            }
        }
        return true;
    }

    private static GameObject Need(string name)
    {
        GameObject go = Find(name);
        if (go == null)
        {
            throw new NoteException("no active object named '" + name + "'");
        }
        return go;
    }

    private static T Need<T>(string name) where T : Component
    {
        T component = Need(name).GetComponent<T>();
        if (component == null)
        {
            throw new NoteException(name + " has no " + typeof(T).Name);
        }
        return component;
    }

    private static void SetValue(string name, string value)
    {
        GameObject go = Need(name);
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        Dropdown dropdown = go.GetComponent<Dropdown>();
        // When several are present, Slider is chosen first, then Toggle, then Dropdown.
        Selectable widget = (Selectable)slider ?? (Selectable)toggle ?? dropdown;
        if (widget == null)
        {
            throw new NoteException(name + " has no Slider, Toggle or Dropdown");
        }
        if (!widget.interactable)
        {
            throw new NoteException(name + " is not interactable");
        }
        if (slider != null)
        {
            slider.value = Number(value);
        }
        else if (toggle != null)
        {
            string v = value.ToLowerInvariant();
            // Only on, off, true and false are accepted, in any case.
            if (v != "on" && v != "off" && v != "true" && v != "false")
            {
                throw new NoteException("a toggle is set on or off");
            }
            toggle.isOn = v == "on" || v == "true";
        }
        else
        {
            // The index is truncated, so "1.9" selects option 1.
            dropdown.value = (int)Number(value);
        }
    }

    private static KeyCode Key(string name)
    {
        // A single digit names the top-row key, so "1" becomes Alpha1.
        if (name.Length == 1 && char.IsDigit(name[0]))
        {
            name = "Alpha" + name;
        }
        // Enum.TryParse also accepts plain numbers such as "32". The int check rejects those, so
        // that only key names count.
        if (!Enum.TryParse(name, true, out KeyCode key) || int.TryParse(name, out _))
        {
            throw new NoteException("no KeyCode '" + name + "'");
        }
        return key;
    }

    private static float Number(string text)
    {
        // The invariant culture makes "0.5" parse on every machine. NumberStyles.Float also allows
        // a sign and an exponent such as "1e3".
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            throw new NoteException("'" + text + "' is no number");
        }
        return value;
    }

    /// <summary>Words split at blanks; "double quotes" keep blanks inside one word.</summary>
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        string word = null;
        bool quoted = false;
        // A null line gives an empty list, which Run treats as a blank line.
        foreach (char c in line ?? "")
        {
            if (c == '"')
            {
                // A quote toggles quoting and starts a word. `""` therefore yields an empty word,
                // and `ab"c d"` yields the one word `abc d`. An unclosed quote runs to the end of
                // the line.
                quoted = !quoted;
                word = word ?? "";
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (word != null)
                {
                    words.Add(word);
                }
                word = null;
            }
            else
            {
                word = (word ?? "") + c;
            }
        }
        if (word != null)
        {
            words.Add(word);
        }
        return words;
    }

    /// <summary>
    /// A NoteException marks a mistake by the player rather than a failure of the game. Run prints
    /// its message as a note and runs no frame.
    /// </summary>
    private class NoteException : Exception
    {
        public NoteException(string message) : base(message)
        {
        }
    }
}

/// <summary>
/// The renderer: what the screen would show, one line an object, indented by depth.
/// </summary>
public static class Screenshot
{
    public static void Print(GameObject under, TextWriter output)
    {
        // Without a positive target frame rate, the header reports 50 fps.
        int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 50;
        output.WriteLine("screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed")
            + ", " + fps + " fps, cursor " + Cursor.lockState + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
        if (under != null)
        {
            Print(under, 0, output);
            return;
        }
        foreach (GameObject go in Host.SceneObjects())
        {
            // Only parentless objects start a tree here. Print then descends only into children
            // whose own flag is active.
            if (go.transform.parent == null && go.activeSelf)
            {
                Print(go, 0, output);
            }
        }
    }

    private static void Print(GameObject go, int depth, TextWriter output)
    {
        output.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                Print(child.gameObject, depth + 1, output);
            }
        }
    }

    private static string Describe(GameObject go)
    {
        List<string> parts = new List<string>();
        // One part is added per recognized component, in the order the object's components come.
        foreach (Component c in go.GetComponents<Component>())
        {
            switch (c)
            {
                case Text t:
                    parts.Add(Quote(t.text));
                    break;
                case Image i:
                    parts.Add("image " + (i.sprite != null ? i.sprite.name : "none"));
                    break;
                case Slider s:
                    parts.Add("slider " + Num(s.value) + " of " + Num(s.minValue) + ".." + Num(s.maxValue));
                    break;
                case Toggle t:
                    parts.Add("toggle " + (t.isOn ? "on" : "off"));
                    break;
                case Dropdown d:
                    // The option text is shown only when the index is in range. Value 3 with two
                    // options prints "dropdown 3 of 2".
                    parts.Add("dropdown " + d.value + (d.value < d.options.Count ? " " + Quote(d.options[d.value].text) : "") + " of " + d.options.Count);
                    break;
                case Button b:
                    parts.Add(b.interactable ? "button" : "button (not interactable)");
                    break;
                case Canvas v:
                    parts.Add("canvas " + (v.enabled ? "on" : "off"));
                    break;
                case Camera m:
                    parts.Add("camera " + (m.enabled ? "on" : "off") + " fov " + Num(m.fieldOfView));
                    break;
                case AudioSource a:
                    parts.Add(a.isPlaying ? "sound playing" : "sound stopped");
                    break;
                case PhotonView p:
                    parts.Add("view " + p.ViewID + " owner " + p.OwnerActorNr);
                    break;
                case TextMesh m:
                    parts.Add(Quote(m.text));
                    break;
                case SpriteRenderer r:
                    parts.Add("sprite " + (r.sprite != null ? r.sprite.name : "none"));
                    break;
            }
        }
        // UI objects, which have a RectTransform, get no world position.
        if (go.GetComponent<RectTransform>() == null)
        {
            Vector3 p = go.transform.position;
            parts.Add("at (" + Num(p.x) + ", " + Num(p.y) + ", " + Num(p.z) + ")");
        }
        // An object with nothing to describe prints as its bare name.
        return parts.Count == 0 ? "" : ": " + string.Join(", ", parts);
    }

    private static string Quote(string text)
    {
        // Line breaks become " / ", so that each object stays on one output line.
        return "\"" + (text ?? "").Replace("\n", " / ") + "\"";
    }

    private static string Num(float value)
    {
        // This keeps at most two decimals and drops trailing zeros: 2f prints "2" and 3.14159f
        // prints "3.14".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
