// Stand-in for UnityEngine.Input: keys, mouse and axes that the host sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        const float Sensitivity = 3f;
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> hostAxes = new Dictionary<string, float>();
        static readonly Dictionary<string, float> smoothed = new Dictionary<string, float>();
        /// <summary>
        /// Starts at a fixed point and changes only when the host sets it, while Unity reports the
        /// pointer's actual position.
        /// </summary>
        internal static Vector3 mousePositionValue = new Vector3(960f, 540f, 0f);

        internal static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown)
                pending.Add(key);
            else
                pending.Remove(key);
        }

        internal static void SetAxis(string axis, float value)
        {
            hostAxes[axis] = value;
        }

        internal static void Reset()
        {
            pending.Clear();
            held.Clear();
            down.Clear();
            hostAxes.Clear();
            smoothed.Clear();
            mousePositionValue = new Vector3(960f, 540f, 0f);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (KeyCode k in pending)
                if (!held.Contains(k))
                    down.Add(k);
            held.Clear();
            held.UnionWith(pending);
            // Unity's default digital axes: move toward the keys' value at 3 units a second, snapping through zero.
            Smooth("Horizontal", Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow));
            Smooth("Vertical", Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow));
        }

        static float Keys(KeyCode a, KeyCode b)
        {
            return held.Contains(a) || held.Contains(b) ? 1f : 0f;
        }

        static void Smooth(string axis, float target)
        {
            float v;
            smoothed.TryGetValue(axis, out v);
            if (target != 0f && Mathf.Sign(target) != Mathf.Sign(v))
                v = 0f;
            smoothed[axis] = Mathf.MoveTowards(v, target, Sensitivity * Time.unscaledDeltaTime);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static Vector3 mousePosition
        {
            get { return mousePositionValue; }
        }

        /// <summary>
        /// An axis that was never set or smoothed reads 0 here, while Unity throws an
        /// ArgumentException for an axis name not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            if (hostAxes.TryGetValue(axisName, out v) && v != 0f)
                return v;
            smoothed.TryGetValue(axisName, out v);
            return v;
        }
    }
}
