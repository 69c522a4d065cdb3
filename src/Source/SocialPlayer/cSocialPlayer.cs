/*
 * Holds a player's identity for each social service and, per leaderboard name, a score history and
 * an all-time highscore. Score and highscore lookups create missing entries on demand, so reading
 * an unknown leaderboard or history slot adds an empty entry instead of failing. SetScore writes
 * the history entry and then feeds SetHighscore, MoveAlongWeeklyScores shifts a history, and the
 * static comparers sort players highest first, breaking ties by the local player from
 * Main.SocialPlayerManager when asked. The tables are first filled by
 * Main.SocialPlayerManager.BuildLeaderboards when that manager exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.ZendeNor
{
	// A player on the leaderboards: one identity per social service, and the scores kept per leaderboard
	[Serializable]
	public class cSocialPlayer
	{
		/// <summary>
		/// One entry per eSocialType; adding an account of a type already present replaces it.
		/// </summary>
		private Dictionary<eSocialType, cSocialPlayerData>		m_PlayerData	= new Dictionary<eSocialType, cSocialPlayerData> ();
		private Dictionary<string, List<cSocialPlayerScores>>	m_Scores		= new Dictionary<string, List<cSocialPlayerScores>> ();	// History per leaderboard, index 0 is the current one
		/// <summary>
		/// Best score per leaderboard, kept apart from the history so it survives
		/// MoveAlongWeeklyScores.
		/// </summary>
		private Dictionary<string, cSocialPlayerScores>			m_Highscores	= new Dictionary<string, cSocialPlayerScores> ();

		public cSocialPlayer (eSocialType socialType, string id, string firstname, string lastname, Texture2D avatar = null)
		{
			AddSocialAccount (socialType, id, firstname, lastname, avatar);
			// Runs after the account is added; if Main.SocialPlayerManager is null the tables stay
			// empty and fill lazily through GetScores and GetHighscores.
			BuildScoreTables ();
		}

		private void BuildScoreTables ()
		{
			// Cleared first so the manager fills empty tables, which is how ResetAllData drops
			// every score.
			m_Scores.Clear ();
			m_Highscores.Clear ();
			if (Main.SocialPlayerManager != null)
			{
				// Passed by ref, so the manager can fill these dictionaries or swap in its own.
				Main.SocialPlayerManager.BuildLeaderboards (ref m_Scores, ref m_Highscores);
			}
		}

		// **************************
		// Social accounts
		public void AddSocialAccount (eSocialType socialType, string id, string firstname, string lastname, Texture2D avatar)
		{
			cSocialPlayerData oldData = GetPlayerData (socialType);
			cSocialPlayerData newData = new cSocialPlayerData (id, firstname, lastname, avatar);

			// Same account again: keep what we already know about it (downloaded avatar, linked IDs)
			if (oldData != null && string.Compare (oldData.ID, id) == 0)
			{
				// A null avatar means none was sent, so the known one is kept; a new avatar
				// replaces it.
				if (avatar == null)
				{
					newData.Avatar = oldData.Avatar;
				}
				// Links and additional IDs carry over only for the same ID; a different ID for the
				// same service starts without them.
				newData.AddSoomlaUID (oldData.SoomlaUID);
				foreach (string additionalId in oldData.AdditionalIDs)
				{
					newData.AddAdditionalId (additionalId);
				}
			}
			// The indexer adds or overwrites, so a service never holds two accounts.
			m_PlayerData[socialType] = newData;
		}

		public void RemoveSocialAccount (eSocialType socialType)
		{
			m_PlayerData.Remove (socialType);
		}

		public int GetNumberOfSocialServices ()
		{
			return (m_PlayerData.Count);
		}

		public bool IsConnectedToSocialService (eSocialType socialType)
		{
			return (m_PlayerData.ContainsKey (socialType));
		}

		public cSocialPlayerData GetPlayerData (eSocialType socialType)
		{
			cSocialPlayerData data;
			// TryGetValue leaves data null when the service has no account; the getters below turn
			// that into an empty string or null.
			m_PlayerData.TryGetValue (socialType, out data);
			return (data);
		}

		public string GetId (eSocialType socialType)
		{
			cSocialPlayerData data = GetPlayerData (socialType);
			return ((data != null) ? data.ID : string.Empty);
		}

		public string GetFirstName (eSocialType socialType)
		{
			cSocialPlayerData data = GetPlayerData (socialType);
			return ((data != null) ? data.FirstName : string.Empty);
		}

		public List<string> GetAdditionalIDsForService (eSocialType socialType)
		{
			cSocialPlayerData data = GetPlayerData (socialType);
			// Null, not an empty list, when there is no account for that service.
			return ((data != null) ? data.AdditionalIDs : null);
		}

		public cSocialPlayerData GetPlayerDataForID (string id)
		{
			// Returns the first match in dictionary order, or null when no service has that ID.
			foreach (cSocialPlayerData data in m_PlayerData.Values)
			{
				if (string.Compare (data.ID, id) == 0)
				{
					return (data);
				}
			}
			return (null);
		}

		public bool CheckForID (string id)
		{
			return (GetPlayerDataForID (id) != null);
		}

		public bool CheckForAdditionalID (string id)
		{
			foreach (cSocialPlayerData data in m_PlayerData.Values)
			{
				if (data.ContainsAdditionalId (id))
				{
					return (true);
				}
			}
			return (false);
		}

		// Copies, so the caller can remove accounts from this player while using them
		public void GetAllPlayerData (out Dictionary<eSocialType, cSocialPlayerData> playerData, out Dictionary<string, List<cSocialPlayerScores>> scores, out Dictionary<string, cSocialPlayerScores> highscores)
		{
			// Shallow copies: the score lists and score objects are still the ones this player
			// uses.
			playerData = new Dictionary<eSocialType, cSocialPlayerData> (m_PlayerData);
			scores = new Dictionary<string, List<cSocialPlayerScores>> (m_Scores);
			highscores = new Dictionary<string, cSocialPlayerScores> (m_Highscores);
		}

		// Accounts this player already has are kept
		public void AddPlayerDataToPlayer (Dictionary<eSocialType, cSocialPlayerData> playerData)
		{
			foreach (KeyValuePair<eSocialType, cSocialPlayerData> pair in playerData)
			{
				// The existing account wins, and a type already present is skipped rather than
				// making Add throw.
				if (m_PlayerData.ContainsKey (pair.Key) == false)
				{
					m_PlayerData.Add (pair.Key, pair.Value);
				}
			}
		}

		// Only Facebook avatars are downloaded, the native services send theirs with the player
		public void UpdateAvatar (bool force)
		{
			cSocialPlayerData data = GetPlayerData (eSocialType.SOCIAL_FACEBOOK);
			// force asks again even when an avatar is already set.
			if (data != null && (force || data.Avatar == null) && Main.FacebookManager != null)
			{
				Main.FacebookManager.GetAvatar (data);
			}
		}

		// **************************
		// Scores
		private cSocialPlayerScores GetScores (string leaderboardName, int historyIndex)
		{
			List<cSocialPlayerScores> history;
			if (m_Scores.TryGetValue (leaderboardName, out history) == false)
			{
				history = new List<cSocialPlayerScores> ();
				m_Scores.Add (leaderboardName, history);
			}
			// Pads the history up to the index, e.g. index 2 on an empty history adds three empty
			// entries and returns the third.
			while (history.Count <= historyIndex)
			{
				history.Add (new cSocialPlayerScores ());
			}
			return (history[historyIndex]);
		}

		private cSocialPlayerScores GetHighscores (string leaderboardName)
		{
			cSocialPlayerScores highscore;
			if (m_Highscores.TryGetValue (leaderboardName, out highscore) == false)
			{
				// A missing highscore is created and stored, so later writes go to the table.
				highscore = new cSocialPlayerScores ();
				m_Highscores.Add (leaderboardName, highscore);
			}
			return (highscore);
		}

		public int GetScore (string leaderboardName, int historyIndex = 0)
		{
			return (GetScores (leaderboardName, historyIndex).Score);
		}

		public int GetHighscore (string leaderboardName)
		{
			return (GetHighscores (leaderboardName).Score);
		}

		public int GetRank (string leaderboardName)
		{
			return (GetScores (leaderboardName, 0).NativeRank);
		}

		public cSocialPlayerManager.eSetScoreResult SetScore (int score, string leaderboardName, int historyIndex = 0, int additionalData = 0, int nativeRank = -1, bool updateHighscore = true, bool onlyIfHigher = true)
		{
			cSocialPlayerManager.eSetScoreResult result = cSocialPlayerManager.eSetScoreResult.NO_CHANGE;
			cSocialPlayerScores scores = GetScores (leaderboardName, historyIndex);

			// With onlyIfHigher false even a lower score overwrites, e.g. 80 over 100; additional
			// data is stored only together with a written score.
			if (onlyIfHigher == false || score > scores.Score)
			{
				scores.Score = score;
				scores.AdditionalData = additionalData;
				result = cSocialPlayerManager.eSetScoreResult.SCORE_UPDATED;
			}
			// -1 means no rank was given, so the stored rank stays.
			if (nativeRank != -1)
			{
				scores.NativeRank = nativeRank;
			}
			// The highscore is checked with the same score even when the history entry did not
			// change, and HIGHSCORE_UPDATED outranks SCORE_UPDATED: with current 50 and highscore
			// 120, a score of 100 gives SCORE_UPDATED and 130 gives HIGHSCORE_UPDATED.
			if (updateHighscore && SetHighscore (score, leaderboardName, additionalData, nativeRank))
			{
				result = cSocialPlayerManager.eSetScoreResult.HIGHSCORE_UPDATED;
			}
			return (result);
		}

		// Scores that come from a leaderboard service rather than from playing
		public void SetScoreFromExternalSource (int score, string leaderboardName, int historyIndex = 0, int additionalData = 0, int nativeRank = -1, bool updateHighscore = true, bool onlyIfHigher = true)
		{
			SetScore (score, leaderboardName, historyIndex, additionalData, nativeRank, updateHighscore, onlyIfHigher);
		}

		public bool SetHighscore (int score, string leaderboardName, int additionalData, int nativeRank)
		{
			cSocialPlayerScores highscore = GetHighscores (leaderboardName);
			// Strictly higher only: an equal score leaves the stored rank and additional data
			// alone.
			if (score > highscore.Score)
			{
				highscore.Score = score;
				highscore.AdditionalData = additionalData;
				// Written even when it is -1, unlike the history entry in SetScore.
				highscore.NativeRank = nativeRank;
				return (true);
			}
			return (false);
		}

		public void ForceScoreUpdate (int score, string leaderboardName, int historyIndex)
		{
			// No comparison, and the highscore, additional data and rank are untouched.
			GetScores (leaderboardName, historyIndex).Score = score;
		}

		public void ForceHighScoreUpdate (int score, string leaderboardName)
		{
			GetHighscores (leaderboardName).Score = score;
		}

		// The week has moved on: every score goes back one place in the history, the current one starts again
		public void MoveAlongWeeklyScores (string leaderboardName, int weeks)
		{
			List<cSocialPlayerScores> history;
			if (m_Scores.TryGetValue (leaderboardName, out history))
			{
				// Each week drops the oldest entry and puts an empty one at index 0, so the length
				// stays: [50, 40, 30] moved one week becomes [empty, 50, 40]; an unknown
				// leaderboard is left alone.
				for (int nCounter = 0; nCounter < weeks && history.Count > 0; ++nCounter)
				{
					history.RemoveAt (history.Count - 1);
					history.Insert (0, new cSocialPlayerScores ());
				}
			}
		}

		public void ResetAllData ()
		{
			BuildScoreTables ();
		}

		// **************************
		// Sorting, highest first
		public static Comparison<cSocialPlayer> SortByLeaderboardScore (string leaderboardName, int historyIndex, cSocialPlayerManager.eEqualResult equalResolver)
		{
			// Every comparison goes through GetScore, which adds empty entries to players that
			// lack that leaderboard or index.
			return ((x, y) => CompareScores (x.GetScore (leaderboardName, historyIndex), y.GetScore (leaderboardName, historyIndex), x, y, equalResolver));
		}

		public static Comparison<cSocialPlayer> SortByAllTimeHighscore (string leaderboardName, cSocialPlayerManager.eEqualResult equalResolver)
		{
			return ((x, y) => CompareScores (x.GetHighscore (leaderboardName), y.GetHighscore (leaderboardName), x, y, equalResolver));
		}

		private static int CompareScores (int scoreX, int scoreY, cSocialPlayer x, cSocialPlayer y, cSocialPlayerManager.eEqualResult equalResolver)
		{
			cSocialPlayerManager.eSortResult result = cSocialPlayerManager.eSortResult.RETURN_EQUAL;

			if (scoreX != scoreY)
			{
				// The higher score is ordered first.
				result = (scoreX > scoreY) ? cSocialPlayerManager.eSortResult.RETURN_X : cSocialPlayerManager.eSortResult.RETURN_Y;
			}
			else if (x != y && equalResolver != cSocialPlayerManager.eEqualResult.FIRST_FOUND && Main.SocialPlayerManager != null)
			{
				// Ties between two different players are broken only with a resolver other than
				// FIRST_FOUND: the local player goes first with ME_FIRST and after the other with
				// any other resolver.
				bool meFirst = (equalResolver == cSocialPlayerManager.eEqualResult.ME_FIRST);
				cSocialPlayer me = Main.SocialPlayerManager.GetMe ();
				// When neither player is the local player the tie stays equal.
				if (x == me)
				{
					result = meFirst ? cSocialPlayerManager.eSortResult.RETURN_X : cSocialPlayerManager.eSortResult.RETURN_Y;
				}
				else if (y == me)
				{
					result = meFirst ? cSocialPlayerManager.eSortResult.RETURN_Y : cSocialPlayerManager.eSortResult.RETURN_X;
				}
			}
			// The eSortResult value cast to int is the comparer's result.
			return ((int)result);
		}
	}
}
