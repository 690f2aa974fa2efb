// Stand-in for Unity's UnityEngine.Time: game time advances by EngineHost.FrameTime a frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// Equals unscaledTime here, so it steps by frame; Unity's is real elapsed time.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = EngineHost.FrameTime;
			deltaTime = EngineHost.FrameTime * timeScale;
			unscaledTime += unscaledDeltaTime;
			time += deltaTime;
		}
	}
}
