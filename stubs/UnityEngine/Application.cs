// Stand-in for Unity's UnityEngine.Application: the run's folder, language and network state (set by the host), OpenURL and Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>Offline unless the host says otherwise: downloads fail.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";

		public static void OpenURL(string url)
		{
			EngineHost.LastURL = url;
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit() { EngineHost.Quit(); }

		internal static void Reset()
		{
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.NotReachable;
			targetFrameRate = -1;
		}
	}
}
