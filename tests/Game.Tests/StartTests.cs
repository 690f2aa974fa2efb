using UnityEngine;
using UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartGoesThroughThePromptsAndSavesTheAnswers()
	{
		string folder = GameStart.ToMenu();

		Assert.NotNull(GameStart.WaitFor<DailyRewardPrompt>(3f));
		Assert.True(Preference.ActiveProfile.GetValue<bool>("IN_APP_WARNING_SHOWN"));
		Assert.True(Preference.ActiveProfile.GetValue<bool>("MOPUB_QUALIFIED"));
	}
}
