/*
 * Connects the game to Game Center. Public calls are forwarded to a private wrapper. Results come
 * back through the on... callbacks, each of which takes a single string. The callbacks that carry
 * data parse it with fixed separators, push players and scores into Main.SocialPlayerManager, and
 * then raise the static events or the cNativeSocialManager notifications. Only one leaderboard
 * request is tracked at a time, in m_LeaderboardStatus, and the score callbacks read it to decide
 * whether a reply belongs to the global or the friends-only definition. Definitions live in
 * m_GCLeaderboardDefinitions; requested boards wait in m_LeaderboardQueue and answered ones move
 * to m_LeaderboardsLoaded. Anything that goes through the static m_Wrapper needs Awake to have run
 * first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.ZendeNor {
	public class cGameCenterManager : cNativeSocialManager, NativeSocialAgent {
		#region Static References
		/// <summary>
		/// The events start as empty delegates, so the callbacks can invoke them without a null
		/// check. Subscribers should use +=, because assigning with = replaces every earlier
		/// handler.
		/// </summary>
		static public System.Action OnGCViewDismissed = ()=>{ };
		
		static public System.Action OnGetFriendsSuccess = ()=>{ };
		static public System.Action OnGetFriendsError = ()=>{ };
		static public System.Action OnGetPlayerDataSuccess = ()=>{ };
		static public System.Action OnGetPlayerDataFailed = ()=>{ };
		static public System.Action OnGetScoreSuccess = ()=>{ };
		static public System.Action OnGetScoreFailed = ()=>{ };
		
		/// <summary>
		/// This field is shared by every instance and replaced on each Awake, so the wrapper
		/// created by the most recently awakened manager serves them all. It is null before any
		/// Awake has run.
		/// </summary>
		static cGameCenterWrapper m_Wrapper = null;
		#endregion
		
		#region Game Center Wrapper
		/// <summary>
		/// Holds the platform-facing calls that the manager forwards to. It keeps the manager that
		/// created it, so calls that take a leaderboard name can map either name form to the Game
		/// Center and social pair through ResolveLeaderboardNames.
		/// </summary>
		private class cGameCenterWrapper
		{
			public cGameCenterWrapper(cGameCenterManager gcManager)
			{
				this.m_GameCenterManager = gcManager;
			}
			public bool IsAuthenticated(bool force = false)
			{
				return false;
			}
			public void LaunchGameCenter_Account()
			{
				return;
			}
			
			public void LaunchGameCenter_Game()
			{
				return;
			}
			
			public void Authenticate()
			{
				return;
			}
			
			public void GetGameCenterFriends()
			{
				return;
			}
			
			public void GetGameCenterScores(cGameCenterLeaderboard leaderboard, int rangeMin = 1, int rangeMax = 20)
			{
				return;
			}
			
			public void SubmitGameCenterScore(string leaderboardName, int playerScore, int additionalData)
			{
				string gc_leaderboardName = string.Empty;
				string social_leaderboardName = string.Empty;

				// Either name form is accepted. When no definition matches, both outputs keep
				// their initial string.Empty.
				this.m_GameCenterManager.ResolveLeaderboardNames(leaderboardName, out gc_leaderboardName, out social_leaderboardName);
				
				return;
			}
			
			public void SubmitAchievement(string achievementId, double percentageComplete, bool showGCNotification)
			{
				return;
			}
			
			public void SubmitAchievements(Dictionary<string, double> achievementProgress, bool showGCNotification)
			{
				return;
			}
			
			public void ResetAchievements()
			{
				return;
			}
			
			public void CreateLeaderboardChallenge(string leaderboardId, string message, string playerId)
			{
				return;
			}
			
			public void CreateLeaderboardChallenge(string leaderboardId, string message, string[] playerIds)
			{
				return;
			}
			
			public void CreateLeaderboardChallenge(string leaderboardId, string message)
			{
				return;
			}
			
			public void CreateAchievementChallenge(string achievementId, string message, string playerId)
			{
				return;
			}
			
			public void CreateAchievementChallenge(string achievementId, string message, string[] playerIds)
			{
				return;
			}
			
			public void CreateAchievementChallenge(string achievementId, string message)
			{
				return;
			}
			
			public void ShowLeaderboard(string leaderboard)
			{
				string gc_leaderboardName = string.Empty;
				string social_leaderboardName = string.Empty;

				this.m_GameCenterManager.ResolveLeaderboardNames(leaderboard, out gc_leaderboardName, out social_leaderboardName);
				
				return;
			}
			
			public void ShowAchievements()
			{
				return;
			}
			
			private cGameCenterManager m_GameCenterManager;
		}
		#endregion
	
		[Header("Delay Authentication")]
		[Tooltip("This can usually be left at 0, but if for any reason you want to delay authentication enter the number of seconds to delay here")]
		public float m_TimeTillAuthenticate;
		/// <summary>
		/// Holds the single outstanding score request. Whether it equals STATE_REQUESTING_GLOBAL
		/// decides how onGetScoresSuccess and onGetScoresFailed read a reply, so it must be set
		/// before the request goes out.
		/// </summary>
		cNativeSocialManager.eLeaderboardStatus m_LeaderboardStatus;
		/// <summary>
		/// PlayerPrefs flag: 0 means no sign-in has been recorded yet and 1 means one has.
		/// cGameCircleManager uses the same key string, so both managers share this flag.
		/// </summary>
		const string m_GCFirstTimeKey = "GC_Logged_In_Before";
		
		[Header("Authentication Options")]
		public bool m_AuthenticateOnReturningFromBackground = true;
		
		[Header("Leaderboard Setup")]
		public List<cGameCenterLeaderboard> m_GCLeaderboardDefinitions = new List<cGameCenterLeaderboard>();
		/// <summary>
		/// Boards waiting for a score request. Entries are kept unique by Contains checks, and they
		/// leave only through MarkLeaderboardAsLoaded or ResetToDefault.
		/// </summary>
		List<cGameCenterLeaderboard> m_LeaderboardQueue = new List<cGameCenterLeaderboard>();
		/// <summary>
		/// Boards that have answered since the last clear, whether they succeeded or failed;
		/// entries are kept unique.
		/// </summary>
		List<cGameCenterLeaderboard> m_LeaderboardsLoaded = new List<cGameCenterLeaderboard>();
		/// <summary>
		/// IDs taken from sign-in and friends replies, kept so that ResetToDefault can remove them
		/// as native social players. Duplicate IDs are skipped.
		/// </summary>
		List<string> m_Players = new List<string>();
		
		/// <summary>
		/// Awake runs before Start, so the global reference and the wrapper exist before any later
		/// call needs them.
		/// </summary>
		void Awake()
		{
			Main.GameCenterManager = this;

			m_Wrapper = new cGameCenterWrapper(this);
		}
		
		void Start()
		{
			// The flag is seeded at 0 only when the key is missing, so a stored 1 survives
			// restarts.
			if (PlayerPrefs.HasKey(m_GCFirstTimeKey) == false)
			{
				PlayerPrefs.SetInt(m_GCFirstTimeKey, 0);
			}
		}
		
		public void LaunchGameCenter_Account()
		{
			m_Wrapper.LaunchGameCenter_Account();
		}
		
		void SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus status)
		{
			// The timeout counter restarts only when the status really changes. Setting the
			// current status again leaves the counter running.
			if (status != m_LeaderboardStatus)
			{
				m_LeaderboardStatus = status;
				m_TimeOutTimer = 0;
			}
			return;
		}
		
		/// <summary>
		/// Returns to the signed-out baseline. It removes each tracked native player, empties the
		/// player, loaded and queue lists, goes idle, and then asks Unity to unload assets that
		/// nothing references any more.
		/// </summary>
		void ResetToDefault()
		{
			if (m_Players.Count > 0)
			{
				cSocialPlayerManager playerManager = Main.SocialPlayerManager;
				foreach (string playerId in m_Players)
				{
					playerManager.RemoveSocialPlayer(eSocialType.SOCIAL_NATIVE, playerId);
				}
			}
			
			m_Players.Clear();
			m_LeaderboardsLoaded.Clear();
			m_LeaderboardQueue.Clear();
			SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus.STATE_IDLE);
			
			Resources.UnloadUnusedAssets();
		}
		
		public void Authenticate()
		{
			m_Wrapper.Authenticate();
		}
			
		public void AddLeaderboard(string gc_leaderboardName, string social_leaderboardName, cNativeSocialManager.eLeaderboardPlayerScope playerScope, cNativeSocialManager.eLeaderboardTimeScope timeScope)
		{	
			// Duplicates are detected by Game Center name only. An existing definition with that
			// name blocks the add even if its link name or scopes differ.
			foreach (cGameCenterLeaderboard def in m_GCLeaderboardDefinitions)
			{
				if (string.Compare(def.m_Name, gc_leaderboardName) == 0) return;
			}
			cGameCenterLeaderboard leaderboard = new cGameCenterLeaderboard();
			leaderboard.m_Name = gc_leaderboardName;
			leaderboard.m_LinkToLeaderboardName = social_leaderboardName;
			leaderboard.m_PlayerScope = playerScope;
			leaderboard.m_TimeScope = timeScope;
			m_GCLeaderboardDefinitions.Add(leaderboard);
		}
		
		/// <summary>
		/// Scans the definitions in list order and stops at the first one whose Game Center name or
		/// link name equals the argument. Example: with a definition {m_Name "gc_best",
		/// m_LinkToLeaderboardName "Best"}, passing either "Best" or "gc_best" yields ("gc_best",
		/// "Best").
		/// </summary>
		public void ResolveLeaderboardNames(string name, out string gc_leaderboardName, out string social_leaderboardName)
		{
			gc_leaderboardName = string.Empty;
			social_leaderboardName = string.Empty;

			foreach (cGameCenterLeaderboard def in m_GCLeaderboardDefinitions)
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
			return;
		}
		//for getting GC leaderboard from name
		public cGameCenterLeaderboard GetGCLeaderboardWithName(string name, bool useScopeFilter = false, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter = cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL)
		{
			// The scope filter lets two definitions share a name. Example: with a global and a
			// friends-only "Best", a COLLECTION_FRIENDS_ONLY filter skips the global one, while an
			// unfiltered lookup returns whichever comes first in the list. Returns null when
			// nothing matches.
			foreach (cGameCenterLeaderboard def in m_GCLeaderboardDefinitions)
			{
				if (useScopeFilter)
				{
					if (def.m_PlayerScope != scopeFilter) continue;
				}
				
				if (string.Compare(def.m_Name, name) == 0) return def;
				if (string.Compare(def.m_LinkToLeaderboardName, name) == 0) return def;
			}
			
			return null;
		}
			
		//for directly getting scores from a leaderboard
		public void GetGCLeaderboardScores(cGameCenterLeaderboard leaderboard)
		{
			// A null leaderboard is ignored. Global boards request ranks 1 to 10 and every other
			// scope requests ranks 1 to 20. The status is set before the request so the reply can
			// be matched to its scope.
			if (leaderboard != null)
			{
				if (leaderboard.m_PlayerScope == cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL)
				{
					SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING_GLOBAL);
					m_Wrapper.GetGameCenterScores(leaderboard, 1, 10);
				}
				else
				{
					SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING);
					m_Wrapper.GetGameCenterScores(leaderboard, 1, 20);
				}
			}
		}
		
		void AddLeaderboardToQueue(cGameCenterLeaderboard leaderboard)
		{
			//check to see if already in queue - if not then add
			if (m_LeaderboardQueue.Contains(leaderboard) == false)
			{
				// A board is queued only if its own refresh check allows it. A board that is
				// already queued is left in place, so repeated calls never duplicate it.
				if (leaderboard.CanLeaderboardBeRefreshed() == true)
				{
					m_LeaderboardQueue.Add(leaderboard);
				}
			}
		}
		
		//for staggering a bunch of GC onAuthenticate commands - used so we dont send too many commands at once as this can cause a crash
		public void GetAllLeaderboardScores()
		{
			// Offers every definition to the queue; the checks in AddLeaderboardToQueue decide
			// which ones actually join.
			foreach (cGameCenterLeaderboard leaderboard in m_GCLeaderboardDefinitions)
			{
				AddLeaderboardToQueue(leaderboard);
			}
		}
		
		//allows code to get specific leaderboard scores by name
		public void GetLeaderboardScoreWithName(string name)
		{
			// The lookup has no scope filter, so when two definitions share the name, only the
			// first one in the list can be queued.
			cGameCenterLeaderboard leaderboard = GetGCLeaderboardWithName(name);
			
			if (leaderboard != null)
			{
				if (leaderboard.CanLeaderboardBeRefreshed() == true)
				{
					AddLeaderboardToQueue(leaderboard);
				}
			}
		}
		
		/// <summary>
		/// Finds the definition that matches both the name and the scope, records its refresh, and
		/// moves it from the queue to the loaded list. An unknown name or a mismatched scope
		/// changes nothing.
		/// </summary>
		void MarkLeaderboardAsLoaded(string name, cNativeSocialManager.eLeaderboardPlayerScope playerScope)
		{
			//add leadearboardName to loaded list
			cGameCenterLeaderboard leaderboard = GetGCLeaderboardWithName(name, true, playerScope);
			if (leaderboard != null)
			{
				leaderboard.LeaderboardHasRefreshed();
				if (m_LeaderboardsLoaded.Contains(leaderboard) == false)
				{
					m_LeaderboardsLoaded.Add(leaderboard);
				}
				
				if (m_LeaderboardQueue.Contains(leaderboard))
				{
					m_LeaderboardQueue.Remove(leaderboard);	
				}
			}
		}
			
		public void CreateLeaderboardChallenge(string leaderboardId, string message, string challengePlayerId)
		{
			m_Wrapper.CreateLeaderboardChallenge(leaderboardId, message, challengePlayerId);
		}
		
		public void CreateLeaderboardChallenge(string leaderboardId, string message, List<string> challengePlayerIds)
		{
			// ToArray hands the wrapper a copy of the IDs. A null list throws
			// NullReferenceException here, and the same applies to the achievement overload.
			m_Wrapper.CreateLeaderboardChallenge(leaderboardId, message, challengePlayerIds.ToArray());
		}
		
		public void CreateLeaderboardChallenge(string leaderboardId, string message)
		{
			m_Wrapper.CreateLeaderboardChallenge(leaderboardId, message);
		}
		
		public void CreateAchievementChallenge(string achievementId, string message, string challengePlayerId)
		{
			m_Wrapper.CreateAchievementChallenge(achievementId, message, challengePlayerId);
		}
		
		public void CreateAchievementChallenge(string achievementId, string message, List<string> challengePlayerIds)
		{
			m_Wrapper.CreateAchievementChallenge(achievementId, message, challengePlayerIds.ToArray());
		}
		
		public void CreateAchievementChallenge(string achievementId, string message)
		{
			m_Wrapper.CreateAchievementChallenge(achievementId, message);
		}
		
		#region Callbacks
		/// <summary>
		/// Expects at least four comma-separated fields: id, username, underage, avatar (for
		/// example "p1,name1,0,pic1"). Fewer fields throw IndexOutOfRangeException, and a comma
		/// inside the username shifts every later field.
		/// </summary>
		public void onAuthenticationSuccess(string data)
		{
			string[] playerStrings = data.Split(","[0]);
			
			if (!m_Players.Contains(playerStrings[0]))
			{
				m_Players.Add(playerStrings[0]);
			}
			
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("id", playerStrings[0]);
			dic.Add("username", playerStrings[1]);
			dic.Add("underage", playerStrings[2]);
			dic.Add("avatar", playerStrings[3]);
			
			Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_NATIVE, dic, true);

			// GetInt also returns 0 for a missing key. Because the flag is set to 1 before the
			// event is raised, the first-ever event fires once per stored flag, ahead of the
			// ordinary success event.
			if (PlayerPrefs.GetInt(cGameCenterManager.m_GCFirstTimeKey) == 0)
			{
				PlayerPrefs.SetInt(cGameCenterManager.m_GCFirstTimeKey, 1);

				cNativeSocialManager.OnFirstEverAuthenticatedSuccess();
			}

			cNativeSocialManager.OnAuthenticatedSuccess();
			
			// Friends and scores are requested only after both success notifications have gone
			// out.
			if (m_AutoGetFriends == true)
			{
				//get GC friends after login
				m_Wrapper.GetGameCenterFriends();
			}
			
			if (m_AutoGetScores == true)
			{
				GetAllLeaderboardScores();
			}
		}
		
		public void onAuthenticationFailed(string data)
		{
			cNativeSocialManager.OnAuthenticatedFailed();
		}
		
		public void onGCViewDismissed(string data)
		{
			//call event so other classes know that dismissed 'orrible bubble
			OnGCViewDismissed();
		}
		
		/// <summary>
		/// The payload is player IDs separated by '|'. An empty payload records nobody but still
		/// raises OnGetFriendsSuccess. IDs are only remembered in m_Players; no player objects are
		/// created here.
		/// </summary>
		public void onGetFriendsSuccess(string data)
		{
			if (data.Length > 0)
			{
				string[] dataCollection = data.Split("|"[0]);
				string player_IDs = string.Empty;
				int idx = 0;
				foreach (string playerId in dataCollection)
				{
					//add player to list 
					if (!m_Players.Contains(playerId))
					{
						m_Players.Add(playerId);
					}
					
					if (idx > 0)
					{
						player_IDs += "|";
					}
					player_IDs += playerId;
					idx++;
				}
			}
			OnGetFriendsSuccess();
		}
				
		public void onGetFriendsError(string data)
		{
			OnGetFriendsError();
		}
		   
		/// <summary>
		/// Uses the same four-field layout as sign-in, but passes false as the final flag and does
		/// not record the ID in m_Players.
		/// </summary>
		public void onGetPlayerDataSuccess(string data)
		{
			string[] playerStrings = data.Split(","[0]);
			
			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("id", playerStrings[0]);
			dic.Add("username", playerStrings[1]);
			dic.Add("underage", playerStrings[2]);
			dic.Add("avatar", playerStrings[3]);
			
			Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_NATIVE, dic, false);
			
			OnGetPlayerDataSuccess();
		}
		   	
		public void onGetPlayerDataFailed(string data)
		{
			OnGetPlayerDataFailed();
		}
			
		/// <summary>
		/// Payload layout: field 0 is the Game Center leaderboard name, field 3 is the local
		/// player's rank, and groups of five start at field 4; fields 1 and 2 are not read.
		/// Example: "gc_best,a,b,7,p1,name1,1,500,0" gives local rank 7 and one entry, p1, at rank
		/// 1 with score 500 and extra 0.
		/// </summary>
		public void onGetScoresSuccess(string data)
		{
			string[] dataCollection = data.Split(","[0]);
			
			string gc_leaderboardName = dataCollection[0];
			string social_leaderboardName = string.Empty;
			if (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING_GLOBAL)
			{
				social_leaderboardName = GetGCLeaderboardWithName(gc_leaderboardName, true, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL)?.m_LinkToLeaderboardName;
			}
			else
			{
				social_leaderboardName = GetGCLeaderboardWithName(gc_leaderboardName, true, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_FRIENDS_ONLY)?.m_LinkToLeaderboardName;
			}
			
			//no leaderboard of the scope being requested has that name (the request was reset or replaced), so the reply is stale
			if (social_leaderboardName == null)
			{
				return;
			}
				
			//leaderboard player info
			int localPlayerRank = Convert.ToInt32(dataCollection[3]);

			// Assumes whole groups of five after field 4. A trailing partial group throws
			// IndexOutOfRangeException, and a non-numeric rank, score or extra throws
			// FormatException.
			for (int idx = 4; idx < dataCollection.Length; idx += 5)
			{
				//id, name, rank, score, extra
				string player_id = dataCollection[idx + 0];
				string player_name = dataCollection[idx + 1];
				int rank = Convert.ToInt32(dataCollection[idx + 2]);
				int score = Convert.ToInt32(dataCollection[idx + 3]);
				int extra = Convert.ToInt32(dataCollection[idx + 4]);
			
				//update in global leaderboard
				if (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING_GLOBAL)
				{
					cSocialPlayer player = Main.SocialPlayerManager.AddNativeGlobalPlayer(player_id, player_name);
					if (player != null)
					{
						player.SetScoreFromExternalSource(score, social_leaderboardName, 0, extra, rank, true, false);
					}
				}
				else //update in local social leaderboard
				{
					// Friends-only entries update only players already registered as native;
					// unknown IDs are skipped.
					cSocialPlayer player = Main.SocialPlayerManager.GetSocialPlayerWithID(player_id, eSocialType.SOCIAL_NATIVE);
					if (player != null)
					{
						player.SetScoreFromExternalSource(score, social_leaderboardName, 0, extra, rank, true, true);
					}
				}
			}
			
			// Only a global reply updates SetMyGlobalRank. In both cases the board is marked
			// loaded under the requested scope before the status returns to idle, so IsBusy stays
			// true until that bookkeeping is done.
			if (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING_GLOBAL)
			{
				//update player rank
				Main.SocialPlayerManager.SetMyGlobalRank(localPlayerRank);
				
				MarkLeaderboardAsLoaded(gc_leaderboardName, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL);
			}
			else
			{
				MarkLeaderboardAsLoaded(gc_leaderboardName, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_FRIENDS_ONLY);
			}

			SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus.STATE_IDLE);
			
			OnGetScoreSuccess();
		}
		   
		public void onGetScoresFailed(string data)
		{
			// Captured before SetLeaderboardStatus overwrites the status, because the scope is
			// still needed afterwards to choose which definition to mark.
			bool wasRequestingGlobal = (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_REQUESTING_GLOBAL);
			
			SetLeaderboardStatus(cNativeSocialManager.eLeaderboardStatus.STATE_IDLE);

			//the leaderboard failed to load so mark that leaderboard as fully loaded so that loads wont enter a load loop
			if (data != null)
			{
				if (wasRequestingGlobal)
				{
					MarkLeaderboardAsLoaded(data, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL);
				}
				else
				{
					MarkLeaderboardAsLoaded(data, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_FRIENDS_ONLY);
				}
			}
			
			OnGetScoreFailed();
		}
		
		/// <summary>
		/// The submission and achievement callbacks ignore their payload and only relay the outcome
		/// to cNativeSocialManager.
		/// </summary>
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
		
		public void onCreateChallengeSuccess(string data)
		{
		}

		public void onCreateChallengeFailed(string data)
		{
			//need to re-show game as the challenge view controller hides it
			ShowGame();
		}
		#endregion
		
		#region Interface
		public string SocialName { get { return "GameCenter"; } }
		public bool IsLoggedIn()
		{
			return false;
		}
				
		public bool IsBusy()
		{
			// True whenever a score request is outstanding, meaning any status other than
			// STATE_IDLE.
			return (m_LeaderboardStatus == cNativeSocialManager.eLeaderboardStatus.STATE_IDLE) == false;
		}
		
		public void DoLogInButtonAction()
		{
		}
		
		public void DoLogOutButtonAction()
		{
		}
		
		/// <summary>
		/// Also called from onCreateChallengeFailed to bring the game view back.
		/// </summary>
		public void ShowGame()
		{
			m_Wrapper.LaunchGameCenter_Game();
		}
		
		public void ShowLeaderboard(string leaderboard)
		{
			m_Wrapper.ShowLeaderboard(leaderboard);
		}
		
		public void ShowAchievements()
		{
			m_Wrapper.ShowAchievements();
		}
		
		/// <summary>
		/// Only the loaded list is cleared; the queue and the tracked players are untouched.
		/// </summary>
		public void ClearAllLoadedLeaderboards()
		{
			m_LeaderboardsLoaded.Clear();
		}
		
		/// <summary>
		/// Removes only global-scope definitions from the loaded list; friends-only ones stay
		/// loaded.
		/// </summary>
		public void ClearGlobalLoadedLeaderboards()
		{
			foreach (cGameCenterLeaderboard leaderboard in m_GCLeaderboardDefinitions)
			{
				if (m_LeaderboardsLoaded.Contains(leaderboard))
				{
					if (leaderboard.m_PlayerScope == cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL)
					{
						m_LeaderboardsLoaded.Remove(leaderboard);
					}
				}
			}
		}
		
		/// <summary>
		/// The lookup has no scope filter, so only the first definition with the name is affected.
		/// With reload set, the board is queued directly, skipping the CanLeaderboardBeRefreshed
		/// check that AddLeaderboardToQueue applies.
		/// </summary>
		public void ClearLoadedLeaderboard(string name, bool reload)
		{
			cGameCenterLeaderboard leaderboard = GetGCLeaderboardWithName(name);
			if (leaderboard != null)
			{
				if (m_LeaderboardsLoaded.Contains(leaderboard))
				{
					m_LeaderboardsLoaded.Remove(leaderboard);
				}
				
				if (reload && m_LeaderboardQueue.Contains(leaderboard) == false)
				{
					m_LeaderboardQueue.Add(leaderboard);
				}
			}
		}
		
		public cNativeSocialLeaderboard GetLeaderboardWithName(string name, bool useScopeFilter, cNativeSocialManager.eLeaderboardPlayerScope scopeFilter)
		{
			return GetGCLeaderboardWithName(name, useScopeFilter, scopeFilter);
		}
		
		//for directly getting scores from a leaderboard
		public void GetLeaderboardScores(cNativeSocialLeaderboard leaderboard)
		{
			// The cast throws InvalidCastException for any other leaderboard type. A null
			// leaderboard passes through the cast and is then ignored.
			GetGCLeaderboardScores((cGameCenterLeaderboard)leaderboard);
		}
		
		/// <summary>
		/// The caller's name is passed on unresolved; the wrapper maps it through the definitions.
		/// </summary>
		public void SubmitScore(string name, int score, int additionalData)
		{
			m_Wrapper.SubmitGameCenterScore(name, score, additionalData);
		}
		
		public void SubmitAchievement(string achievementId, double percentageComplete, bool showGCNotification = false)
		{
			m_Wrapper.SubmitAchievement(achievementId, percentageComplete, showGCNotification);
		}
		
		public void SubmitAchievements(Dictionary<string, double> achievementProgress, bool showGCNotification = false)
		{
			m_Wrapper.SubmitAchievements(achievementProgress, showGCNotification);
		}
		
		public void ResetAchievements()
		{
			m_Wrapper.ResetAchievements();
		}
		#endregion
	}
}
