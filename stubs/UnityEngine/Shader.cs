// Stand-in for UnityEngine.Shader: property name ids.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Ids here are 0, 1, 2 in order of first request, so a given order of requests always gets the
    /// same ids.
    /// </summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> names = new List<string>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = names.Count;
                    names.Add(name);
                    ids[name] = id;
                }
                return id;
            }
        }

        internal static string NameOf(int id)
        {
            lock (ids)
                return id >= 0 && id < names.Count ? names[id] : id.ToString();
        }
    }
}
