// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }

		void ReportProgress(Action<bool> callback);
	}
}
