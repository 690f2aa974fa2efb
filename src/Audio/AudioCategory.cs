namespace Audio
{
	/// <summary>
	/// A group of sounds sharing one volume, such as "Music" or "SFX".
	/// </summary>
	public class AudioCategory
	{
		public string Name { get; private set; }

		public float Volume { get; set; }

		public AudioCategory(string name)
		{
			Name = name;
			Volume = 1f;
		}
	}
}
