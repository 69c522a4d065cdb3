/*
 * Builds device local notifications from inspector-configured schedules and text groups when the
 * app is paused, and tracks whether the player allowed them. Awake registers the component in
 * Main.UserNotificationManager and may cancel pending notifications. Start loads the last-asked
 * time, registers or loads the stored permission, and reads any launch deep link. On pause, each
 * cLocalNotificationSchedule yields a delay. Every cLocalNotification in its listed groups whose
 * rules all pass becomes a candidate, and at most one is picked at random and scheduled. Resuming
 * reads the deep link again and clears notifications. Permission status lives in PlayerPrefs and
 * is re-read before scheduling or prompting.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex.ZendeNor;

namespace ElneRex
{
	public class cUserNotificationManager : MonoBehaviour
	{
		/// <summary>
		/// How a cScheduleRules entry bounds the random fire time in GetTimeTillDisplayed. BEFORE
		/// sets the start of the allowed window on the target day, AFTER sets its end on that same
		/// day, and WITHIN sets a minimum number of seconds from now.
		/// </summary>
		public enum eScheduleRule
		{
			DONT_SHOW_BEFORE,
			DONT_SHOW_AFTER,
			DONT_SHOW_WITHIN
		}

		/// <summary>
		/// Each value is a time of day in seconds after midnight, e.g. _0930 = 9.5 × 3600 = 34200,
		/// which GetTimeTillDisplayed adds to the target day's midnight. For DONT_SHOW_WITHIN the
		/// same number is used as a plain duration from now.
		/// </summary>
		public enum eScheduleTimes
		{
			_0000 = 0,
			_0030 = 1800,
			_0100 = 3600,
			_0130 = 5400,
			_0200 = 7200,
			_0230 = 9000,
			_0300 = 10800,
			_0330 = 12600,
			_0400 = 14400,
			_0430 = 16200,
			_0500 = 18000,
			_0530 = 19800,
			_0600 = 21600,
			_0630 = 23400,
			_0700 = 25200,
			_0730 = 27000,
			_0800 = 28800,
			_0830 = 30600,
			_0900 = 32400,
			_0930 = 34200,
			_1000 = 36000,
			_1030 = 37800,
			_1100 = 39600,
			_1130 = 41400,
			_1200 = 43200,
			_1230 = 45000,
			_1300 = 46800,
			_1330 = 48600,
			_1400 = 50400,
			_1430 = 52200,
			_1500 = 54000,
			_1530 = 55800,
			_1600 = 57600,
			_1630 = 59400,
			_1700 = 61200,
			_1730 = 63000,
			_1800 = 64800,
			_1830 = 66600,
			_1900 = 68400,
			_1930 = 70200,
			_2000 = 72000,
			_2030 = 73800,
			_2100 = 75600,
			_2130 = 77400,
			_2200 = 79200,
			_2230 = 81000,
			_2300 = 82800,
			_2330 = 84600
		}

		/// <summary>
		/// One window rule. When a schedule holds several of the same type, the last one in the
		/// list wins, because each overwrites the same bound.
		/// </summary>
		[System.Serializable]
		public class cScheduleRules
		{
			public eScheduleRule m_Rule;
			public eScheduleTimes m_Time;
		}

		/// <summary>
		/// One delivery slot: a delay, optional time-of-day window rules, and the group names from
		/// which OnApplicationPause picks at most one notification.
		/// </summary>
		[System.Serializable]
		public class cLocalNotificationSchedule
		{
			[Tooltip("Only used to make editing easier")]
			public string m_ScheduleName;

			/// <summary>
			/// When true, every notification built for this slot gets an app icon badge of 1.
			/// </summary>
			public bool m_SetBadgeNumber = false;

			[Tooltip("Weeks till this notification is shown")]
			public int m_Weeks;
			[Tooltip("Days till this notification is shown")]
			public int m_Days;
			[Tooltip("Hours till this notification is shown")]
			public int m_Hours;
			[Tooltip("Minutes till this notification is shown")]
			public int m_Minutes;
			[Tooltip("Second till this notification is shown")]
			public int m_Seconds;

			[Tooltip("A list of the Groups you can choose from, these need to be entered exactly as given in the Local Notification section")]
			public List<string> m_ChooseFromGroups = new List<string>();

			[Tooltip("If no rules are set, the notification will be shown exactly after the number of days / weeks / months etc specified")]
			public List<cScheduleRules> m_Rules = new List<cScheduleRules>();

			/// <summary>
			/// Sums all delay fields into seconds, e.g. 1 day 2 hours 30 minutes = 86400 + 7200 +
			/// 1800 = 95400. The sum is an int, so it stays in range only up to roughly 3550 weeks.
			/// </summary>
			private int TimeToSeconds()
			{
				int scheduleTime = m_Weeks * 60 * 60 * 24 * 7;
				scheduleTime += (m_Days * 60 * 60 * 24);
				scheduleTime += (m_Hours * 60 * 60);
				scheduleTime += (m_Minutes * 60);
				scheduleTime += m_Seconds;
				return scheduleTime;
			}

			/// <summary>
			/// Returns the seconds from now until the notification should fire, or false with 0
			/// when the rules leave no allowed time. With no rules the plain delay is returned
			/// unchanged. Otherwise the target is now plus the delay, and the allowed window runs
			/// on the target's calendar day from midnight (or the BEFORE time) to the end of the
			/// day (or the AFTER time). A random moment in that window is picked. Uses local time
			/// and UnityEngine.Random, so results differ between calls.
			/// </summary>
			public bool GetTimeTillDisplayed(out int scheduleTime)
			{
				int numRules = m_Rules.Count;
				int maxScheduleTime = TimeToSeconds();
				if (numRules == 0)
				{
					scheduleTime = maxScheduleTime;
					return true;
				}

				// we have some rules, so we need to work out when we want it to go off
				System.DateTime currentDate = System.DateTime.Now;
				// Target moment before any rule is applied; the window bounds below are built on
				// its calendar day, not on today's.
				System.DateTime maxScheduleDate = currentDate.AddSeconds(maxScheduleTime);
				// Default window start: midnight of the target day.
				System.DateTime minScheduleDate = new System.DateTime(maxScheduleDate.Year, maxScheduleDate.Month, maxScheduleDate.Day);
				System.DateTime maxNextDayScheduleDate = new System.DateTime(maxScheduleDate.Year, maxScheduleDate.Month, maxScheduleDate.Day);
				// Default window end: midnight of the following day, pulled back one second
				// further down, i.e. 23:59:59 on the target day.
				maxNextDayScheduleDate = maxNextDayScheduleDate.AddSeconds(86400);

				int notBeforeThisTimeTimeInSeconds = 0;

				// Each case rebuilds its bound from the target day's midnight, so a later rule of
				// the same type replaces an earlier one instead of stacking.
				for (int count = 0; count < numRules; count++)
				{
					eScheduleRule ruleType = m_Rules[count].m_Rule;
					switch (ruleType)
					{
						case eScheduleRule.DONT_SHOW_BEFORE:
							minScheduleDate = new System.DateTime(maxScheduleDate.Year, maxScheduleDate.Month, maxScheduleDate.Day);
							int dontShowBeforeTime = ((int)m_Rules[count].m_Time);
							minScheduleDate = minScheduleDate.AddSeconds(dontShowBeforeTime);
							break;
						// The AFTER bound lands on the target day itself, not the next day, e.g.
						// _2100 gives 21:00 on the target day.
						case eScheduleRule.DONT_SHOW_AFTER:
							maxNextDayScheduleDate = new System.DateTime(maxScheduleDate.Year, maxScheduleDate.Month, maxScheduleDate.Day);
							int dontShowAfterTime = ((int)m_Rules[count].m_Time);
							maxNextDayScheduleDate = maxNextDayScheduleDate.AddSeconds(dontShowAfterTime);
							break;
						// Not a clock time here: the value is taken as seconds from now before
						// which the notification may not fire.
						case eScheduleRule.DONT_SHOW_WITHIN:
							notBeforeThisTimeTimeInSeconds = ((int)m_Rules[count].m_Time);
							break;
					}
				}

				// we might be showing this tomorrow and not today
				// test for this clause
				bool bScheduleNextDay = false;
				System.TimeSpan checkTimeTillSchedule = maxScheduleDate - currentDate;
				// TimeSpan.Days counts whole days only, so a delay of 23 hours 59 minutes still
				// counts as the same day.
				if (checkTimeTillSchedule.Days >= 1)
				{
					bScheduleNextDay = true;
				}

				// if we have set this to show at midnight, we actually want to show it after midnight tonight
				if (minScheduleDate.Hour == 0 && minScheduleDate.Minute == 0)
				{
					minScheduleDate = minScheduleDate.AddSeconds(1);
				}

				// if we have set this to show at midnight, we actually want to show it before midnight tomorrow
				if (maxNextDayScheduleDate.Hour == 0 && maxNextDayScheduleDate.Minute == 0)
				{
					// This also applies to an AFTER rule of _0000, which then ends the window at
					// 23:59:59 on the day before the target day.
					maxNextDayScheduleDate = maxNextDayScheduleDate.AddSeconds(-1);
				}

				// we want it to show tomorrow, so our min time is now midnight
				if (bScheduleNextDay == true && maxScheduleDate.Hour > minScheduleDate.Hour)
				{
					maxScheduleDate = minScheduleDate;
				}

				// Target at or before the window start by time of day: pick uniformly between the
				// window start and the window end. Example: now 22:00, delay 4 h, BEFORE _0900,
				// AFTER _2100 gives target 02:00 tomorrow and window 09:00–21:00 tomorrow. The
				// fire time lands in [09:00, 21:00), i.e. 11 to 23 hours from now.
				if (maxScheduleDate.TimeOfDay <= minScheduleDate.TimeOfDay)
				{
					// schedule is in the past
					// so schedule it w/in this days timeframe
					System.DateTime notBeforeThisTime = currentDate.AddSeconds(notBeforeThisTimeTimeInSeconds);
					// The WITHIN minimum lies after the whole window, so no allowed moment exists.
					if (maxNextDayScheduleDate < notBeforeThisTime)
					{
						scheduleTime = 0;
						return false;
					}

					// Moves the window start up to the WITHIN minimum when that minimum falls
					// inside the window.
					if (minScheduleDate <= notBeforeThisTime)
					{
						minScheduleDate = notBeforeThisTime;
					}

					System.TimeSpan dayTimeInterval = maxNextDayScheduleDate - minScheduleDate;
					int dayTimeIntervalInSeconds = ((int)dayTimeInterval.TotalSeconds);
					// Random.Range with int arguments excludes the upper bound, so the window's
					// last second is never picked; a zero-length window gives 0.
					int randValue = UnityEngine.Random.Range(0, dayTimeIntervalInSeconds);

					maxScheduleDate = minScheduleDate.AddSeconds(randValue);
				}
				else if (maxScheduleDate.TimeOfDay <= maxNextDayScheduleDate.TimeOfDay)
				{
					// schedule is in the future
					// so schedule it w/in the next days timeframe!
					System.DateTime notBeforeThisTime = currentDate.AddSeconds(notBeforeThisTimeTimeInSeconds);
					// Target inside the window: pick uniformly between the target itself and the
					// window end, so the notification never fires earlier than the plain delay.
					// Example: now 10:00, delay 2 h, BEFORE _0900, AFTER _2100 gives a time in
					// [12:00, 21:00), i.e. 7200 to 39599 seconds. Unlike the branch above, the
					// WITHIN minimum only rejects here and never moves the start.
					if (maxNextDayScheduleDate < notBeforeThisTime)
					{
						scheduleTime = 0;
						return false;
					}

					System.TimeSpan timeInterval = maxNextDayScheduleDate - maxScheduleDate;
					int timeIntervalInSeconds = ((int)timeInterval.TotalSeconds);
					int randValue = UnityEngine.Random.Range(0, timeIntervalInSeconds);

					maxScheduleDate = maxScheduleDate.AddSeconds(randValue);
				}
				else
				{
					// Target after the window end on its day: the slot is skipped, not pushed to
					// another day.
					scheduleTime = 0;
					return false;
				}

				System.TimeSpan timeSpan = maxScheduleDate - currentDate;
				// Fractional seconds are dropped by the int cast.
				scheduleTime = ((int)timeSpan.TotalSeconds);

				return true;
			}

			/// <summary>
			/// Forwards GetTimeTillDisplayed's result and delay; the delay is 0 whenever this
			/// returns false.
			/// </summary>
			public bool IsValid(out int scheduleTime)
			{
				scheduleTime = 0;
				if (GetTimeTillDisplayed(out scheduleTime) == true)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// A named group of interchangeable texts, plus the cNotificationRule checks that decide
		/// whether the group may be used at pause time.
		/// </summary>
		[System.Serializable]
		public class cLocalNotification
		{
			[System.Serializable]
			public class cLocalNotificationContents
			{
				public string m_NotificationTitle = string.Empty;
				[Multiline]
				public string m_NotificationBody = string.Empty;
			}

			/// <summary>
			/// Matched by exact string against each schedule's m_ChooseFromGroups.
			/// </summary>
			[Tooltip("Name of the group. This needs to be unique")]
			public string m_NotificationGroupName = string.Empty;

			/// <summary>
			/// The text variants. GetNotificationText picks one of them, and an empty list makes
			/// IsValid fail.
			/// </summary>
			[Tooltip("Enter the name of the sound file or leave blank for the default")]
			public List<cLocalNotificationContents> m_TextOptions = new List<cLocalNotificationContents>();

			[Tooltip("Enter the name of the sound file or leave blank for the default")]
			public string m_SoundName = string.Empty;

			[Tooltip("Enter the name of the image file or leave blank for the default")]
			public string m_LaunchImage = string.Empty;

			[Tooltip("Any specific rules")]
			public List<cNotificationRule> m_Rules = new List<cNotificationRule>();

			/// <summary>
			/// Passed to every rule's PassRule as the leaderboard mode name.
			/// </summary>
			[Tooltip("If there are any rules which rely on a leaderboard name, add them in here")]
			public string m_RulesLeaderboardName = "Main";

			/// <summary>
			/// True only with two or more text options; a single option is used directly.
			/// </summary>
			public bool IsMemberOfAGroup()
			{
				if (m_TextOptions.Count > 1)
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Requires at least one text option and every rule to pass, stopping at the first
			/// failure. Passing rules may write a name into playerName or friendName through ref. A
			/// later rule can overwrite an earlier one's value, so GetNotificationText sees the
			/// names from the last rule that set them.
			/// </summary>
			public bool IsValid(ref string playerName, ref string friendName)
			{
				if (m_TextOptions.Count > 0)
				{
					int numRules = m_Rules.Count;
					bool bIsValid = true;
					for (int count = 0; count < numRules; count++)
					{
						if (m_Rules[count].PassRule(m_RulesLeaderboardName, ref playerName, ref friendName) == false)
						{
							bIsValid = false;
							break;
						}
					}

					return bIsValid;
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Picks a text variant, fills [Player] and [Friend] only when a name is present
			/// (otherwise the placeholder stays in the text), then fills [TimeLeft] from the delay.
			/// Expects at least one text option, which IsValid checks first.
			/// </summary>
			public void GetNotificationText(out string title, out string body, string playerName, string friendName, int scheduledTimeInSeconds)
			{
				if (IsMemberOfAGroup() == true)
				{
					int randSelection = UnityEngine.Random.Range(0, m_TextOptions.Count);
					title = m_TextOptions[randSelection].m_NotificationTitle;
					body = m_TextOptions[randSelection].m_NotificationBody;
				}
				else
				{
					title = m_TextOptions[0].m_NotificationTitle;
					body = m_TextOptions[0].m_NotificationBody;
				}

				if (!string.IsNullOrEmpty(playerName))
				{
					title = title.Replace("[Player]", playerName);
					body = body.Replace("[Player]", playerName);
				}
				if (!string.IsNullOrEmpty(friendName))
				{
					title = title.Replace("[Friend]", friendName);
					body = body.Replace("[Friend]", friendName);
				}

				title = FormatTimeLeftTillEndOfTournament(title, scheduledTimeInSeconds);
				body = FormatTimeLeftTillEndOfTournament(body, scheduledTimeInSeconds);
			}

			/// <summary>
			/// Renders the delay in its largest whole unit using TimeSpan components. 90000 s is 1
			/// day 1 hour and prints "1 day"; 7199 s is 1 hour 59 minutes and prints "1 hour"; 45 s
			/// prints "0 minutes". The last two branches cover every minutes value, so outText is
			/// always set. Every [TimeLeft] occurrence is replaced.
			/// </summary>
			private string FormatTimeLeftTillEndOfTournament(string text, int scheduledTimeInSeconds)
			{
				string outText = string.Empty;
				System.DateTime now = System.DateTime.Now;
				System.DateTime time = System.DateTime.Now;
				time = time.AddSeconds(scheduledTimeInSeconds);

				System.TimeSpan timeRemaining = time - now;

				int days = timeRemaining.Days;
				int hours = timeRemaining.Hours;
				int minutes = timeRemaining.Minutes;

				if (days > 1)
				{
					outText = text.Replace("[TimeLeft]", days.ToString() + " days");
				}
				else if (days == 1)
				{
					outText = text.Replace("[TimeLeft]", days.ToString() + " day");
				}
				else if (hours > 1)
				{
					outText = text.Replace("[TimeLeft]", hours.ToString() + " hours");
				}
				else if (hours == 1)
				{
					outText = text.Replace("[TimeLeft]", hours.ToString() + " hour");
				}
				else if (minutes > 1)
				{
					outText = text.Replace("[TimeLeft]", minutes.ToString() + " minutes");
				}
				else if (minutes <= 1)
				{
					outText = text.Replace("[TimeLeft]", minutes.ToString() + " minutes");
				}

				return outText;
			}
		}

		public enum eNotificationRule
		{
			REQUIRE_NO_FACEBOOK_LOGIN,
			REQUIRE_FACEBOOK_LOGIN,
			REQUIRE_ANY_SOCIAL_LOGIN,
			REQUIRE_NO_SOCIAL_LOGIN,
			REQUIRE_WEEKLY_TOURNAMENT,
			REQUIRE_NO_FRIENDS_ON_FACEBOOK,
			REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND,
			REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE,
			REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE,
			REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD,
			REQUIRE_TOP_OF_LEADEROARD,
			REQUIRE_NOT_TOP_OF_LEADERBOARD
		}

		[System.Serializable]
		public class cNotificationRule
		{
			public eNotificationRule m_Rules;

			/// <summary>
			/// Checks one condition against the social state in Main.SocialPlayerManager. Some
			/// cases also set playerName (the player's own first name) or friendName (another
			/// player's first name) for text substitution. Counts are compared against 1:
			/// NO_FRIENDS rules pass at exactly 1 (or at most 1), and AT_LEAST rules pass above 1.
			/// Leaderboard cases re-sort the manager's player list by score, which changes its
			/// order for any other reader.
			/// </summary>
			public bool PassRule(string leaderboardName, ref string playerName, ref string friendName)
			{
				switch (m_Rules)
				{
					// Reached only for values outside the named members, since every declared rule
					// has its own case; such values pass.
					default:
						{
							return true;
						}
					case eNotificationRule.REQUIRE_NO_SOCIAL_LOGIN:
						{
							// Passes with one connected service or fewer, which includes a missing
							// SocialPlayerManager (count 0).
							int numLogins = GetNumberOfConnectedServices();
							if (numLogins > 1)
							{
								return false;
							}
							return true;
						}
					case eNotificationRule.REQUIRE_ANY_SOCIAL_LOGIN:
						{
							int numLogins = GetNumberOfConnectedServices();
							if (numLogins > 1)
							{
								// Remember that 1 login is just you!
								// Get the first name of whoever
								if (Main.SocialPlayerManager.IsConnetedToFacebook())
								{
									playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_FACEBOOK);
									return true;
								}
								else if (Main.SocialPlayerManager.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE))
								{
									playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_NATIVE);
									return true;
								}
								// Connected to more than one service but to neither Facebook nor
								// native: passes without setting a name.
								return true;
							}
							return false;
						}
					case eNotificationRule.REQUIRE_NO_FACEBOOK_LOGIN:
						{
							// With no SocialPlayerManager this counts as not logged in, so the
							// rule passes.
							if (Main.SocialPlayerManager != null)
							{
								if (Main.SocialPlayerManager.IsConnetedToFacebook())
								{
									return false;
								}
							}
							return true;
						}
					case eNotificationRule.REQUIRE_FACEBOOK_LOGIN:
						{
							if (Main.SocialPlayerManager != null)
							{
								if (Main.SocialPlayerManager.IsConnetedToFacebook())
								{
									// Get the first name of whoever
									playerName = Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_FACEBOOK);
									return true;
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_WEEKLY_TOURNAMENT:
						{
							if (Main.SocialPlayerManager != null)
							{
								// Passes only when the named leaderboard mode exists and is
								// flagged as a weekly tournament.
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									if (leaderboard.IsWeeklyTournament == true)
									{
										return true;
									}
								}
							}
							return false;
						}

					case eNotificationRule.REQUIRE_TOP_OF_FACEBOOK_LEADERBOARD:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									// Sorts first so the index reads below follow this
									// leaderboard's score order.
									Main.SocialPlayerManager.SortListByScore(leaderboardName, 0, cSocialPlayerManager.eEqualResult.ME_FIRST);
									int numSocialPlayers = Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK);
									// Needs this player plus at least one more Facebook entry.
									// When this player is at index 0, friendName becomes the
									// runner-up at index 1.
									if (numSocialPlayers > 1)
									{
										ZendeNor.cSocialPlayer socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(0, eSocialType.SOCIAL_FACEBOOK);
										if (socialPlayer == Main.SocialPlayerManager.GetMe())
										{
											socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(1, eSocialType.SOCIAL_FACEBOOK);
											friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_FACEBOOK);
											return true;
										}
									}
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_NOT_TOP_OF_FACEBOOK_LEADERBOARD:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									Main.SocialPlayerManager.SortListByScore(leaderboardName, 0, cSocialPlayerManager.eEqualResult.ME_FIRST);
									ZendeNor.cSocialPlayer socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(0, eSocialType.SOCIAL_FACEBOOK);
									// When index 0 is someone other than this player, friendName
									// becomes that leader's Facebook first name.
									if (socialPlayer != Main.SocialPlayerManager.GetMe())
									{
										friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_FACEBOOK);
										return true;
									}
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_TOP_OF_LEADEROARD:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									Main.SocialPlayerManager.SortListByScore(leaderboardName, 0, cSocialPlayerManager.eEqualResult.ME_FIRST);
									// Same as the Facebook case, but over players from every
									// service. The runner-up's name comes from Facebook if
									// connected there, otherwise from native, and the rule fails
									// if neither applies.
									int numSocialPlayers = Main.SocialPlayerManager.GetNumberOfSocialPlayers();
									if (numSocialPlayers > 1)
									{
										ZendeNor.cSocialPlayer socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndex(0);
										if (socialPlayer == Main.SocialPlayerManager.GetMe())
										{
											socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndex(1);
											if (socialPlayer.IsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK) == true)
											{
												friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_FACEBOOK);
												return true;
											}
											else
											{
												if (socialPlayer.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE) == true)
												{
													friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_NATIVE);
													return true;
												}
											}
										}
									}
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_NOT_TOP_OF_LEADERBOARD:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									Main.SocialPlayerManager.SortListByScore(leaderboardName, 0, cSocialPlayerManager.eEqualResult.ME_FIRST);
									// The leader's name comes from Facebook first, then native; a
									// leader on neither service fails the rule.
									ZendeNor.cSocialPlayer socialPlayer = Main.SocialPlayerManager.GetPlayerAtIndex(0);
									if (socialPlayer != Main.SocialPlayerManager.GetMe())
									{
										if (socialPlayer.IsConnectedToSocialService(eSocialType.SOCIAL_FACEBOOK) == true)
										{
											friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_FACEBOOK);
											return true;
										}
										else
										{
											if (socialPlayer.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE) == true)
											{
												friendName = socialPlayer.GetFirstName(eSocialType.SOCIAL_NATIVE);
												return true;
											}
										}
									}
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_NO_FRIENDS_ON_FACEBOOK:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									// Passes only when the leaderboard mode exists and the
									// Facebook count is exactly 1.
									if (Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK) == 1)
									{
										return true;
									}
								}
							}
							return false;
						}
					case eNotificationRule.REQUIRE_AT_LEAST_1_FACEBOOK_FRIEND:
						if (Main.SocialPlayerManager != null)
						{
							cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
							if (leaderboard != null)
							{
								// More than one Facebook entry is required.
								if (Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK) > 1)
								{
									return true;
								}
							}
						}
						return false;
					case eNotificationRule.REQUIRE_NO_FRIENDS_AT_ALL_IN_ANY_SERVICE:
						{
							if (Main.SocialPlayerManager != null)
							{
								cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
								if (leaderboard != null)
								{
									// Fails only when the check can be made and finds more than
									// one player; a missing manager or leaderboard mode passes.
									if (Main.SocialPlayerManager.GetNumberOfSocialPlayers() > 1)
									{
										return false;
									}
								}
							}
							return true;
						}
					case eNotificationRule.REQUIRE_AT_LEAST_1_FRIEND_ON_ANY_SERVICE:
						// Unlike the case above, a missing manager or leaderboard mode fails this
						// rule.
						if (Main.SocialPlayerManager != null)
						{
							cLeaderboardModes leaderboard = Main.SocialPlayerManager.GetLeaderboardMode(leaderboardName);
							if (leaderboard != null)
							{
								if (Main.SocialPlayerManager.GetNumberOfSocialPlayers() > 1)
								{
									return true;
								}
							}
						}
						return false;
				}
			}

			/// <summary>
			/// Number of social services on this player's own entry, or 0 when there is no
			/// SocialPlayerManager.
			/// </summary>
			private int GetNumberOfConnectedServices()
			{
				if (Main.SocialPlayerManager != null)
				{
					return Main.SocialPlayerManager.GetMe().GetNumberOfSocialServices();
				}
				return 0;
			}
		}

		/// <summary>
		/// When true, OnApplicationPause treats the chosen body text as an I2 localisation key, and
		/// GetTranslatedMessage translates through I2; titles are never translated.
		/// </summary>
		[Tooltip("If you want to use I2 translation, tick this. It'll be automatically turned off if I2 isn't defined in the player Scripting Define Symbols")]
		public bool m_UseI2Transalation = true;
		
		/// <summary>
		/// Gates every CancelAllNotifications call, both in Awake and on each launch or resume.
		/// When false, notifications scheduled at earlier pauses stay, and each pause adds more.
		/// </summary>
		[Tooltip("It is strongly recommended that you do cancel all the local notifications when starting the game. New notifications will be made when exiting the game.")]
		public bool m_CancelAllScheduledNotificationsOnGameStart = true;

		/// <summary>
		/// Looked up on the same GameObject in Awake. CheckRules relies on it, and
		/// ShowLocalNotificationRequestPopup returns false when it is missing.
		/// </summary>
		private cLocalNotificationManagerRules m_Rules;

		[Tooltip("If you want to display a log in the Xcode console, enable this (Development Build only")]
		public bool m_CreateLog = false;

		[Tooltip("If you want to test the notifications, you can enter a factor to speed up time here (i.e. 60 will make 1 minute, 1 second). Note that iOS may not show notifications that occur within the first few seconds. This is only available in Development Builds")]
		public int m_TestSpeedUpDisplayFactor = 0;

		[Tooltip("If you want everything to just spit out 10 seconds apart from the time you close, tick this box")]
		public bool m_DebugScheduleAll = false;

		/// <summary>
		/// When false, Start registers with the service immediately and CanScheduleNotifications
		/// always allows scheduling. When true, scheduling waits for a stored GRANTED status.
		/// </summary>
		[Tooltip("If this is ticked, no notifications will be shown until the player has confirmed they want to receive notifications. Note that this is only if we want custom permission requests. If this this false then the iOS request will show on startup.")]
		public bool m_RequestPermissionsBeforeShowing = true;

		// this is when we last asked the player if they want notifications
		private const string m_TimeLastAskedKey = "LocalNotificationLastAsked";
		/// <summary>
		/// Unix time in seconds (UTC) of the last custom prompt, mirrored in PlayerPrefs; 0 means
		/// never asked.
		/// </summary>
		private int m_TimeLastAsked = 0;

		private const string m_PermissionsKey = "LocalNotificationPermissions";
		/// <summary>
		/// Stored as its int value (-1, 0 or 1) under m_PermissionsKey.
		/// </summary>
		public enum ePermissionStatus
		{
			NOT_REQUESTED = -1,
			DENIED,
			GRANTED
		}

		/// <summary>
		/// In-memory copy of the PlayerPrefs value. RefreshPermissionStatus overwrites it, so the
		/// stored value is the one that counts.
		/// </summary>
		private ePermissionStatus m_PermissionsGranted = ePermissionStatus.NOT_REQUESTED;


		/// <summary>
		/// Raised by ShowLocalNotificationRequestPopup to show the custom request. The answer is
		/// recorded only when PlayerResponse_AllowNotifications or PlayerResponse_DenyNotifications
		/// is called.
		/// </summary>
		public UnityEngine.Events.UnityEvent m_RequestPermissionAction;

		/// <summary>
		/// Each schedule can schedule at most one notification per pause.
		/// </summary>
		public List<cLocalNotificationSchedule> m_LocalNotificationSchedule = new List<cLocalNotificationSchedule>();
		public List<cLocalNotification> m_LocalNotifications = new List<cLocalNotification>();

		void Awake()
		{
			Main.UserNotificationManager = this; // horrid.
			// May be null; GetLocalNotificationRules and ShowLocalNotificationRequestPopup check
			// for that.
			m_Rules = GetComponent<cLocalNotificationManagerRules>();

			// Clear the scheduled notifications on start. Must be done before anything else!
			CancelAllNotifications();
		}

		// Use this for initialization
		void Start()
		{
			// On first run, creates the timestamp key with 0 so later reads find it.
			if (PlayerPrefs.HasKey(m_TimeLastAskedKey))
			{
				m_TimeLastAsked = PlayerPrefs.GetInt(m_TimeLastAskedKey);
			}
			else
			{
				m_TimeLastAsked = 0;
				PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
			}

			if (m_RequestPermissionsBeforeShowing == false)
			{
				// Passes false for bRespondToNoPermissions, unlike SetPermissionGranted, which
				// passes true.
				RegisterForUserNotification(false);
			}

			if (m_RequestPermissionsBeforeShowing == true)
			{
				RefreshPermissionStatus();
			}

			// Handles the notification that launched the app, with bOnLaunch set to true.
			HandleIncomingNotificationLinks(true);
		}

		/// <summary>
		/// Called with true from Start and false on resume. A notification's userInfo may carry a
		/// deepLink entry, written by ScheduleNotification from its extraTag, and that entry is
		/// forwarded to the DeepLinkManager. The cancel and clear steps run even when there is no
		/// userInfo.
		/// </summary>
		private void HandleIncomingNotificationLinks(bool bOnLaunch)
		{
			// User is launching into notification handler
			Dictionary<string, string> userInfo = LocalNotificationAgent.GetTriggeredNotificationUserInfo();
			if (userInfo != null)
			{
				if (userInfo.ContainsKey("deepLink"))
				{
					Main.DeepLinkManager.SetDeepLinkTag(userInfo["deepLink"], bOnLaunch);
				}
			}

			CancelAllNotifications();
			// Runs regardless of m_CancelAllScheduledNotificationsOnGameStart.
			LocalNotificationAgent.ClearAllNotifications();
		}

		void OnApplicationPause(bool paused)
		{
			// Unity passes false on resume and true when the app goes to the background; only the
			// background case schedules anything.
			if (paused == false)
			{
				HandleIncomingNotificationLinks(false);
			}
			else
			{
				// Don't bother checking everything if we can't schedule notifications
				if (CanScheduleNotifications() == false)
				{
					// We don't have permission to send notifications
					return;
				}

				// we are quitting and we want to set the notifications, we need to fast forward date time to push notfications
				// activate on quit to set notifications

				// for each schedule notification we need to first ask it if it's valid
				// Then store all the notification objects checking what they are in the notification group

				// Once that's done, randomly select one and schedule it.

				int numScheduleNotifications = m_LocalNotificationSchedule.Count;
				for (int scheduleCount = 0; scheduleCount < numScheduleNotifications; scheduleCount++)
				{
					int scheduleTime = 0;
					// A schedule whose rules leave no allowed time is skipped entirely.
					if (m_LocalNotificationSchedule[scheduleCount].IsValid(out scheduleTime) == true)
					{
						// Get all the notifications we're allowed to select from
						int numAllNotifications = m_LocalNotifications.Count;
						// Candidates for this schedule; all of them share its delay.
						List<LocalNotification> notifications = new List<LocalNotification>();
						for (int notificationCount = 0; notificationCount < numAllNotifications; notificationCount++)
						{
							// see if it's allowable
							if (m_LocalNotificationSchedule[scheduleCount].m_ChooseFromGroups.Contains(m_LocalNotifications[notificationCount].m_NotificationGroupName) == true)
							{
								LocalNotification notification = new LocalNotification();
								string title = string.Empty;
								string message = string.Empty;
								// Names are fresh for each notification, so one group's rule
								// results don't carry into another group's text.
								string playerName = string.Empty;
								string friendName = string.Empty;

								bool bSetBadge = m_LocalNotificationSchedule[scheduleCount].m_SetBadgeNumber;

								if (m_LocalNotifications[notificationCount].IsValid(ref playerName, ref friendName) == true)
								{
									// The body from GetNotificationText is used as the key.
									// [Player], [Friend] and [TimeLeft] are therefore substituted
									// into the key, and the translated message is used as I2
									// returns it. A failed lookup with empty output drops this
									// candidate; a failed lookup that still returned text keeps
									// that text.
									if (m_UseI2Transalation)
									{
										string localisationKey = string.Empty;
										
										m_LocalNotifications[notificationCount].GetNotificationText(out title, out localisationKey, playerName, friendName, scheduleTime);

										Debug.Log("OnApplicationPause - localisation key: " + localisationKey);
										
										if (I2.Loc.LocalizationManager.TryGetTranslation(localisationKey, out message) == false)
										{
											if (string.IsNullOrEmpty(message))
											{
												Debug.LogError("OnApplicationPause - Could not find localisation key: " + localisationKey + ", title = " + title + "m_LocalNotifications[" + notificationCount + "] = " + m_LocalNotifications[notificationCount].m_NotificationGroupName);
												continue;
											}
										}
									}
									else
									{
										m_LocalNotifications[notificationCount].GetNotificationText(out title, out message, playerName, friendName, scheduleTime);
									}
									notification.alertAction = title;
									notification.alertBody = message;

									if (bSetBadge == true)
										notification.applicationIconBadgeNumber = 1;

									// Every candidate fires at now plus the schedule's delay.
									notification.fireDate = System.DateTime.Now.ToLocalTime().AddSeconds(scheduleTime);

									// Empty image and sound names leave the LocalNotification's
									// own defaults in place.
									if (m_LocalNotifications[notificationCount].m_LaunchImage.Length > 0)
									{
										notification.alertLaunchImage = m_LocalNotifications[notificationCount].m_LaunchImage;
									}

									if (m_LocalNotifications[notificationCount].m_SoundName.Length > 0)
									{
										notification.soundName = m_LocalNotifications[notificationCount].m_SoundName;
									}
									notifications.Add(notification);
								}
							}
						}
						LocalNotification nullNotification;

						// Make it so "nothing" has the same chance of appearing as every other option
						if (m_LocalNotificationSchedule[scheduleCount].m_ChooseFromGroups.Contains("[Nothing]") == true)
						{
							nullNotification = new LocalNotification();
							nullNotification.alertAction = "[Nothing]";
							nullNotification.alertBody = "[Nothing]";
							notifications.Add(nullNotification);
						}

						int numValidNotifications = notifications.Count;
						if (numValidNotifications > 0)
						{
							LocalNotification selection = notifications[0];
							if (numValidNotifications > 1)
							{
								// Random.Range excludes the upper bound, so every index from 0 to
								// count-1 can be chosen.
								int randomValue = Random.Range(0, numValidNotifications);
								selection = notifications[randomValue];
							}

							// If we selected nothing, don't schedule anything
							bool bDoIt = true;
							// Matched by title, so a real notification whose title is exactly
							// [Nothing] is also dropped.
							if (string.Compare(selection.alertAction, "[Nothing]") == 0)
							{
								bDoIt = false;
							}

							if (bDoIt == true)
							{
								LocalNotificationAgent.Schedule(selection);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Schedules one ad-hoc notification right away, outside the schedule lists, if
		/// CanScheduleNotifications allows it. extraTag becomes the deepLink entry that
		/// HandleIncomingNotificationLinks forwards when the app opens from it. Like the others, it
		/// is cancelled on the next launch or resume when
		/// m_CancelAllScheduledNotificationsOnGameStart is set.
		/// </summary>
		public void ScheduleNotification(string title, string message, int timeTillShown, bool bAddBadge = false, string extraTag = null)
		{
			if (CanScheduleNotifications())
			{
				LocalNotification overrideNotification = new LocalNotification();
				overrideNotification.alertAction = title;
				overrideNotification.alertBody = message;

				if (bAddBadge)
				{
					// Incremented from a new object's starting badge value rather than set to a
					// fixed number.
					overrideNotification.applicationIconBadgeNumber++;
				}

				if (extraTag != null)
				{
					Dictionary<string, string> userInfo = new Dictionary<string, string>();
					userInfo["deepLink"] = extraTag;

					overrideNotification.userInfo = userInfo;
				}

				overrideNotification.fireDate = System.DateTime.Now.ToLocalTime().AddSeconds(timeTillShown);

				LocalNotificationAgent.Schedule(overrideNotification);
			}
		}

		/// <summary>
		/// Returns the I2 translation of the key, or the key itself when translation is off or the
		/// lookup fails with empty output. The flag is read from the instance in
		/// Main.UserNotificationManager, which Awake sets to this component.
		/// </summary>
		public string GetTranslatedMessage(string localisationKey)
		{
			string message = localisationKey;

			if (Main.UserNotificationManager.m_UseI2Transalation)
			{
				Debug.Log("ScheduleNotification - localisation key: " + localisationKey);

				if (I2.Loc.LocalizationManager.TryGetTranslation(localisationKey, out message) == false)
				{
					if (string.IsNullOrEmpty(message))
					{
						Debug.LogError("ScheduleNotification - Could not find localisation key: " + localisationKey);
						message = localisationKey;
					}
				}
			}

			return message;
		}

		public bool CanScheduleNotifications()
		{
			// Re-reads the stored status first, so a value written by another call or session is
			// picked up.
			RefreshPermissionStatus();

			if (m_RequestPermissionsBeforeShowing == false)
			{
				// We don't have permissions to disable notifications
				// Always return permission
				return true;
			}
			else
			{
				// We do wish to check permissions before, so need to check them now
				if ((m_RequestPermissionsBeforeShowing == true) && (m_PermissionsGranted == ePermissionStatus.GRANTED))
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Null when the singleton has not been registered or no rules component was found.
		/// </summary>
		public cLocalNotificationManagerRules GetLocalNotificationRules()
		{
			if ((Main.UserNotificationManager != null) && (m_Rules != null))
			{
				return m_Rules;
			}
			return null;
		}
		
		public void RegisterForUserNotification(bool bRespondToNoPermissions = true)
		{
			// Registration is skipped entirely when Main.RalsaTro is not set.
			if (Main.RalsaTro == null)
			{
				return;
			}

			Main.RalsaTro.RegisterUserNotificationService(bRespondToNoPermissions);
		}

		public int GetTimeLastAsked()
		{
			return m_TimeLastAsked;
		}

		/// <summary>
		/// Seconds since the last custom prompt, e.g. asked at 1,000,000 and now 1,086,400 gives
		/// 86400. With no prompt yet (0), it returns the full Unix time.
		/// </summary>
		public int GetTimeSinceLastAsked()
		{
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int currentEpochTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

			return (currentEpochTime - m_TimeLastAsked);
		}

		/// <summary>
		/// Called only after the prompt event fires, so the timestamp marks prompts that were
		/// actually raised.
		/// </summary>
		private void UpdateTimeAsked()
		{
			// Update this variable
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int currentEpochTime = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;

			m_TimeLastAsked = currentEpochTime;

			// Update the timestamp
			PlayerPrefs.SetInt(m_TimeLastAskedKey, m_TimeLastAsked);
		}

		// Clear any local notifications
		private void CancelAllNotifications()
		{
			// Also reached on every launch and resume through HandleIncomingNotificationLinks.
			if (m_CancelAllScheduledNotificationsOnGameStart == true)
			{
				LocalNotificationAgent.CancelAll();
			}
		}

		public void SetPermissionGranted()
		{
			// Only run the registration if they weren't previously granted
			if (m_PermissionsGranted != ePermissionStatus.GRANTED)
			{
				// Sets the notification status correctly
				RegisterForUserNotification(true);
			}

			// Always store this because setup won't permanently store this
			m_PermissionsGranted = ePermissionStatus.GRANTED;
			// Written so that RefreshPermissionStatus, which runs before each scheduling check,
			// does not revert it.
			PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
		}

		public void SetPermissionDenied()
		{
			m_PermissionsGranted = ePermissionStatus.DENIED;
			// Persisted for the same reason; CheckRules then uses the re-request rules for the
			// next prompt.
			PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
		}

		/// <summary>
		/// Reads the in-memory status without refreshing it from PlayerPrefs.
		/// </summary>
		public bool ArePermissionsGranted()
		{
			return m_PermissionsGranted == ePermissionStatus.GRANTED;
		}

		public bool ArePermissionsDenied()
		{
			return m_PermissionsGranted == ePermissionStatus.DENIED;
		}

		public void RefreshPermissionStatus()
		{
			// An absent key is created as NOT_REQUESTED (-1), so a stored value always exists
			// after this call.
			if (PlayerPrefs.HasKey(m_PermissionsKey))
			{
				m_PermissionsGranted = (ePermissionStatus)PlayerPrefs.GetInt(m_PermissionsKey);
			}
			else
			{
				m_PermissionsGranted = ePermissionStatus.NOT_REQUESTED;
				PlayerPrefs.SetInt(m_PermissionsKey, (int)m_PermissionsGranted);
			}
		}

		public void AddNewLocalNotification(cLocalNotification notification)
		{

		}

		public void AddNewLocalNotification(string title, string body, int timeFromNow, string imageName = "", string soundName = "")
		{

		}

		/// <summary>
		/// Asks the rules component whether to show the first prompt or a repeat prompt after a
		/// denial. GRANTED, or any other value, returns false. Requires m_Rules to be set.
		/// </summary>
		private bool CheckRules()
		{
			switch (m_PermissionsGranted)
			{
				default:
					break;
				case ePermissionStatus.NOT_REQUESTED:
					return m_Rules.PassRulesForFirstRequest();
				case ePermissionStatus.DENIED:
					return m_Rules.PassRulesForReRequest();
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the custom prompt was actually raised: permission must be
		/// requested in-game, not yet GRANTED, and the rules must allow it.
		/// </summary>
		public bool ShowLocalNotificationRequestPopup()
		{
			if (Main.UserNotificationManager != null && m_Rules != null)
			{
				RefreshPermissionStatus();
				if (m_RequestPermissionsBeforeShowing && m_PermissionsGranted != ePermissionStatus.GRANTED)
				{
					if (CheckRules())
					{
						m_RequestPermissionAction.Invoke();

						// Update this so we can make sure not to ask again for a while
						UpdateTimeAsked();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Records the player's answer. Allowing also registers with the service when permission
		/// wasn't already granted; denying only stores the status.
		/// </summary>
		public void PlayerResponse_AllowNotifications()
		{
			SetPermissionGranted();
		}

		public void PlayerResponse_DenyNotifications()
		{
			SetPermissionDenied();
		}
	}
}
