// Stand-in for Unity's UnityEngine.Handheld: movies are not shown; the call returns at once and the host can read EngineHost.LastMovie.
using System;

namespace UnityEngine
{
	public static class Handheld
	{
		/// <summary>Returns false: nothing was played, so nothing was cancelled by a tap.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			EngineHost.LastMovie = path;
			Console.WriteLine("PlayFullScreenMovie: " + path);
			return false;
		}
	}
}
