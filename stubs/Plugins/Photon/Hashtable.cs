// Stand-in for ExitGames.Client.Photon.Hashtable (Photon client library): a dictionary whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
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

        // Properties set on a player or a room: a null value removes its key.
        internal void Merge(Hashtable source)
        {
            foreach (KeyValuePair<object, object> kv in source)
            {
                if (kv.Value == null) Remove(kv.Key);
                else base[kv.Key] = kv.Value;
            }
        }
    }
}
