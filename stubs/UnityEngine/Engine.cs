// The stand-in engine's player loop: what the Unity player does each frame, and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly object endOfFrame = new object();
        static float fixedTimeLeft;

        // What Debug printed, and the exceptions the game's messages threw (the loop logs them and goes on, as Unity does).
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Instantiates a root prefab of src/Resources into the scene, as the player loads a scene.
        public static GameObject LoadRoot(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
                throw new ArgumentException("No prefab at Resources/" + path);
            GameObject root = Object.Instantiate(prefab);
            root.name = prefab.name;
            return root;
        }

        // Empties the scene and every engine state, for a new run in the same process.
        public static void Reset()
        {
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            scene.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            fixedTimeLeft = 0f;
            Log.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Physics.Reset();
            Random.InitState(0);
            Statics.Restore();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        // Runs frames for that many seconds of real time.
        public static void Wait(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds / Time.FrameLength - 0.001f));
        }

        public static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            CallStarts();
            fixedTimeLeft += Time.deltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 0.0001f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                CallStarts();
            }
            CallStarts();
            CallAll("Update");
            RunCoroutines(false);
            CallStarts();
            CallAll("LateUpdate");
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    if (!d.Key.destroyed)
                        DestroyNow(d.Key);
                }
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        public static void SetAxis(string axis, float value)
        {
            Input.SetAxis(axis, value);
        }

        public static void SetMousePosition(Vector3 position)
        {
            Input.mousePositionValue = position;
        }

        // Runs onClick of the active, interactable Button whose GameObject has that name or path, or else that label;
        // what the listeners throw is logged, as the player's event system does.
        public static bool Click(string name)
        {
            UI.Button[] buttons = Object.FindObjectsOfType<UI.Button>();
            UI.Button button = buttons.FirstOrDefault(b => (b.name == name || PathOf(b.gameObject).EndsWith("/" + name)) && b.IsInteractable())
                ?? buttons.FirstOrDefault(b => b.IsInteractable() && b.GetComponentsInChildren<UI.Graphic>().Any(g => Label(g) == name));
            try
            {
                return button != null && button.Press();
            }
            catch (Exception e)
            {
                Report(e);
                return true;
            }
        }

        static string Label(Object o)
        {
            return o is UI.Text t ? t.text : o is TMPro.TMP_Text tmp ? tmp.text : null;
        }

        // The text of every active Text and TextMeshProUGUI, with its object's path.
        public static List<string> ScreenText()
        {
            List<string> lines = new List<string>();
            foreach (Object o in FindAll(typeof(UI.Graphic)))
            {
                string text = Label(o);
                if (text != null && ((Behaviour)o).enabled)
                    lines.Add(PathOf(((Component)o).gameObject) + ": " + text);
            }
            return lines;
        }

        public static string PathOf(GameObject go)
        {
            Transform parent = go.transform.parent;
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        internal static GameObject[] SceneObjects()
        {
            return scene.Where(go => !go.destroyed).ToArray();
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
            }
            methods[key] = found;
            return found;
        }

        // Calls a message on a component, with the argument if the method takes one; false when it has no such method.
        internal static bool Call(Component target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            object[] args = new object[] { arg };
            if (m == null || (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                m = Find(target.GetType(), name, 0);
                args = null;
            }
            if (m == null)
                return false;
            Invoke(target, m, args);
            return true;
        }

        static object Invoke(Component target, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    StartCoroutine(mb, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // Awake the first time the component is active, then OnEnable when it is enabled.
        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed)
                return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled)
                return;
            b.enabledCalled = false;
            Call(b, "OnDisable", null);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy)
                    Wake(c);
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    Disable(b);
            foreach (Coroutine co in coroutines)
                if (co.owner.gameObject == go)
                    co.stopped = true;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        static void CallStarts()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.started || b.destroyed || !b.isActiveAndEnabled)
                    continue;
                MethodInfo m = Find(b.GetType(), message, 0);
                if (m != null)
                    Invoke(b, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            bool more;
            try
            {
                more = !co.stopped && co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object current = co.routine.Current;
            if (current is WaitForSeconds ws)
                co.waitingOn = Time.time + ws.seconds;
            else if (current is WaitForEndOfFrame)
                co.waitingOn = endOfFrame;
            else if (current is IEnumerator nested)
                co.waitingOn = StartCoroutine(co.owner, nested);
            else
                co.waitingOn = current as Coroutine;
        }

        static void RunCoroutines(bool atEndOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                object w = co.waitingOn;
                bool ready;
                if (atEndOfFrame)
                    ready = w == endOfFrame;
                else if (w == endOfFrame)
                    ready = false;
                else if (w is float until)
                    ready = Time.time >= until;
                else if (w is Coroutine sub)
                    ready = sub.done || sub.stopped;
                else
                    ready = co.frame < Time.frameCount;
                if (ready)
                    Step(co);
                if (co.done)
                    coroutines.Remove(co);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                DestroyTree(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // A Transform is removed here like any other component, while Unity refuses to
                // destroy a Transform and logs an error.
                if (c is Behaviour b)
                {
                    Disable(b);
                    if (b.awoken)
                        Call(b, "OnDestroy", null);
                    behaviours.Remove(b);
                }
                if (c.gameObject != null)
                    c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken)
                {
                    Call(b, "OnDestroy", null);
                    behaviours.Remove(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            scene.Remove(go);
        }
    }
}
