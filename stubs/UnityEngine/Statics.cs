// A new play session in the same process: the game's static fields go back to their first values, as a domain reload does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Statics
    {
        static List<KeyValuePair<FieldInfo, object>> initial;
        // Collections empty at first: the game may have filled that same object since.
        static HashSet<FieldInfo> emptyAtFirst;

        static bool UsesEngine(Assembly a)
        {
            return a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name);
        }

        // The assemblies on the engine: those loaded, and the ones they reference not loaded yet (the game, under its tests).
        static IEnumerable<FieldInfo> GameFields()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(UsesEngine)
                .SelectMany(a => a.GetReferencedAssemblies().Select(Assembly.Load).Append(a))
                .Where(UsesEngine).Distinct()
                .SelectMany(a => a.GetTypes())
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
        }

        // Taken before the game first runs; afterwards puts every field back (an empty collection as a new one).
        internal static void Restore()
        {
            if (initial == null)
            {
                initial = GameFields().Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
                emptyAtFirst = new HashSet<FieldInfo>(initial.Where(f => f.Value is IEnumerable e && !(f.Value is string)
                    && !e.GetEnumerator().MoveNext()).Select(f => f.Key));
                return;
            }
            foreach (KeyValuePair<FieldInfo, object> f in initial)
            {
                object value = f.Value;
                if (emptyAtFirst.Contains(f.Key))
                    value = Activator.CreateInstance(value.GetType());
                f.Key.SetValue(null, value);
            }
        }
    }
}
