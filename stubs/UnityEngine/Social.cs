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
			public string userName { get { return "LocalUser"; } }
			public string id { get { return "0"; } }
			public bool authenticated { get; set; }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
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
			public bool hidden { get { return false; } }
			public DateTime lastReportedDate { get; set; }

			public void ReportProgress(Action<bool> callback) { Social.ReportProgress(id, percentCompleted, callback); }
		}

		static LocalUser s_LocalUser = new LocalUser();
		static readonly Dictionary<string, ReportedAchievement> s_Achievements = new Dictionary<string, ReportedAchievement>();

		public static ILocalUser localUser { get { return s_LocalUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			s_Achievements[achievementID] = new ReportedAchievement { id = achievementID, percentCompleted = progress, lastReportedDate = DateTime.Now };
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

		/// <summary>Forgets the user's sign-in and every report (for the host between runs).</summary>
		internal static void Reset()
		{
			s_LocalUser = new LocalUser();
			s_Achievements.Clear();
		}
	}
}
