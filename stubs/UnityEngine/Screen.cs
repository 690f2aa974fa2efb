// Stand-in for Unity's UnityEngine.Screen: a screen size the host may set, and the sleep timeout.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = -2;

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			sleepTimeout = -2;
		}
	}
}
