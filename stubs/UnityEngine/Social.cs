// Stand-in for Unity (UnityEngine.SocialPlatforms): the social API; by default a local platform where the local player signs in and achievement progress is recorded.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_active;

		public static ISocialPlatform Active
		{
			get { return s_active ?? (s_active = new Local()); }
			set { s_active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			Active.LoadAchievementDescriptions(callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
		void ShowAchievementsUI();
	}

	/// <summary>The platform of a machine with no social service: the local player signs in, progress is kept in memory.</summary>
	public class Local : ISocialPlatform
	{
		LocalUser m_user;
		Dictionary<string, double> m_progress = new Dictionary<string, double>();

		public ILocalUser localUser { get { return m_user ?? (m_user = new LocalUser(this)); } }
		public IDictionary<string, double> progress { get { return m_progress; } }

		public void Authenticate(ILocalUser user, Action<bool> callback)
		{
			LocalUser local = (LocalUser)user;
			// This stub names the player after the machine's user account, while Unity's Local
			// platform signs in a fixed player name.
			local.SetUserName(Environment.UserName);
			local.SetUserID("0");
			local.SetAuthenticated(true);
			callback?.Invoke(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				m_progress[achievementID] = Math.Max(progress, m_progress.TryGetValue(achievementID, out double old) ? old : 0.0);
			}
			callback?.Invoke(ok);
		}

		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			callback?.Invoke(new IAchievementDescription[0]);
		}

		public void ShowAchievementsUI()
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		ISocialPlatform m_platform;
		string m_userName = "Uninitialized";
		string m_id = "0";
		bool m_authenticated;

		public LocalUser(ISocialPlatform platform)
		{
			m_platform = platform;
		}

		public string userName { get { return m_userName; } }
		public string id { get { return m_id; } }
		public bool authenticated { get { return m_authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			m_platform.Authenticate(this, callback);
		}

		public void SetUserName(string name) { m_userName = name; }
		public void SetUserID(string id) { m_id = id; }
		public void SetAuthenticated(bool value) { m_authenticated = value; }
	}
}
