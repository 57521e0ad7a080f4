using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameTaskManager : Manager<GameTaskManager>
{
    public delegate IEnumerable Operation();

    /// <summary>
    /// An enumerator-driven job; each Step advances it by one yield, and done is set once it is
    /// exhausted.
    /// </summary>
    private class GameTask
    {
        public float startDelay;
        public float maxTime;
        public float elapsed;

        public bool done;

        public GameObject invoker;

        public float period;
        public bool repeat;

        private IEnumerator enumerator;

        private Operation operation;
        public Operation Operation
        {
            get { return operation; }
        }

        public GameTask(Operation op, GameObject invoker, float startDelay=0, float maxTime=1,float period=1, bool repeat=false)
        {
            operation = op;
            // The operation is started at construction, so code before its first yield runs when
            // the task is created.
            enumerator = op().GetEnumerator();
            this.startDelay = startDelay;
            this.maxTime = maxTime;
            this.invoker = invoker;
            this.period = period;
            this.repeat = repeat;
            this.elapsed = 0;
        }

        public bool Step()
        {
            if (enumerator.MoveNext())
            {
                return true;
            }
            else
            {
                done = true;
                return false;
            }
        }

        public override string ToString()
        {
            return "GameTask " + Operation.Method + " on " + this.Operation.Target;
        }
    }

    Stopwatch stopwatch;
    public float maxFrameMS = 15;

    private List<GameTask> tasks = new List<GameTask>();
    private List<GameTask> pending = new List<GameTask>();

    public int taskCount = 0;
    public float lastFrameTime = 0;

    public bool executeImmediate = false;


    public  static void AddTask(Operation todo, float delay=0, float maxTime=1)
    {
        var target = todo.Target;
        if (target is MonoBehaviour)
        {
            //the invoking object may be destroyed before the task runs, so the task keeps it to check before use
            GameTask task = new GameTask(todo, ((MonoBehaviour)target).gameObject, delay, maxTime);
            // Immediate mode runs the whole task at once, with no time budget.
            if (Instance.executeImmediate)
            {
                //immediately execute, for testing predictability mostly, this may time out!
                while (task.Step()) { }
            }
            else
            {
                Instance.pending.Add(task);
            }
        } else
        {
            UnityEngine.Debug.LogError("The target of a GameTask must be a Monobehaviour");
        }
    }

    public static void ScheduleTask(Operation todo, float period, float initialDelay, float maxTime = 1)
    {
        var target = todo.Target;
        if (target is MonoBehaviour)
        {
            //the invoking object may be destroyed before the task runs, so the task keeps it to check before use
            GameTask task = new GameTask(todo, ((MonoBehaviour)target).gameObject, initialDelay, maxTime,period,true);
            Instance.pending.Add(task);
        }
        else
        {
            UnityEngine.Debug.LogError("The target of a GameTask must be a Monobehaviour");
        }
    }

    void RepeatTask(GameTask task)
    {
        //We don't want to just put the same operation back on the stack
        //because there may be items waiting in the pending stack
        GameTask repeatTask = new GameTask(task.Operation,task.invoker,task.period,task.maxTime,task.period,true);
        Instance.pending.Add(repeatTask);
    }

    public static void Clear()
    {
        Instance.tasks.Clear();
        Instance.pending.Clear();
    }

    //current execution frame and the last time it started. used to keep track of how much processing time used so far
    private static int currentFrame = 0;
    private static float currentFrameStart = 0;



    private void Awake()
    {
        stopwatch = new Stopwatch();
    }

    private void FixedUpdate()
    {
        if (stopwatch == null)
        {
            UnityEngine.Debug.LogWarning("No stopwatch, skipping");
            return;
        }
        // The stopwatch is restarted on the first FixedUpdate of a frame, or in Update when the
        // frame has no FixedUpdate.
        if (currentFrame != Time.frameCount)
        {
            currentFrame = Time.frameCount;
            currentFrameStart = Time.realtimeSinceStartup; //Unity3d's internal clock
            stopwatch.Reset();
            stopwatch.Start();
        }
    }

    void Update()
    {
        FixedUpdate();
        StartCoroutine(EndOfFrame());
    }

    IEnumerator EndOfFrame()
    {
        float startTime;
        float endTime;
        float elapsed;
        // ...then wait until everything else have been executed with full framerate 
        yield return new WaitForEndOfFrame();

        startTime = Time.realtimeSinceStartup - currentFrameStart;

        RunTasks(); // now we are calling after the frame, so non-framebased timing should not miss things as badly
        
        endTime = Time.realtimeSinceStartup - currentFrameStart;
        lastFrameTime = endTime;
        elapsed = endTime - startTime;

        if (elapsed > 0.03f)
        {
            Warn("GameTasks took " + elapsed);
        }
        
    }

    private void RunTasks()
    {
        // Tasks added while tasks run go to pending, so the list being iterated is never changed
        // during the loop.
        tasks.AddRange(pending);
        pending.Clear();

        foreach (GameTask t in tasks)
        {
            //invoking object was destroyed, so the task is dropped
            if (t.invoker == null)
            {
                t.done = true;
                continue;
            }
            t.elapsed += Time.unscaledDeltaTime;
            // Once the frame budget is spent, only tasks past both their delay and maxTime are
            // run, and run to completion.
            if (stopwatch.ElapsedMilliseconds > maxFrameMS)
            {
                if (t.elapsed > t.startDelay && t.elapsed > t.maxTime)
                {
                    while (t.Step()) { }
                }
            }
            else
            {
                if (t.elapsed >= t.startDelay)
                {
                    while (t.Step())
                    {
                        // Within the budget a task yields until the budget runs out, unless it is
                        // past maxTime, in which case it finishes.
                        if (stopwatch.ElapsedMilliseconds > maxFrameMS && t.elapsed < t.maxTime)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Reverse iteration keeps indexes valid while finished tasks are removed.
        for (int i = tasks.Count - 1; i >= 0; i--)
        {
            GameTask task = tasks[i];
            if (task.done)
            {
                if (task.repeat && task.invoker!=null)
                {
                    RepeatTask(task);
                }
               tasks.RemoveAt(i);
            }
        }
        taskCount = tasks.Count;
        if (taskCount > 100)
        {
            Warn("Task count: " + taskCount);
        }
        
    }

    void Warn(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }
}
