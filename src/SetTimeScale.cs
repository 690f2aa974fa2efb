/// <summary>
/// Sets the game's time scale (0 stops time, 1 is normal speed).
/// </summary>
public class SetTimeScale : GameAction
{
	private float timeScale;

	public SetTimeScale(float timeScale)
	{
		this.timeScale = timeScale;
	}

	public override void DoAction()
	{
		TimeManager.Set(timeScale);
		ActionDone();
	}
}
