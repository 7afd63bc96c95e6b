// Stand-in for Unity's social API (UnityEngine.Social, ISocialPlatform, ILocalUser): forwards to the active platform.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		// Until a platform is activated there is no service: nobody is signed in and sign-in fails.
		public static ISocialPlatform Active { get { return active ?? (active = new NoPlatform()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

		class NoPlatform : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser { get { return this; } }
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
			public void ShowAchievementsUI() { Debug.Log("Social: no platform, achievements UI not shown"); }
		}
	}
}
