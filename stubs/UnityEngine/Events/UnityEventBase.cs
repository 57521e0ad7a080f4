// Stand-in for UnityEngine.Events.UnityEventBase: persistent calls from data, then runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners;

        internal List<Delegate> Listeners
        {
            get
            {
                if (listeners == null)
                    listeners = new List<Delegate>();
                return listeners;
            }
        }

        internal void AddDelegate(Delegate d)
        {
            if (d != null)
                Listeners.Add(d);
        }

        // Removes the runtime listeners only; persistent calls stay, as in Unity.
        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        // Persistent calls first, then a snapshot of the runtime listeners.
        internal void InvokeAll(object[] args)
        {
            if (m_PersistentCalls != null)
            {
                foreach (PersistentCall call in m_PersistentCalls.ToArray())
                    InvokePersistent(call, args);
            }
            foreach (Delegate d in Listeners.ToArray())
                Call(null, null, d.Method.GetParameters().Length == 0 ? null : args, d);
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            if (call == null || call.target == null || string.IsNullOrEmpty(call.method))
                return;
            object receiver = null;
            MethodInfo method = null;
            // For a GameObject target only its components are searched, so a GameObject method
            // such as SetActive is never found, while Unity runs the GameObject's own method.
            if (call.target is GameObject go)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    method = FindMethod(c.GetType(), call.method, args.Length);
                    if (method != null)
                    {
                        receiver = c;
                        break;
                    }
                }
            }
            else
            {
                receiver = call.target;
                method = FindMethod(receiver.GetType(), call.method, args.Length);
            }
            if (method == null)
            {
                Debug.LogError("UnityEvent: no method " + call.method + " on " + call.target);
                return;
            }
            // Passes the event's own arguments or none, while a Unity persistent call may carry a
            // fixed argument stored with it.
            Call(receiver, method, method.GetParameters().Length == 0 ? null : args, null);
        }

        // A method of that name, public or not, with the event's argument count or none.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            MethodInfo m = argCount > 0 ? Engine.Find(type, name, argCount) : null;
            return m ?? Engine.Find(type, name, 0);
        }

        static void Call(object receiver, MethodInfo method, object[] args, Delegate d)
        {
            try
            {
                if (d != null)
                    d.DynamicInvoke(args);
                else
                    method.Invoke(receiver, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
