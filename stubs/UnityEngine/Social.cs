// Stand-in for Unity's UnityEngine.Social: a local platform that signs the user in and keeps the progress it is told.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(true);
				}
			}
		}

		sealed class ReportedAchievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		static readonly LocalUser s_LocalUser = new LocalUser();
		static readonly Dictionary<string, ReportedAchievement> s_Achievements = new Dictionary<string, ReportedAchievement>();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			s_Achievements[achievementID] = new ReportedAchievement { id = achievementID, percentCompleted = progress };
			if (callback != null)
			{
				callback(true);
			}
		}

		/// <summary>The achievements reported so far.</summary>
		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(s_Achievements.Values.Cast<IAchievement>().ToArray());
		}

		/// <summary>Forgets every report (for the host between runs).</summary>
		internal static void Reset()
		{
			s_Achievements.Clear();
		}
	}
}
