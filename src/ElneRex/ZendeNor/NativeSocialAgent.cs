/*
 * Declares the operations a native social service exposes: login state and buttons, the native
 * game, leaderboard and achievement screens, loading and clearing of cached leaderboards, and
 * submission of scores and achievements.
 */
using System.Collections.Generic;

namespace ElneRex.ZendeNor
{
	// What every native social service (Game Center, GameCircle, Play Games) offers through cNativeSocial.Agent
	public interface NativeSocialAgent
	{
		string SocialName { get; }

		bool IsLoggedIn ();

		bool IsBusy ();

		void DoLogInButtonAction ();

		void DoLogOutButtonAction ();

		void ShowGame ();

		void ShowLeaderboard (string leaderboard);

		void ShowAchievements ();

		void ClearAllLoadedLeaderboards ();

		void ClearGlobalLoadedLeaderboards ();

		void ClearLoadedLeaderboard (string name, bool reload);

		cNativeSocialLeaderboard GetLeaderboardWithName (string name, bool useScopeFilter, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter);

		void GetLeaderboardScores (cNativeSocialLeaderboard leaderboard);

		void SubmitScore (string name, int score, int additionalData);

		void SubmitAchievement (string achievementId, double percentageComplete, bool showNotification);

		void SubmitAchievements (Dictionary<string, double> achievementProgress, bool showNotification);

		void ResetAchievements ();
	}
}
