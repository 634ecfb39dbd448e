// Stand-in for Photon PUN 2 (an in-process server for one local client; no network traffic): the property table.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Custom properties of players and rooms. Reading a key that is not there gives null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Copies every entry of <paramref name="from"/> into this table (a copy is taken first,
        /// so merging a table into itself works).
        /// </summary>
        internal void Merge(Hashtable from)
        {
            foreach (KeyValuePair<object, object> entry in new List<KeyValuePair<object, object>>(from))
            {
                base[entry.Key] = entry.Value;
            }
        }
    }
}
