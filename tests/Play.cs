using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the start as a player would: a fresh scene, then its commands.
/// </summary>
static class Play
{
    public static string Session(params string[] lines)
    {
        GameScene.Build();
        return Then(lines);
    }

    public static string Then(params string[] lines)
    {
        StringWriter output = new StringWriter();
        foreach (string line in lines)
        {
            Commands.Run(line, output);
        }
        return output.ToString();
    }

    public static GameObject Find(string name)
    {
        return Commands.Find(name);
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    public static bool Active(string name)
    {
        return Host.SceneObjects().Any(o => o.name == name && o.activeInHierarchy);
    }

    // Main menu to a running round: Alice creates a room for 2, Bob joins, both get ready.
    public static readonly string[] IntoRound =
    {
        "click Multiplayer", "wait 1", "type Username Alice", "click Submit", "type RoomName Arena",
        "click Create", "wait 0.5", "join Bob", "wait 0.1", "click StartMatch", "click \"Class Hunter\"",
        "click AbilityStart", "click WeaponStart", "rpc 2 ChangeReadyState", "spawn Bob Player 0 1 10",
    };
}
