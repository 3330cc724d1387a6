// Stand-in for UnityEngine.Time: advanced by EngineLoop.Step in fixed frames of 1/60 s, scaled by timeScale.
namespace UnityEngine
{
	public sealed class Time
	{
		internal const float FrameTime = 1f / 60f;
		internal static double s_Time, s_FixedTime, s_UnscaledTime;

		public static float time { get { return (float)s_Time; } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = FrameTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void NewFrame()
		{
			// In Unity, deltaTime follows the real frame length. Here every frame adds exactly
			// 1/60 s times timeScale, so at timeScale 0.5, time grows about 0.0083 s a frame while
			// unscaledTime grows by 1/60.
			unscaledDeltaTime = FrameTime;
			deltaTime = FrameTime * timeScale;
			s_Time += deltaTime;
			s_UnscaledTime += FrameTime;
			frameCount++;
		}
	}
}
