// Stand-in for Unity's UnityEngine.SocialPlatforms.IAchievement.
namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
		string id { get; set; }
		bool completed { get; }
	}
}
