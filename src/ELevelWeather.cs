/// <summary>
/// A level's weather; RANDOM picks one when the level loads.
/// </summary>
public enum ELevelWeather
{
	RANDOM,
	NORMAL_DAY,
	NORMAL_NIGHT,
	WINTER
}
