// Stand-in for the engine's Time: fixed frames of 1/60 s, scaled and unscaled clocks.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 60f;
        internal static bool inFixedStep;
        static float m_DeltaTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = FrameLength;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; } }
        /// <summary>
        /// Unlike the engine, which gives Time.fixedTime when read inside FixedUpdate, this stub
        /// gives the frame's time in the fixed step too.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameLength;
            unscaledTime += FrameLength;
            m_DeltaTime = FrameLength * timeScale;
            time += m_DeltaTime;
            timeSinceLevelLoad += m_DeltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = FrameLength;
            m_DeltaTime = 0f;
            time = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = 0f;
            frameCount = 0;
            inFixedStep = false;
        }
    }
}
