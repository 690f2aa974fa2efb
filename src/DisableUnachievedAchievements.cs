using System.Collections.Generic;
using Social;

/// <summary>
/// Takes the achievements of the list that are not achieved (progress under 100) out of the game's
/// achievements. They are matched by id, as the game tracks copies of the assets.
/// </summary>
public class DisableUnachievedAchievements : GameAction
{
	private List<AchievementBase> achievements;

	public DisableUnachievedAchievements(List<AchievementBase> achievements)
	{
		this.achievements = achievements;
	}

	public override void DoAction()
	{
		List<AchievementBase> gameAchievements = SocialManager.Achievements;
		for(int i = gameAchievements.Count - 1; i >= 0; i--)
		{
			if(gameAchievements[i].Progress < 100 && achievements.Exists(a => a.Description.id == gameAchievements[i].Description.id))
				gameAchievements.RemoveAt(i);
		}
		ActionDone();
	}
}
