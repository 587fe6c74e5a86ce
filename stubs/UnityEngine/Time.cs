// Stand-in for UnityEngine's Time, stepped by Engine.Step, not by the wall clock (engine not available here).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        /// <summary>
        /// Unity's Time has no reset; this restores every startup default.
        /// </summary>
        internal static void Reset()
        {
            deltaTime = time = fixedTime = realtimeSinceStartup = 0;
            fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; maximumDeltaTime = 1f / 3f;
        }
    }
}
