// Stand-in for ExitGames.Client.Photon.Hashtable: the key/value table Photon uses for custom room and
// player properties. Reading a missing key gives null instead of throwing, as Photon's does.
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
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
