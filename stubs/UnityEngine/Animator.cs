// Stand-in for UnityEngine.Animator: a trigger fires the animation events its data names (data: "events": {"HIDE": "CloseComplete"}).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // Trigger name -> method the clip's animation event calls.
        public Dictionary<string, string> events = new Dictionary<string, string>();

        [NonSerialized] List<string> pending = new List<string>();

        List<string> Pending
        {
            get
            {
                if (pending == null)
                    pending = new List<string>();
                return pending;
            }
        }

        // Ignored while inactive, as Unity does.
        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled)
                return;
            string method;
            if (events != null && name != null && events.TryGetValue(name, out method) && !string.IsNullOrEmpty(method))
                Pending.Add(method);
        }

        // The clip plays: its events reach the GameObject's scripts.
        void Update()
        {
            if (Pending.Count == 0)
                return;
            string[] due = Pending.ToArray();
            Pending.Clear();
            foreach (string method in due)
            {
                if (gameObject == null || !gameObject.activeInHierarchy)
                    break;
                gameObject.SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnDisable()
        {
            Pending.Clear();
        }
    }
}
