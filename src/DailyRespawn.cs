using System;

/// <summary>
/// How many revives were offered on a day; saved in the profile.
/// </summary>
[Serializable]
public class DailyRespawn
{
	public DateTime date;
	public int respawnCount;

	public DailyRespawn(DateTime date, int respawnCount)
	{
		this.date = date;
		this.respawnCount = respawnCount;
	}
}
