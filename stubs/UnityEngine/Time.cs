// Stand-in for UnityEngine.Time: each frame is 0.02 s of real time, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameLength = 0.02f;
        internal static bool inFixedStep;
        static float scaledDelta;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : scaledDelta; }
        }

        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// Unlike Unity, which counts from startup, this clock starts when Time is first used.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            scaledDelta = Mathf.Min(FrameLength * timeScale, maximumDeltaTime);
            time += scaledDelta;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            scaledDelta = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            frameCount = 0;
        }
    }
}
