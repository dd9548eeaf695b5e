// Stand-in for Unity's Time: frame times set by the player each frame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad => time - LevelLoadTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        /// <summary>
        /// This counts from when the stopwatch starts, which is no later than the first use of this
        /// class, not from application start as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;

        internal static float LevelLoadTime;

        /// <summary>Moves the clocks on by one frame of the given real length.</summary>
        internal static void Advance(float realDelta)
        {
            float delta = realDelta > maximumDeltaTime ? maximumDeltaTime : realDelta;
            frameCount++;
            unscaledDeltaTime = delta;
            unscaledTime += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            LevelLoadTime = 0f;
        }
    }
}
