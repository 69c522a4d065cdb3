/*
 * A do-nothing NativeSocialAgent that cNativeSocial holds until a real manager registers, so
 * callers can use the agent without null checks. It always reports being logged out and not busy,
 * ignores every action and submission, and returns no leaderboards. cNativeSocial.AgentSet tells
 * it apart from a real agent by its type.
 */
using System.Collections.Generic;

namespace ElneRex.ZendeNor
{
	// Stand-in agent used until a native social manager registers itself
	internal class NoNativeSocialAgent : NativeSocialAgent
	{
		public string SocialName { get { return "(null)"; } }

		public bool IsLoggedIn () { return false; }

		public bool IsBusy () { return false; }

		public void DoLogInButtonAction () {}

		public void DoLogOutButtonAction () {}

		public void ShowGame () {}

		public void ShowLeaderboard (string leaderboard) {}

		public void ShowAchievements () {}

		public void ClearAllLoadedLeaderboards () {}

		public void ClearGlobalLoadedLeaderboards () {}

		public void ClearLoadedLeaderboard (string name, bool reload) {}

		/// <summary>
		/// Callers such as the global leaderboard display test for null and then skip the score
		/// request.
		/// </summary>
		public cNativeSocialLeaderboard GetLeaderboardWithName (string name, bool useScopeFilter, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter)
		{
			return null;
		}

		public void GetLeaderboardScores (cNativeSocialLeaderboard leaderboard) {}

		public void SubmitScore (string name, int score, int additionalData) {}

		public void SubmitAchievement (string achievementId, double percentageComplete, bool showNotification) {}

		public void SubmitAchievements (Dictionary<string, double> achievementProgress, bool showNotification) {}

		public void ResetAchievements () {}
	}
}
