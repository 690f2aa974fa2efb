// Stand-in for Unity's UnityEngine.SocialPlatforms.ILocalUser.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool authenticated { get; }
		bool underage { get; }

		void Authenticate(Action<bool> callback);
	}
}
