// Stand-in for Unity's UnityEngine.Application: the run's folder and network state (set by the host), the machine's language, OpenURL and Quit.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>The device's language: the machine culture's (LANG=fr_FR.UTF-8 is French), English when Unity names no such language.</summary>
		public static SystemLanguage systemLanguage { get; set; } = MachineLanguage();
		/// <summary>Offline unless the host says otherwise.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";

		public static void OpenURL(string url)
		{
			EngineHost.LastURL = url;
			Console.WriteLine("OpenURL: " + url);
		}

		public static void Quit() { EngineHost.Quit(); }

		static SystemLanguage MachineLanguage()
		{
			SystemLanguage language;
			return Enum.TryParse(CultureInfo.CurrentCulture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.English;
		}

		internal static void Reset()
		{
			systemLanguage = MachineLanguage();
			internetReachability = NetworkReachability.NotReachable;
			targetFrameRate = -1;
		}
	}
}
