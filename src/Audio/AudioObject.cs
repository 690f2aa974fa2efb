namespace Audio
{
	/// <summary>
	/// One playing of an AudioItem.
	/// </summary>
	public class AudioObject
	{
		public AudioItem AudioItem { get; private set; }

		public bool IsPlaying { get; private set; }

		public AudioObject(AudioItem audioItem)
		{
			AudioItem = audioItem;
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
		}
	}
}
