/*
 * Bridges a Java-side game-services plugin into the shared native social layer. Awake registers
 * this object as the cNativeSocial agent and as Main.GoogleServicesManager, then creates the Java
 * class that every later CallStatic goes through. Sign-in, leaderboard display and score or
 * achievement calls are forwarded as static Java calls, with leaderboard names first mapped
 * through the inspector-set definitions. Results come back through the public single-string
 * callback methods, which update the static sign-in flag and the native players this object added
 * to Main.SocialPlayerManager, then raise the base class's matching events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ElneRex.ZendeNor
{
	public class cGoogleServicesManager : cNativeSocialManager, NativeSocialAgent
	{

        [Header("Leaderboard Setup")]
        public List<cGoogleServicesLeaderboard> m_GPGSLeaderboardDefinitions = new List<cGoogleServicesLeaderboard>();

        private List<string> m_Players = new List<string>();

        private static bool m_PluginStarted = false;

        /// <summary>
        /// Static, so every instance reads the same sign-in flag; only the authentication callbacks
        /// and refreshSignInState write it.
        /// </summary>
        private static bool m_IsSignedIn = false;

        private eLeaderboardStatus m_LeaderboardStatus = eLeaderboardStatus.STATE_IDLE;

        private float m_AuthCheckRefresh = 5f;
        private float m_AuthCheckTimer = 0f;

        /// <summary>
        /// PlayerPrefs key that reads as 0 until the first successful sign-in on this device, and
        /// as 1 after it.
        /// </summary>
        private const string m_GPGSFirstTimeKey = "GPGS_Logged_In_Before";

        #region MONODEVELOP_METHODS

        /// <summary>
        /// Created in Awake; every agent method that talks to the plugin uses it, so none of them
        /// may run before Awake.
        /// </summary>
        private AndroidJavaClass m_JavaClass;

        /// <summary>
        /// Finds the Play Games name and the linked social name of a leaderboard.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="gpgs_leaderboardName">Gpgs leaderboard name.</param>
        /// <param name="social_leaderboardName">Social leaderboard name.</param>
        public void ResolveLeaderboardNames(string name, out string gpgs_leaderboardName, out string social_leaderboardName)
        {
            // Both outputs stay empty when no definition matches, and callers treat empty as "do
            // nothing".
            gpgs_leaderboardName = string.Empty;
            social_leaderboardName = string.Empty;

            int count = m_GPGSLeaderboardDefinitions.Count;
            for (int i = 0; i < count; ++i)
            {
                cGoogleServicesLeaderboard leaderboard = m_GPGSLeaderboardDefinitions[i];
                if (leaderboard == null)
                {
                    continue;
                }

                // A name matches either the Play Games name or the linked social name, and the
                // first matching definition wins; both outputs come from that one definition.
                // Example: a definition with m_Name "A" and link "B", given "B", yields "A" and
                // "B".
                if (string.Compare(leaderboard.m_Name, name) == 0)
                {
                    gpgs_leaderboardName = leaderboard.m_Name;
                    social_leaderboardName = leaderboard.m_LinkToLeaderboardName;
                    break;
                }
                else if (string.Compare(leaderboard.m_LinkToLeaderboardName, name) == 0)
                {
                    gpgs_leaderboardName = leaderboard.m_Name;
                    social_leaderboardName = leaderboard.m_LinkToLeaderboardName;
                    break;
                }
            }
        }


        void Awake()
        {
            RalsaTroTrunkInterface.clientAwake();

            // Registering here lets cNativeSocial.Agent calls made elsewhere reach this object.
            cNativeSocial.setAgent(this);

            Main.GoogleServicesManager = this;

            // Get the native java class
            m_JavaClass = new AndroidJavaClass("com.elnerex.android.modules.c");
            bool useDiscLogging = true;
            m_JavaClass.CallStatic("Awake", useDiscLogging);
        }

		void OnApplicationPause(bool pauseStatus)
		{
			RalsaTroTrunkInterface.clientPause(pauseStatus);
		}

		public void OnApplicationQuit()
		{
			RalsaTroTrunkInterface.clientDestroy();
		}

		#endregion MONODEVELOP_METHODS

		#region GOOGLE_PLAY_METHODS
		private void SetLeaderboardStatus( eLeaderboardStatus status )
		{
			// Only a real change restarts the timeout, so setting the same status again leaves the
			// timer running.
			if (status != m_LeaderboardStatus)
			{
				m_LeaderboardStatus = status;
				m_TimeOutTimer = 0f;	// Reset timeout
			}
		}

		#endregion GOOGLE_PLAY_METHODS

		private void ResetToDefault()
		{
			// Removes each native player this object registered before the list is cleared; going
			// back to idle also makes IsBusy return false.
			if ( m_Players.Count > 0 )
			{
				cSocialPlayerManager socialPlayerManager = Main.SocialPlayerManager;
				foreach( string playerId in m_Players )
				{
					socialPlayerManager.RemoveSocialPlayer( eSocialType.SOCIAL_NATIVE, playerId );
				}
			}
			m_Players.Clear();

			SetLeaderboardStatus( eLeaderboardStatus.STATE_IDLE );

			Resources.UnloadUnusedAssets();
		}





        #region CALLBACKS

        public void onAuthenticationSuccess( string data )
		{
			// data must hold at least three comma-separated fields: id, username, avatar. Example:
			// "p1,Sam,img" gives id "p1", username "Sam" and avatar "img".
			string[] returnedData = data.Split(","[0]);

			// A repeated id is not added to m_Players twice, but AddSocialPlayer still runs with
			// the new fields.
			if (!m_Players.Contains( returnedData[0] )) m_Players.Add ( returnedData[0] );

			Dictionary<string, string> resultProperties = new Dictionary<string, string>();
			resultProperties.Add( "id", returnedData[0] );
			resultProperties.Add( "username", returnedData[1]);
			resultProperties.Add ("underage", "FALSE");
			resultProperties.Add ("avatar", returnedData[2]);

            Main.SocialPlayerManager.AddSocialPlayer( eSocialType.SOCIAL_NATIVE, resultProperties, true );
            
            // GetInt returns 0 for a missing key, so only the first success on this device fires
            // the first-ever event, and it fires before m_IsSignedIn is set and before
            // OnAuthenticatedSuccess.
            if ( PlayerPrefs.GetInt(m_GPGSFirstTimeKey) == 0 )
            {
                PlayerPrefs.SetInt( m_GPGSFirstTimeKey, 1 );

                OnFirstEverAuthenticatedSuccess();
            }

			m_IsSignedIn = true;


			OnAuthenticatedSuccess();
		}

		public void onAuthenticationFailed( string data )
		{
			m_IsSignedIn = false;
            OnAuthenticatedFailed();
		}

		public void refreshSignInState( string data )
		{
			// Only the exact string "1" means signed in; any other value, including an empty one,
			// clears the flag.
			m_IsSignedIn = data.Equals("1");
		}


		// Submitting scores
		public void onSubmitScoreSuccess ( string data )
		{
			OnSubmitScoreSuccess();
		}

		public void onSubmitScoreFailed( string data )
		{
			OnSubmitScoreFailed();
		}
        
        // Submitting achievements
		public void onAchievementProgressChanged( string data )
		{
            OnAchievementProgressChanged();
		}

		public void onAchievementsReset( string data )
		{
            OnAchievementsResetSuccess();
		}

		public void onAchievementsResetFailed( string data )
		{
            OnAchievementsResetFailed();
		}

        #endregion CALLBACKS
        
        public string SocialName
		{
			get
			{
				return "GooglePlay";
			}
		}
        
		#region NATIVE_SOCIAL_AGENT_INTERFACE_METHODS
		
		public bool IsLoggedIn()
		{
			return m_IsSignedIn;
		}
		
		public bool IsBusy()
		{
			// Any status other than idle counts as busy.
			return (m_LeaderboardStatus != eLeaderboardStatus.STATE_IDLE);
		}

		public void DoLogInButtonAction()
		{
			m_JavaClass.CallStatic("StartSignIn");
		}

		public void DoLogOutButtonAction()
		{
			m_JavaClass.CallStatic("StartSignOut");
		}
		
		public void ShowGame()
		{
		}
		
		public void ShowLeaderboard( string leaderboard )
		{
			// A null name falls back to the first definition; a name that resolves to no
			// definition opens nothing.
			if (leaderboard == null && m_GPGSLeaderboardDefinitions.Count > 0)
			{
				leaderboard  = m_GPGSLeaderboardDefinitions[0].m_Name;
			}

			string gpgs_leaderboardName = string.Empty;
			string social_leaderboardName = string.Empty;

			// We will always use the Play Games name to access the native code
			ResolveLeaderboardNames(leaderboard, out gpgs_leaderboardName, out social_leaderboardName);



			if (gpgs_leaderboardName != string.Empty)
			{
				m_JavaClass.CallStatic ("StartLeaderboardActivity", gpgs_leaderboardName);
			}

		}
		
		public void ShowAchievements()
		{
            // When signed out this only starts sign-in; this method does not open the achievements
            // screen afterwards.
            if ( IsLoggedIn() )
            {
                m_JavaClass.CallStatic("StartAchievementsActivity");
            }
            else
            {
                DoLogInButtonAction();
            }
		}
		
		public void ClearAllLoadedLeaderboards()
		{
		}

		public void ClearGlobalLoadedLeaderboards()
		{
		}
		
		public void ClearLoadedLeaderboard( string name, bool reload )
		{
		}
		
		public cNativeSocialLeaderboard GetLeaderboardWithName( string name, bool useScopeFilter, eLeaderboardPlayerScope scopeFilter )
		{
			return null;
		}
		
		public void GetLeaderboardScores( cNativeSocialLeaderboard leaderboard )
		{
		}
		
		public void SubmitScore(string name, int score, int additionalData)
		{
			string gpgs_leaderboardName = string.Empty;
			string social_leaderboardName = string.Empty;

			ResolveLeaderboardNames(name, out gpgs_leaderboardName, out social_leaderboardName);
			
			// Scores for names with no definition are dropped, with no Java call and no failure
			// callback.
			if (gpgs_leaderboardName != string.Empty)
			{
				m_JavaClass.CallStatic ("SubmitScore", gpgs_leaderboardName, score, additionalData);
			}
		}

		public void SubmitAchievement( string achievementId, double percentageComplete, bool showNotification = false )
		{
			m_JavaClass.CallStatic ("SubmitAchievement", achievementId, percentageComplete);
		}

		public void SubmitAchievements( Dictionary<string, double> achievementProgress, bool showNotification = false )
		{
			// Builds two parallel comma lists in one pass over the dictionary, so the nth id pairs
			// with the nth value. The invariant culture keeps '.' as the decimal point, so commas
			// only separate entries. Example: {a: 50, b: 12.5} sends "a,b" and "50,12.5"; an empty
			// dictionary sends two empty strings.
			StringBuilder sbAchievementIds = new StringBuilder();
			StringBuilder sbAchievementProgress = new StringBuilder();
			int idx = 0;
			foreach (var kvp in achievementProgress)
			{
				if (idx != 0)
				{
					sbAchievementIds.Append(",");
					sbAchievementProgress.Append(",");
				}
				sbAchievementIds.Append(kvp.Key);
				sbAchievementProgress.Append(kvp.Value.ToString(CultureInfo.InvariantCulture));
				idx++;
			}

			m_JavaClass.CallStatic("SubmitAchievementsBatch", sbAchievementIds.ToString(), sbAchievementProgress.ToString());
		}

        public void ResetAchievements()
        {
        }

#endregion NATIVE_SOCIAL_AGENT_INTERFACE_METHODS
    }

}
