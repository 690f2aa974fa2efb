/// <summary>
/// Object identifiers kept for the running scene.
/// </summary>
public static class ObjectID
{
	/// <summary>
	/// Called before unloading a scene's resources. No identifiers are cached in this build, so
	/// there is nothing to drop.
	/// </summary>
	public static void Refresh()
	{
	}
}
