// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: sign-in succeeds; reported scores/progress are kept and printed by the Show*UI calls.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			/// <summary>
			/// Unity asks the platform and may fail. This stub marks the user signed in and calls
			/// back true at once.
			/// </summary>
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}

		static readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>();
		static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();
		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			// Unity sends the score to the platform and may report failure. Here the score is only
			// stored, the newest per board, and the callback always gets true.
			reportedScores[board] = score;
			callback?.Invoke(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			reportedProgress[achievementID] = progress;
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI()
		{
			// Unity opens the platform's leaderboard screen; this stub prints each stored board
			// and score instead.
			foreach (var kv in reportedScores) Console.WriteLine("leaderboard: " + kv.Key + " = " + kv.Value);
		}

		public static void ShowAchievementsUI()
		{
			foreach (var kv in reportedProgress) Console.WriteLine("achievement: " + kv.Key + " = " + kv.Value);
		}
	}
}
