// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the property table.
using System.Collections.Generic;

namespace ExitGames.Client.Photon;

/// <summary>Custom properties of players and rooms; a missing key reads as null.</summary>
public class Hashtable : Dictionary<object, object>
{
    public new object this[object key]
    {
        get => TryGetValue(key, out object value) ? value : null;
        set => base[key] = value;
    }

    /// <summary>Copies the entries of from (a copy first, so a table merges into itself); null does nothing.</summary>
    internal bool Merge(Hashtable from)
    {
        if (from == null)
        {
            return false;
        }
        foreach (KeyValuePair<object, object> entry in new List<KeyValuePair<object, object>>(from))
        {
            base[entry.Key] = entry.Value;
        }
        return true;
    }
}
