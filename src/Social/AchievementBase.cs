using UnityEngine;
using UI;

namespace Social{
	/// <summary>
	/// One achievement tracker. SocialManager loads its saved progress, then calls Start once and
	/// Update every frame. Progress runs from 0 to 100; once it reaches 100 the achievement is
	/// complete for good, is reported to the platform and announced to the player.
	/// </summary>
	public class AchievementBase : ScriptableObject {
		/// <summary>
		/// Prefix of the profile keys achievements save under.
		/// </summary>
		public const string KEY = "ACHIEVEMENT_";

		[SerializeField]
		private AchievementDescription description = new AchievementDescription();

		private float progress;

		public AchievementDescription Description{
			get{return description;}
		}

		public Texture2D Icon{
			get{return description.image;}
		}

		public float Progress{
			get{return progress;}
			set{
				float clamped = Mathf.Clamp(value, 0f, (float)Achievement.COMPLETED);
				if(progress >= Achievement.COMPLETED || clamped == progress)
					return;

				progress = clamped;
				Preference.ActiveProfile.SetValue(KEY + description.id, progress);

				if(progress >= Achievement.COMPLETED)
					Complete();
			}
		}

		/// <summary>
		/// Reads the progress saved in the active profile, without reporting it again.
		/// </summary>
		public void LoadProgress(){
			if(Preference.ActiveProfile.HasKey(KEY + description.id))
				progress = Preference.ActiveProfile.GetValue<float>(KEY + description.id);
		}

		public virtual void Start(){
		}

		public virtual void Update(){
		}

		private void Complete(){
			UnityEngine.Social.ReportProgress(description.id, Achievement.COMPLETED, delegate(bool success){});
			AchievementSuccessPrompt.Achievement = this;
			UIManager.ShowView<AchievementSuccessPrompt>(ViewLayers.Prompt);
		}
	}
}
