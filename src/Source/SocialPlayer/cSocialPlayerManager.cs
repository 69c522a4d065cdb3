/*
 * Keeps the game's list of social players, including a dedicated self entry, plus a separate list
 * of players loaded from the native global leaderboard, and offers lookups, counts, sorting and
 * merging over both. Facebook and native account data arrive through AddSocialPlayer, which either
 * extends a player already found by primary or additional ID or appends a new one.
 * HasDownloadedDataFromDatabase later folds players linked by additional Facebook IDs into one
 * through MergeSocialPlayer. Self is held by reference in m_Me, so it stays correct when the lists
 * are sorted in place or when a merge moves self's data to another player.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex;

namespace ElneRex
{
	namespace ZendeNor
	{
		public class cSocialPlayerManager : MonoBehaviour
		{
			/// <summary>
			/// Used in HasDownloadedDataFromDatabase to decrypt Facebook additional IDs when
			/// m_EncryptAssociatedIDs is set; created in Awake and exposed through
			/// GetSimplerAESEncryption.
			/// </summary>
			private SimplerAES m_SimplerAESEncryption;
			private const string m_DatabaseKeyName = "scores";

			/// <summary>
			/// Starts as the first list entry and is redirected by MergeSocialPlayer, so after
			/// sorting or merging use GetMe rather than index 0.
			/// </summary>
			private cSocialPlayer m_Me = null;

			public Texture2D m_DefaultPlayerTexture;

			/// <summary>
			/// PlayerPrefs keys written by SetHasReceivedNewWeeklyHighscore.
			/// </summary>
			private const string m_NewWeeklyScoreKey = "NewWeeklyScoreAchievedKey";
			private const string m_NewWeeklyScoreTime = "NewWeeklyScoreAchieveTimeKey";

			//holds all the players
			private List<cSocialPlayer> m_SocialPlayers = new List<cSocialPlayer>();
			//holds all the players who exist in the Native global leaderboard (donst include the friends)
			private List<cSocialPlayer> m_GlobalSocialPlayers = new List<cSocialPlayer>();
			//rank of myself in the native global leaderboard
			private int m_MyGlobalNativeRank = 1;

			/// <summary>
			/// When true, additional IDs are treated as AES-encrypted and decrypted before lookup;
			/// Awake resets it to false, overriding any value set in the inspector.
			/// </summary>
			public bool m_EncryptAssociatedIDs;

			/// <summary>
			/// The values follow the Comparison sign convention: negative puts x first, zero treats
			/// the two as equal, positive puts y first.
			/// </summary>
			public enum eSortResult
			{
				RETURN_X = -1,
				RETURN_EQUAL = 0,
				RETURN_Y = 1,
			}

			public enum eSetScoreResult
			{
				NO_CHANGE,
				SCORE_UPDATED,
				HIGHSCORE_UPDATED,
			}

			/// <summary>
			/// Tie-break rule handed to the cSocialPlayer comparers by the Sort methods below,
			/// where ME_FIRST is the default.
			/// </summary>
			public enum eEqualResult
			{
				FIRST_FOUND,
				ME_FIRST,
				ME_LAST,
			}

			/// <summary>
			/// Pairs a player with a single score value.
			/// </summary>
			public class sPreviousResultScores
			{
				public cSocialPlayer m_Player;
				public int m_Score;

				public sPreviousResultScores(cSocialPlayer player, int score)
				{
					m_Player = player;
					m_Score = score;
				}
			}

			/// <summary>
			/// Leaderboard definitions configured on the component; BuildLeaderboards,
			/// ResetAllScores and AlignFriendsScores loop over them, and GetLeaderboardMode looks
			/// them up by name.
			/// </summary>
			public List<cLeaderboardModes> m_LeaderboardModes = new List<cLeaderboardModes>();

			/// <summary>
			/// Read once in Start: when true, RequestDatabaseUpload is hooked to the save manager's
			/// OnGameDataSaved event.
			/// </summary>
			public bool m_SyncToDatabaseOnGameSave = true;

			public cSocialPlayerManager()
			{
			}

			// Use this for initialization
			void Awake()
			{
				// Registers this instance in Main during Awake, ahead of the Start callbacks.
				Main.SocialPlayerManager = this;

				m_EncryptAssociatedIDs = false;

				// Creates the self player with placeholder IDs and the default texture; real
				// service accounts are attached later by AddSocialPlayer when isMe is set.
				cSocialPlayer me = new cSocialPlayer(eSocialType.SOCIAL_SELF, "Me", "Me", "Me", m_DefaultPlayerTexture);
				m_SocialPlayers.Add(me);
				m_Me = m_SocialPlayers[0];

				m_SimplerAESEncryption = new SimplerAES();
			}

			void Start()
			{
				// Subscribes only when a save manager is registered and syncing on save is
				// enabled; RequestDatabaseUpload then runs after each game save.
				if (Main.SaveDataManager != null
				 	&& m_SyncToDatabaseOnGameSave)
				{
					//register for game save callbacks
					ElneRex.SaveData.cSaveDataManager.OnGameDataSaved += RequestDatabaseUpload;
				}
			}

			public int GetNumberOfLeaderboardModes()
			{
				return m_LeaderboardModes.Count;
			}

			public SimplerAES GetSimplerAESEncryption()
			{
				return m_SimplerAESEncryption;
			}

			/// <summary>
			/// Because of the Conditional attribute, calls to this method are removed at compile
			/// time unless USE_WEEKLY_LEADERBOARDS is defined where they are made.
			/// </summary>
			[System.Diagnostics.Conditional("USE_WEEKLY_LEADERBOARDS")]
			public void ResetReceivedNewWeeklyHighscore(cSocialPlayer player)
			{
			}

			[System.Diagnostics.Conditional("USE_WEEKLY_LEADERBOARDS")]
			public void SetHasReceivedNewWeeklyHighscore(cSocialPlayer player, int score)
			{
				// Only the self player's weekly score is stored; calls for any other player do
				// nothing.
				if (player != GetMe())
				{
					return;
				}

				PlayerPrefs.SetInt(m_NewWeeklyScoreKey, score);
				PlayerPrefs.SetInt(m_NewWeeklyScoreTime, 0);
			}

			//Check if i am connected to a service
			public bool GetIsConnectedToSocialService(eSocialType socialType)
			{
				// Delegates to the self player; the wrappers below are alternative names for the
				// same check.
				return GetMe().IsConnectedToSocialService(socialType);
			}

			public bool IsConnectedToSocialService(eSocialType socialType)
			{
				return GetIsConnectedToSocialService(socialType);
			}

			public bool IsConnetedToFacebook()
			{
				return GetIsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK);
			}

			public bool FacebookIsConnected()
			{
				return IsConnetedToFacebook();
			}

			public bool HasDefaultTexture()
			{
				return m_DefaultPlayerTexture != null;
			}

			public Texture2D GetDefaultTexture()
			{
				return m_DefaultPlayerTexture;
			}

			/// <summary>
			/// For each player, the first additional Facebook ID for which the player holds no data
			/// of its own is merged through MergeSocialPlayer, and players left with no services
			/// are removed afterwards.
			/// </summary>
			public void HasDownloadedDataFromDatabase()
			{
				// Removals are collected here and applied after the loop, because removing from
				// m_SocialPlayers while indexing it would shift the later players and skip some of
				// them.
				List<cSocialPlayer> playersToRemove = new List<cSocialPlayer>();

				// Reading the count once is fine because MergeSocialPlayer does not change
				// m_SocialPlayers; only the drain loop below does.
				int nPlayers = m_SocialPlayers.Count;
				for (int nCounter = 0; nCounter < nPlayers; ++nCounter)
				{
					cSocialPlayer facebookPlayer = m_SocialPlayers[nCounter];

					if (facebookPlayer == null)
					{
						continue;
					}

					List<string> additionalIDs = facebookPlayer.GetAdditionalIDsForService(eSocialType.SOCIAL_FACEBOOK);
					if (additionalIDs == null)
					{
						continue;
					}

					int numberOfAdditionalIDs = additionalIDs.Count;
					for (int subCounter = 0; subCounter < numberOfAdditionalIDs; ++subCounter)
					{
						string decryptedAdditionalID = additionalIDs[subCounter];
						// With encryption on, stored IDs are decrypted before they are compared
						// with player IDs.
						if (m_EncryptAssociatedIDs)
						{
							decryptedAdditionalID = m_SimplerAESEncryption.Decrypt(additionalIDs[subCounter]);
						}

						bool bRemove = false;
						// Example: player A lists additional ID X and holds no data for X, so A's
						// data is merged into the player whose primary ID is X.
						if (facebookPlayer.GetPlayerDataForID(decryptedAdditionalID) == null)
						{
							//the facebook player doesnt exists, so we merge the two players and remove the secondary player
							MergeSocialPlayer(facebookPlayer, decryptedAdditionalID, out bRemove);

							// bRemove is true only when the merge left A with no social services.
							if (bRemove)
							{
								playersToRemove.Add(facebookPlayer);
							}

							//break out
							break;
						}
					}
				}
				// The drain loop is bounded at 10000 passes, and each pass removes the first
				// queued player from both lists.
				int nLoop = 10000;
				while (playersToRemove.Count > 0 && nLoop > 0)
				{
					--nLoop;
					m_SocialPlayers.Remove(playersToRemove[0]);
					playersToRemove.RemoveAt(0);
				}
			}

			/// <summary>
			/// For each mode, adds a list of HistoryLength empty score entries under the mode name,
			/// and an empty highscore entry if none exists yet. If scores already holds a mode
			/// name, scores.Add throws ArgumentException.
			/// </summary>
			public void BuildLeaderboards(ref Dictionary<string, List<cSocialPlayerScores>> scores, ref Dictionary<string, cSocialPlayerScores> highscores)
			{
				foreach (cLeaderboardModes mode in m_LeaderboardModes)
				{
					List<cSocialPlayerScores> item = new List<cSocialPlayerScores>();

					for (int nCounter = 0; nCounter < mode.HistoryLength; ++nCounter)
					{
						item.Add(new cSocialPlayerScores());
					}
					scores.Add(mode.Name, item);

					if (highscores.ContainsKey(mode.Name) == false)
					{
						highscores.Add(mode.Name, new cSocialPlayerScores());
					}
				}
			}

			public cSocialPlayer GetMe()
			{
				return m_Me;
			}

			/// <summary>
			/// Returns the player at its raw list position, which depends on the last sort; returns
			/// null outside 0..Count-1.
			/// </summary>
			public cSocialPlayer GetPlayerAtIndex(int index)
			{
				if (m_SocialPlayers.Count > index && index >= 0)
				{
					return m_SocialPlayers[index];
				}

				return null;
			}

			public cSocialPlayer GetPlayerAtIndexForSocialService(int index, eSocialType socialType)
			{
				return GetPlayerAtIndexForSocialService(index, new eSocialType[] { socialType });
			}

			/// <summary>
			/// Gets the player at a specific index
			/// Also filters by SocialType
			/// </summary>
			/// <param name="index">index</param>
			/// <returns>null if index out of range</returns>
			public cSocialPlayer GetPlayerAtIndexForSocialService(int index, eSocialType[] socialTypes)
			{
				// The index counts only players connected to at least one listed service. For
				// example, with players [P, Q, R] where only Q and R have Facebook, index 1 with
				// FACEBOOK returns R. The outer check uses the full list size. The inner break
				// stops a player connected to several listed services from being counted twice.
				if (m_SocialPlayers.Count > index && index >= 0)
				{
					int internalCounter = 0;

					int nNumberOfPlayers = m_SocialPlayers.Count;
					for (int nCounter = 0; nCounter < nNumberOfPlayers; ++nCounter)
					{
						foreach (eSocialType aSocialType in socialTypes)
						{
							if (m_SocialPlayers[nCounter].IsConnectedToSocialService(aSocialType))
							{
								if (index == internalCounter)
								{
									return m_SocialPlayers[nCounter];
								}
								++internalCounter;

								break;
							}
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Indices 0..Count-1 map to the global list and index Count maps to the self player,
			/// matching the extra slot that GetNumberOfGlobalNativeSocialPlayers adds when self is
			/// missing from that list; any other index gives null.
			/// </summary>
			public cSocialPlayer GetPlayerAtIndexForGlobalNativeService(int index)
			{
				int nNumberOfPlayers = m_GlobalSocialPlayers.Count;

				if (nNumberOfPlayers > index && index >= 0)
				{
					return m_GlobalSocialPlayers[index];
				}
				else
				{
					if (index == nNumberOfPlayers)
					{
						return m_Me;
					}
				}

				return null;
			}

			public int GetNumberOfSocialPlayers()
			{
				return m_SocialPlayers.Count;
			}

			public int GetNumberOfSocialPlayersForSocialService(eSocialType socialType)
			{
				return GetNumberOfSocialPlayersForSocialService(new eSocialType[] { socialType });
			}

			/// <summary>
			/// Gets the number of social players for social service.
			/// Only counts those players in that friend's service
			/// </summary>
			/// <returns>The number of social players for social service.</returns>
			public int GetNumberOfSocialPlayersForSocialService(eSocialType[] socialTypes)
			{
				// Counts each player once if it is connected to any listed service; the break
				// prevents double counting.
				int localCounter = 0;
				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					foreach (eSocialType socialType in socialTypes)
					{
						if (player.IsConnectedToSocialService(socialType))
						{
							++localCounter;
							break;
						}
					}
				}
				return localCounter;
			}

			/// <summary>
			/// Returns 0, with bNeedToAddMeAtEnd false, when self is not on the native service.
			/// Otherwise self is looked up in the global list by native ID, and if it is absent the
			/// count grows by one and the flag is set. For example, 10 global players without self
			/// gives 11 and true.
			/// </summary>
			public int GetNumberOfGlobalNativeSocialPlayers(out bool bNeedToAddMeAtEnd)
			{
				int nNumberOfPlayers = m_GlobalSocialPlayers.Count;

				if (m_Me.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE) == false)
				{
					bNeedToAddMeAtEnd = false;
					return 0;
				}

				bool bMeInList = false;
				string myUsername = m_Me.GetId(eSocialType.SOCIAL_NATIVE);

				for (int nCounter = 0; nCounter < nNumberOfPlayers; ++nCounter)
				{
					// string.Compare with default arguments is case-sensitive and culture-aware.
					if (string.Compare(m_GlobalSocialPlayers[nCounter].GetId(eSocialType.SOCIAL_NATIVE), myUsername) == 0)
					{
						bMeInList = true;
						break;
					}
				}

				if (!bMeInList)
				{
					++nNumberOfPlayers;
				}

				bNeedToAddMeAtEnd = !bMeInList;

				return nNumberOfPlayers;
			}

			/// <summary>
			/// The invitable-friend queries report none, and DownloadInvitableFriends does nothing.
			/// </summary>
			public bool HasGotInvitableFriends()
			{
				return false;
			}

			public bool IsDownloadingListOfInvitableFriends()
			{
				return false;
			}

			public int GetNumberOfInvitableFriends()
			{
				return 0;
			}

			/// <summary>
			/// Downloads the invitable friends list.
			/// </summary>
			public void DownloadInvitableFriends()
			{
			}

			/// <summary>
			/// Sorts the list by score.
			/// </summary>
			/// <param name="leaderboardName">Leaderboard name.</param>
			public void SortListByScore(string leaderboardName, int historyIndex = 0, eEqualResult equalResolver = eEqualResult.ME_FIRST)
			{
				// Sorts m_SocialPlayers in place, so positions seen by GetPlayerAtIndex and the
				// service-filtered index lookups change; m_Me is unaffected because it is held by
				// reference.
				m_SocialPlayers.Sort(cSocialPlayer.SortByLeaderboardScore(leaderboardName, historyIndex, equalResolver));
			}

			/// <summary>
			/// Sorts the list by score highscore.
			/// </summary>
			/// <param name="leaderboardName">Leaderboard name.</param>
			public void SortListByScore_Highscore(string leaderboardName, eEqualResult equalResolver = eEqualResult.ME_FIRST)
			{
				// Alias of SortListByAllTimeHighScore.
				SortListByAllTimeHighScore(leaderboardName, equalResolver);
			}

			/// <summary>
			/// Sorts the list by all time high score.
			/// </summary>
			/// <param name="leaderboardName">Leaderboard name.</param>
			public void SortListByAllTimeHighScore(string leaderboardName, eEqualResult equalResolver = eEqualResult.ME_FIRST)
			{
				m_SocialPlayers.Sort(cSocialPlayer.SortByAllTimeHighscore(leaderboardName, equalResolver));
			}

			/// <summary>
			/// Sorts the global list by score.
			/// </summary>
			/// <param name="leaderboardName">Leaderboard name.</param>
			public void SortGlobalListByScore(string leaderboardName, int historyIndex = 0, eEqualResult equalResolver = eEqualResult.ME_FIRST)
			{
				// The global-list sorts reorder only m_GlobalSocialPlayers; the self slot returned
				// for index Count by GetPlayerAtIndexForGlobalNativeService stays after them.
				m_GlobalSocialPlayers.Sort(cSocialPlayer.SortByLeaderboardScore(leaderboardName, historyIndex, equalResolver));
			}

			/// <summary>
			/// Sorts the global list by all time high score
			/// </summary>
			/// <param name="leaderboardName">Leaderboard name.</param>
			public void SortGlobalListByAllTimeHighScore(string leaderboardName, eEqualResult equalResolver = eEqualResult.ME_FIRST)
			{
				m_GlobalSocialPlayers.Sort(cSocialPlayer.SortByAllTimeHighscore(leaderboardName, equalResolver));
			}

			/// <summary>
			/// Gets the social player with ID.
			/// </summary>
			/// <returns>The social player with ID.</returns>
			/// <param name="id">Identifier.</param>
			public cSocialPlayer GetSocialPlayerWithID(string id,
				bool searchAdditionalIDs = false, List<cSocialPlayer> socialPlayers = null)
			{
				// Defaults to the main player list; AddNativeGlobalPlayer passes the global list
				// instead.
				if (socialPlayers == null)
				{
					socialPlayers = m_SocialPlayers;
				}
				// Primary IDs across the whole list are checked before any additional ID, so a
				// primary match wins even when an earlier player lists the same ID as an
				// additional one.
				foreach (cSocialPlayer player in socialPlayers)
				{
					if (player.CheckForID(id))
					{
						return player;
					}
				}

				if (searchAdditionalIDs)
				{
					foreach (cSocialPlayer player in socialPlayers)
					{
						if (player.CheckForAdditionalID(id))
						{
							return player;
						}
					}
				}

				return null;
			}

			/// <summary>
			/// Considers only players connected to socialType, and does not search additional IDs.
			/// </summary>
			public cSocialPlayer GetSocialPlayerWithID(string id, eSocialType socialType)
			{
				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					if (player.IsConnectedToSocialService(socialType))
					{
						if (player.CheckForID(id))
						{
							return player;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Collects each player's non-empty ID for the service. With excludeMe, any ID equal to
			/// self's ID for that service is also dropped, whichever player holds it.
			/// </summary>
			public List<string> GetSocialPlayerIds(eSocialType socialType, bool excludeMe)
			{
				cSocialPlayer me = GetMe();
				List<string> friends = new List<string>();
				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					string id = player.GetId(socialType);

					if (excludeMe)
					{
						if (id.Length > 0
						 && string.Compare(id, me.GetId(socialType)) != 0)
						{
							friends.Add(id);
						}
					}
					else
					{
						if (id.Length > 0)
						{
							friends.Add(id);
						}
					}
				}
				return friends;
			}

			/// <summary>
			/// Facebook entries need the id, first_name and last_name keys, and native entries need
			/// id, username and avatar; the Dictionary indexer throws KeyNotFoundException when one
			/// is missing. Other social types are ignored.
			/// </summary>
			public void AddSocialPlayer(eSocialType socialType, Dictionary<string, string> dict, bool isMe)
			{
				switch (socialType)
				{
					case eSocialType.SOCIAL_FACEBOOK:
					{
						string id = dict["id"];
						string firstName = dict["first_name"];
						string lastName = dict["last_name"];

						bool bFriendIsPlaying = false;
						// Self is always kept. A friend is kept only when an installed value
						// parses as true, since bool.TryParse leaves false on failure.
						if (isMe)
						{
							bFriendIsPlaying = true;
						}
						else if (dict.ContainsKey("installed") && dict["installed"] != null && string.IsNullOrEmpty(dict["installed"]) == false)
						{
							bool.TryParse(dict["installed"], out bFriendIsPlaying);
						}

						if (bFriendIsPlaying == false)
						{
							return;
						}

						// Searches primary and additional IDs, so a Facebook account already
						// linked to a player is attached to that player instead of creating a
						// duplicate.
						cSocialPlayer player = GetSocialPlayerWithID(id, true);

						if (player == null)
						{
							//will create a local player for this one
							if (isMe && m_Me != null)
							{
								m_Me.AddSocialAccount(socialType, id, firstName, lastName, null);
							}
							else
							{
								player = new cSocialPlayer(socialType, id, firstName, lastName, null);
								m_SocialPlayers.Add(player);
							}
						}
						else
						{
							player.AddSocialAccount(socialType, id, firstName, lastName, null);
						}
					}
					break;

					case eSocialType.SOCIAL_NATIVE:
					{
						string id = dict["id"];
						string userName = dict["username"];
						string base64String = dict["avatar"];

						Texture2D avatar = null;
						// An empty avatar string leaves the avatar null, which falls back to the
						// default texture; a malformed string makes Convert.FromBase64String throw
						// FormatException.
						if (base64String.Length > 0)
						{
							byte[] bytes = System.Convert.FromBase64String(base64String);
							// The 1x1 size is only a starting size; LoadImage resizes the texture
							// to the decoded image.
							avatar = new Texture2D(1, 1);
							avatar.LoadImage(bytes);
						}

						//avatar may be null if there is no base64 sent from the network
						if (avatar == null)
						{
							avatar = GetDefaultTexture();
						}
						else
						{
							//this is just the default texture probably downloaded from the platform
							if (avatar.width == 8
							 && avatar.height == 8)
							{
								Destroy(avatar);
								avatar = GetDefaultTexture();
							}
						}

						cSocialPlayer player = GetSocialPlayerWithID(id, true);

						// Uses the same attach-or-create rule as the Facebook branch, passing the
						// username as both name parts along with the decoded avatar.
						if (player == null)
						{
							if (isMe && m_Me != null)
							{
								//will assign the same details to this player
								m_Me.AddSocialAccount(socialType, id, userName, userName, avatar);
							}
							else
							{
								//will create a local player for this one
								player = new cSocialPlayer(socialType, id, userName, userName, avatar);
								m_SocialPlayers.Add(player);
							}
						}
						else
						{
							player.AddSocialAccount(socialType, id, userName, userName, avatar);
						}
					}
					break;
				}
			}

			/// <summary>
			/// Adds the native global player to container
			/// </summary>
			/// <returns>A new cSocialPlayer added to the global container</returns>
			/// <param name="id">Identifier.</param>
			/// <param name="username">Username.</param>
			public cSocialPlayer AddNativeGlobalPlayer(string id, string username)
			{
				// Global players are accepted only while self is connected to the native service;
				// otherwise null is returned and nothing is stored.
				if (m_Me.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
				{
					// Deduplicates by primary ID within the global list only, so a global player
					// can share an ID with an entry in m_SocialPlayers.
					cSocialPlayer player = GetSocialPlayerWithID(id, false, m_GlobalSocialPlayers);

					if (player == null)
					{
						//will create a local player for this one
						player = new cSocialPlayer(eSocialType.SOCIAL_NATIVE, id, username, username);
						m_GlobalSocialPlayers.Add(player);
					}
					return player;
				}

				return null;
			}

			/// <summary>
			/// Merges the social player into the player with the additional identifier.
			/// </summary>
			/// <param name="p1">P1.</param>
			/// <param name="additionalId">Additional identifier.</param>
			/// <param name="bRemove"><c>true</c> if p1 has no social services left and should be removed.</param>
			public void MergeSocialPlayer(cSocialPlayer p1, string additionalId, out bool bRemove)
			{
				// Moves every account, history score and highscore from p1 onto the player whose
				// primary ID is additionalId, then strips p1's accounts. p1 stays in the list; the
				// caller removes it when bRemove comes back true. Nothing happens when that player
				// is not found or is p1 itself.
				bRemove = false;

				if (p1 == null)
				{
					return;
				}

				cSocialPlayer p2 = GetSocialPlayerWithID(additionalId, false);
				bool bMeMerged = false;

				if (p1 != null && p2 != null
					&& p1 != p2)
				{
					//now we can merge p1 with p2 and remove p1
					if (p1 == GetMe())
					{
						bMeMerged = true;
					}

					//get all player data for p1
					Dictionary<eSocialType, cSocialPlayerData> socialPlayerData;
					Dictionary<string, List<cSocialPlayerScores>> socialPlayerScores_History;
					Dictionary<string, cSocialPlayerScores> socialPlayerScores_HighScore;

					p1.GetAllPlayerData(out socialPlayerData, out socialPlayerScores_History, out socialPlayerScores_HighScore);

					//add them to p2

					p2.AddPlayerDataToPlayer(socialPlayerData);

					// History scores are copied slot by slot, and each score's position in its
					// list becomes the history index passed to SetScore.
					foreach (KeyValuePair<string, List<cSocialPlayerScores>> scorePair in socialPlayerScores_History)
					{
						int nCounter = 0;
						foreach (cSocialPlayerScores playerScore in scorePair.Value)
						{
							p2.SetScore(playerScore.Score, scorePair.Key, nCounter
										, playerScore.AdditionalData, playerScore.NativeRank, true, false);
							nCounter++;
						}
					}

					foreach (KeyValuePair<string, cSocialPlayerScores> highScorePair in socialPlayerScores_HighScore)
					{
						p2.SetHighscore(highScorePair.Value.Score, highScorePair.Key, highScorePair.Value.AdditionalData, highScorePair.Value.NativeRank);
					}

					//delete all player info in p1
					List<eSocialType> socialTypesToRemove = new List<eSocialType>();
					// Keys are copied into a list first, so RemoveSocialAccount is never called
					// while socialPlayerData is being enumerated.
					foreach (KeyValuePair<eSocialType, cSocialPlayerData> k in socialPlayerData)
					{
						socialTypesToRemove.Add(k.Key);
					}
					int nNumberOfSocialTypes = socialTypesToRemove.Count;
					for (int nCounter = 0; nCounter < nNumberOfSocialTypes; ++nCounter)
					{
						p1.RemoveSocialAccount(socialTypesToRemove[nCounter]);
					}

					// bRemove is set only when p1 has no services left after the removal.
					if (p1.GetNumberOfSocialServices() == 0)
					{
						bRemove = true;
					}
					if (bMeMerged)
					{
						m_Me = p2;
					}
				}
			}

			/// <summary>
			/// Removes the social player
			/// </summary>
			/// <param name="player">Player.</param>
			public void RemoveSocialPlayer(cSocialPlayer player)
			{
				if (player == null)
				{
					return;
				}
				m_SocialPlayers.Remove(player);
			}

			/// <summary>
			/// Finds the player by primary ID, without using socialType in the lookup, removes that
			/// one service account, and drops the player from the list once it has no services.
			/// </summary>
			public void RemoveSocialPlayer(eSocialType socialType, string id)
			{
				cSocialPlayer p1 = GetSocialPlayerWithID(id, false);
				if (p1 != null)
				{
					p1.RemoveSocialAccount(socialType);

					if (p1.GetNumberOfSocialServices() == 0)
					{
						m_SocialPlayers.Remove(p1);
					}
				}
			}

			public void RemoveAllSocialPlayersWithService(eSocialType socialType)
			{
				// The self service is never bulk-removed, so the self entry's base account stays.
				if (socialType == eSocialType.SOCIAL_SELF)
				{
					return;
				}

				// IDs are gathered first because RemoveSocialPlayer may remove from
				// m_SocialPlayers, and changing the list during the foreach would make its
				// enumerator throw InvalidOperationException.
				List<string> ids = new List<string>();

				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					if (player.IsConnectedToSocialService(socialType))
					{
						ids.Add(player.GetId(socialType));
					}
				}

				foreach (string id in ids)
				{
					RemoveSocialPlayer(socialType, id);
				}
				ids.Clear();
			}

			public void RefreshAllAvatars(bool force)
			{
				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					player.UpdateAvatar(force);
				}
			}

			public void RefreshAllAvatarsForSocialService(eSocialType socialType, bool force)
			{
				foreach (cSocialPlayer player in m_SocialPlayers)
				{
					if (player.IsConnectedToSocialService(socialType))
					{
						player.UpdateAvatar(force);
					}
				}
			}

			/// <summary>
			/// Forces 0 into every history slot and the highscore of each leaderboard mode for self
			/// only; other players keep their scores.
			/// </summary>
			public void ResetAllScores()
			{
				int numModes = GetNumberOfLeaderboardModes();
				for (int nCounter = 0; nCounter < numModes; ++nCounter)
				{
					int history = m_LeaderboardModes[nCounter].HistoryLength;
					for (int historyIndex = 0; historyIndex < history; ++historyIndex)
					{
						GetMe().ForceScoreUpdate(0, m_LeaderboardModes[nCounter].m_LeaderboardName, historyIndex);
					}
					GetMe().ForceHighScoreUpdate(0, m_LeaderboardModes[nCounter].m_LeaderboardName);
				}
			}

			/// <summary>
			/// Sets self's score and, only if SetScore reports a change, submits the raw score to
			/// the native agent when self is on the native service. Returns the SetScore result, or
			/// NO_CHANGE when nothing changed or there is no self player.
			/// </summary>
			public eSetScoreResult UpdateMyScore(int score, string leaderboardName, int historyIndex = 0, int additionalData = 0)
			{
				cSocialPlayer me = GetMe();

				if (me != null)
				{
					eSetScoreResult result = me.SetScore(score, leaderboardName, historyIndex, additionalData);
					if (result != eSetScoreResult.NO_CHANGE)
					{
						if (me.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
						{
							cNativeSocial.Agent.SubmitScore(leaderboardName, score, additionalData);
						}

						return result;
					}
				}

				return eSetScoreResult.NO_CHANGE;
			}

			/// <summary>
			/// Hooked to OnGameDataSaved in Start when syncing on save is enabled.
			/// </summary>
			public void RequestDatabaseUpload()
			{
			}

			public void ReceiveScoresFromDBSync(Dictionary<string, object> dict)
			{
			}

			public bool IsWaitingForServiceRefresh(eSocialType socialType)
			{
				return WaitingForServiceRefresh(socialType);
			}

			/// <summary>
			/// Determines whether this instance is waiting for service refresh
			/// </summary>
			/// <returns><c>true</c> if the service is still busy.</returns>
			public bool WaitingForServiceRefresh(eSocialType socialType)
			{
				// Only the native service can be busy, and only while logged in; every other type
				// reports false.
				switch (socialType)
				{
					case eSocialType.SOCIAL_INVALID:
						break;
					case eSocialType.SOCIAL_SELF:
						break;
					case eSocialType.SOCIAL_FACEBOOK:
					{
						return false;
					}
					case eSocialType.SOCIAL_NATIVE:
					{
						return cNativeSocial.Agent.IsLoggedIn() && cNativeSocial.Agent.IsBusy();
					}
				}
				return false;
			}

			/// <summary>
			/// Returns the first mode whose Name matches case-insensitively, or null when none
			/// does.
			/// </summary>
			public cLeaderboardModes GetLeaderboardMode(string leaderboardName)
			{
				foreach (cLeaderboardModes mode in m_LeaderboardModes)
				{
					if (string.Compare(mode.Name, leaderboardName, true) == 0)
					{
						return mode;
					}
				}
				return null;
			}

			/// <summary>
			/// For each weekly tournament mode, advances the weekly scores of every
			/// Facebook-connected player except self, passing lastWeekDay, which is 0.
			/// </summary>
			public void AlignFriendsScores()
			{
				int lastWeekDay = 0;

				if (lastWeekDay < 0)
				{
					lastWeekDay = 0;
				}

				foreach (cLeaderboardModes mode in m_LeaderboardModes)
				{
					if (mode.IsWeeklyTournament)
					{
						int numberOfPlayers = m_SocialPlayers.Count;
						for (int nCounter = 0; nCounter < numberOfPlayers; ++nCounter)
						{
							if (m_SocialPlayers[nCounter] != GetMe()
							 && m_SocialPlayers[nCounter].IsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK))
							{
								m_SocialPlayers[nCounter].MoveAlongWeeklyScores(mode.Name, lastWeekDay);
							}
						}
					}
				}
			}

			/// <summary>
			/// Self's rank in the native global leaderboard; it stays 1 until set.
			/// </summary>
			public void SetMyGlobalRank(int rank)
			{
				m_MyGlobalNativeRank = rank;
			}

			public int GetMyGlobalRank()
			{
				return m_MyGlobalNativeRank;
			}

			public void ClearGlobalNativePlayers()
			{
				// The native agent's loaded leaderboards are cleared only when global players are
				// held, and then both are cleared together.
				if (m_GlobalSocialPlayers.Count > 0)
				{
					cNativeSocial.Agent.ClearGlobalLoadedLeaderboards();
					m_GlobalSocialPlayers.Clear();
				}
			}

			/// <summary>
			/// Story sharing reports false without doing anything.
			/// </summary>
			public bool ShareStory(string storyID, string replaceSource = null, string replaceWith = null, string imageKey = "")
			{
				return false;
			}
		}
	}
}
