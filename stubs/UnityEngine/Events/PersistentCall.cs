// Stand-in for a UnityEvent's persistent listener (data form: {"target": "#A/B", "method": "Name"}).
using System;
#pragma warning disable 0649 // fields set from data

namespace UnityEngine.Events
{
    // Data form only: set by the JSON loader, copied and remapped by Instantiate.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
    }
}
