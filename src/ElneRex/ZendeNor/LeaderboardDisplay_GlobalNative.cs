using UnityEngine;
using System.Collections.Generic;


namespace ElneRex.ZendeNor
{
	/// <summary>
	/// Fills leaderboard rows with the global scores of the native social service, as held by
	/// SocialPlayerManager.
	/// </summary>
	public class cLeaderboardDisplay_GlobalNative : cLeaderboardDisplay
	{
		protected bool		m_bNeedToAddMeAtEnd = false;


		[Tooltip ("If you want to get your own highscore from another leaderboard, put the leaderbord name here")]
        public string   m_GetMyHighscoreFromLeaderboardName	= "Main";


		public override void RequestRefresh (bool force = false)
		{
				// Reset the leaderboard
			ResetLeaderboardItems ();
			// The refresh display stays up while the native scores are being fetched.
			ShowRefreshDisplay (true);

			if (force == true)
			{
				m_InitalRefreshRequestTimer = m_TimeBetweenInitialRefreshRequests;
			}

			m_RefreshQueued = true;


				// Request the new leaderboard scores from the native service
			cNativeSocialLeaderboard NativeLB = cNativeSocial.Agent.GetLeaderboardWithName (m_LeaderboardName, false, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL);
			if (NativeLB != null)
			{
				Main.SocialPlayerManager.ClearGlobalNativePlayers ();       // Make sure we forget about the previously requested stuff
				NativeLB.ForceAllowRefresh ();
				cNativeSocial.Agent.GetLeaderboardScores (NativeLB);
			}
		}

		protected override void RefreshLeaderboard ()
		{
			if (Main.SocialPlayerManager != null)
			{
					// Get the number of display items we need
				int NumAvatarDispItemsNeeded = Mathf.Max (1, Main.SocialPlayerManager.GetNumberOfGlobalNativeSocialPlayers (out m_bNeedToAddMeAtEnd));
				int NumAvatarDispItemNow = m_LeaderboardItems.Count;

					// Do we need to create new items?
				if (NumAvatarDispItemsNeeded > NumAvatarDispItemNow)
				{
					// Rows are only ever added here; rows beyond the needed count are left
					// unfilled by PopulateLeaderboard.
					for (int i=0; i<(NumAvatarDispItemsNeeded - NumAvatarDispItemNow); i++)
					{
						AddNewAvatarItem ();
					}
				}

					// Reset the leaderboard items
				ResetLeaderboardItems ();

					// Populee the leaderboard display
				PopulateLeaderboard (NumAvatarDispItemsNeeded);

					// Show the gamecenter login incentive?
				ShowGameCenterLoginIncentive (true);

					// Move em
				PositionLeaderboardItems ();

					// Do any specific game work before displaying
				AfterRefresh ();
			}
			else
			{
				// With no social player manager the board is left empty.
				ResetLeaderboardItems ();
			}
		}

		
		protected override void PopulateLeaderboard (int numDisplayItemsNeeded)
		{
				// Populate the items
			m_NumActiveItems = 0;
			int i = 0;

			foreach (KeyValuePair<GameObject, cAvatarDisplay> LBI in m_LeaderboardItems)
			{
				// Rows past the needed count are skipped, but i still advances so it keeps
				// matching the row order.
				if (i < numDisplayItemsNeeded)
				{
						// If no-one needs to be added, just add me
					if (numDisplayItemsNeeded == 1)
					{
						cSocialPlayer Player = Main.SocialPlayerManager.GetMe ();
						LBI.Value.SetVisible (true);
						LBI.Value.ChangeSocialPlayer (Player, eSocialType.SOCIAL_SELF, 1, m_DisplayType, m_GetMyHighscoreFromLeaderboardName);
					}
					else
					{
						// A null player leaves the row as reset and is not counted as active.
						cSocialPlayer Player = Main.SocialPlayerManager.GetPlayerAtIndexForGlobalNativeService (i);
						if (Player != null)
						{
							int Rank = Player.GetRank (m_LeaderboardName);

								// If this is us, find our rank
							if (Player == Main.SocialPlayerManager.GetMe ())
							{
									// Setup the highscore based on highest level, rather than score achieved in this game??
								if (!string.IsNullOrEmpty (m_GetMyHighscoreFromLeaderboardName))
								{
									// The local player's score on this leaderboard is overwritten
									// with the highscore from the named one before it is shown.
									Player.SetScoreFromExternalSource (Player.GetHighscore (m_GetMyHighscoreFromLeaderboardName), m_LeaderboardName);
								}
								
								// The local player's global rank replaces the rank stored on the
								// player.
								Rank = Main.SocialPlayerManager.GetMyGlobalRank ();
							}

							LBI.Value.SetVisible (true);
							LBI.Value.ChangeSocialPlayer (Player, eSocialType.SOCIAL_NATIVE, Rank, m_DisplayType, m_LeaderboardName);
							m_NumActiveItems++;
						}
					}
				}
				
				i++;
			}
		}
	}
}
