using System.Collections.Generic;
using UnityEngine;

namespace Social{
	/// <summary>
	/// Creates the game's achievement trackers from the assets under Resources/Achievements once the
	/// profile is loaded, runs them every frame, and signs the player in to the platform service
	/// they report to.
	/// </summary>
	public class SocialManager : Manager<SocialManager> {
		private const string PATH = "Achievements";

		public static List<AchievementBase> Achievements = new List<AchievementBase>();

		void Start(){
			UnityEngine.Social.localUser.Authenticate(delegate(bool success){});

			if(Preference.ActiveProfile == null)
				Preference.OnProfileLoaded += OnProfileLoaded;
			else
				OnProfileLoaded();
		}

		void Update(){
			for(int i = 0; i < Achievements.Count; i++)
				Achievements[i].Update();
		}

		private void OnProfileLoaded(){
			Preference.OnProfileLoaded -= OnProfileLoaded;

			// Copies are tracked, so runtime progress never writes into the loaded assets.
			Achievements = new List<AchievementBase>();
			foreach(AchievementBase asset in Resources.LoadAll<AchievementBase>(PATH)){
				AchievementBase achievement = Instantiate(asset);
				achievement.LoadProgress();
				Achievements.Add(achievement);
			}

			for(int i = 0; i < Achievements.Count; i++)
				Achievements[i].Start();
		}
	}
}
