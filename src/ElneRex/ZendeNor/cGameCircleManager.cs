/*
 * Implements the same NativeSocialAgent interface as cGameCenterManager, with only sign-in
 * bookkeeping and name resolution. Awake registers the instance as Main.GameCircleManager and then
 * deactivates its GameObject. The callbacks turn payload strings into cNativeSocialManager
 * notifications; sign-in success also adds the player to Main.SocialPlayerManager and records the
 * ID in m_Players. Leaderboard names from callers are mapped through m_GCLeaderboardDefinitions by
 * ResolveLeaderboardNames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.ZendeNor {
	public class cGameCircleManager : cNativeSocialManager, NativeSocialAgent {
		private cNativeSocialManager.eLeaderboardStatus m_LeaderboardStatus;
		/// <summary>
		/// This key string is identical to the one in cGameCenterManager, so both managers read and
		/// write a single shared flag.
		/// </summary>
		private const string m_GCFirstTimeKey = "GC_Logged_In_Before";

		[Header("Leaderboard Setup")]
		public List<cGameCircleLeaderboard> m_GCLeaderboardDefinitions = new List<cGameCircleLeaderboard>();
		private List<string> m_Players = new List<string>();

		/// <summary>
		/// Returns the first definition in list order whose Game Center name or link name equals
		/// the argument, filling both outputs from it. An unmatched name leaves both outputs as
		/// string.Empty.
		/// </summary>
		public void ResolveLeaderboardNames(string name, out string gc_leaderboardName, out string social_leaderboardName)
		{
			gc_leaderboardName = string.Empty;
			social_leaderboardName = string.Empty;
			
			foreach (cGameCircleLeaderboard def in m_GCLeaderboardDefinitions)
			{
				if (string.Compare(def.m_Name, name) == 0)
				{
					gc_leaderboardName = def.m_Name;
					social_leaderboardName = def.m_LinkToLeaderboardName;
					break;
				}
				if (string.Compare(def.m_LinkToLeaderboardName, name) == 0)
				{
					gc_leaderboardName = def.m_Name;
					social_leaderboardName = def.m_LinkToLeaderboardName;
					break;
				}
			}
		}
		
		void Awake()
		{
			Main.GameCircleManager = this;
			// Deactivating the object in Awake stops Unity from calling Start and Update on it
			// until something activates it again. The registration above still lets other code
			// reach the instance.
			this.gameObject.SetActive(false);
		}
		
		#region Callbacks
		public void onAuthenticationSuccess(string data)
		{
			// Expects three comma-separated fields: id, username, avatar (for example
			// "p1,name1,pic1"). Underage is always set to "FALSE" here, and fewer than three
			// fields throw IndexOutOfRangeException.
			string[] playerStrings = data.Split(","[0]);
			
			if (!m_Players.Contains(playerStrings[0]))
			{
				m_Players.Add(playerStrings[0]);
			}

			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("id", playerStrings[0]);
			dic.Add("username", playerStrings[1]);
			dic.Add("underage", "FALSE");
			dic.Add("avatar", playerStrings[2]);
			
			Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_NATIVE, dic, true);

			// A missing key reads as 0, so a first sign-in on either platform consumes the shared
			// first-ever event.
			if (PlayerPrefs.GetInt(cGameCircleManager.m_GCFirstTimeKey) == 0)
			{
				PlayerPrefs.SetInt(cGameCircleManager.m_GCFirstTimeKey, 1);

				cNativeSocialManager.OnFirstEverAuthenticatedSuccess();
			}

			cNativeSocialManager.OnAuthenticatedSuccess();
		}
		
		public void onAuthenticationFailed(string data)
		{
			cNativeSocialManager.OnAuthenticatedFailed();
		}
		
		public void refreshSignInState(string data)
		{
		}

		public void onSubmitScoreSuccess(string data)
		{
			cNativeSocialManager.OnSubmitScoreSuccess();
		}
		
		public void onSubmitScoreFailed(string data)
		{
			cNativeSocialManager.OnSubmitScoreFailed();
		}
		
		public void onAchievementProgressChanged(string data)
		{
			cNativeSocialManager.OnAchievementProgressChanged();
		}
		
		public void onAchievementsReset(string data)
		{
			cNativeSocialManager.OnAchievementsResetSuccess();
		}
		
		public void onAchievementsResetFailed(string data)
		{
			cNativeSocialManager.OnAchievementsResetFailed();
		}
		#endregion
		
		#region Interface
		public string SocialName { get { return "GameCircle"; } }
		public bool IsLoggedIn()
		{
			return false;
		}
				
		public bool IsBusy()
		{
			return (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_IDLE) == false;
		}
		
		public void DoLogInButtonAction()
		{
			
		}
		
		public void DoLogOutButtonAction()
		{
			
		}
		
		public void ShowGame()
		{
		}
		
		public void ShowLeaderboard(string leaderboard)
		{
			// A null name falls back to the first definition's Game Center name, and stays null
			// when the definition list is empty.
			if (leaderboard == null)
			{
				//show first leaderboard if none defined
				if (m_GCLeaderboardDefinitions.Count > 0) leaderboard = m_GCLeaderboardDefinitions[0].m_Name;
			}

			string gc_leaderboardName;
			string social_leaderboardName;
			this.ResolveLeaderboardNames(leaderboard, out gc_leaderboardName, out social_leaderboardName);
		}
		
		public void ShowAchievements()
		{
		}
		
		public void ClearAllLoadedLeaderboards()
		{
			
		}
		
		public void ClearGlobalLoadedLeaderboards()
		{
			
		}
		
		public void ClearLoadedLeaderboard(string name, bool reload)
		{
			
		}
		
		public cNativeSocialLeaderboard GetLeaderboardWithName(string name, bool useScopeFilter, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter)
		{
			return null;
		}
		
		public void GetLeaderboardScores(cNativeSocialLeaderboard leaderboard)
		{
			
		}
		
		public void SubmitScore(string name, int score, int additionalData)
		{
			// The outputs need no initial values, because ResolveLeaderboardNames assigns both of
			// them on every path.
			string gc_leaderboardName;
			string social_leaderboardName;
			this.ResolveLeaderboardNames(name, out gc_leaderboardName, out social_leaderboardName);
		}
		
		public void SubmitAchievement(string achievementId, double percentageComplete, bool showNotification = false)
		{
		}
		
		public void SubmitAchievements(Dictionary<string, double> achievementProgress, bool showNotification = false)
		{
		}
		
		public void ResetAchievements()
		{
		}
		#endregion
	}
}
