// Stand-in for Unity's Time (engine not available here): scaled, fixed and real clocks advanced by Engine.Frame.
namespace UnityEngine
{
    public sealed class Time
    {
        internal static double t, dt, real, level, fixedT;
        internal static bool inFixed;

        public static int frameCount { get; internal set; }
        public static float time { get { return (float)(inFixed ? fixedT : t); } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : (float)dt; } }
        /// <summary>
        /// This stub applies no smoothing, while Unity averages deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeSinceLevelLoad { get { return (float)level; } }

        internal static void Reset()
        {
            t = dt = real = level = fixedT = 0;
            inFixed = false;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
