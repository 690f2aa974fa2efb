/// <summary>
/// The project's layers, by index.
/// </summary>
public static class LayerConstants
{
	public const int CHARACTER = 8;
	public const int INVISIBLE = 9;
	public const int SCREENSHOT = 10;
}
