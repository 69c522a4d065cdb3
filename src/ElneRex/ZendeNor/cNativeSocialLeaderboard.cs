using UnityEngine;
using System;

namespace ElneRex.ZendeNor
{
	[Serializable]
	public class cNativeSocialLeaderboard
	{
		[Tooltip ("This should be the leaderboard name as written in iTunes Connect or equivalent")]
		public string									m_Name = string.Empty;
		
		[Tooltip ("This should match a social learderboard name")]
		public string									m_LinkToLeaderboardName = string.Empty;
		
		public cNativeSocialManager.eLeaderboardPlayerScope		m_PlayerScope;
		
		[Tooltip ("Note that for day and week settings, we do not have any control over the reset times etc")]
		public cNativeSocialManager.eLeaderboardTimeScope		m_TimeScope;
		
		/// <summary>
		/// Measured in seconds, since it is compared with TotalSeconds.
		/// </summary>
		[Tooltip ("How long between refreshes of the leaderboards")]
		public int	 									m_TimeBetweenRefreshes = 120;
		
		/// <summary>
		/// Counts LeaderboardHasRefreshed calls. While it is zero, a refresh is always allowed.
		/// </summary>
		private int										m_TimesRefreshed;						// Stop this class from auto refreshing the leaderboards
		private DateTime									m_LastRefreshedTimestamp;				// private, please, we do not want anyone messing with this/
		
		
		public void LeaderboardHasRefreshed ()
		{
			m_LastRefreshedTimestamp = DateTime.UtcNow;
			m_TimesRefreshed++;
		}
		
		public bool CanLeaderboardBeRefreshed ()
		{
			// Always let us refresh the leaderboard the first time round
			if (m_TimesRefreshed == 0)
			{
				// This is when we *always* want to update the leaderboards when the screen is displayed
				return true;
			}
			else
			{
				// Work out how long we are into the next refresh period
				DateTime SystemNow = DateTime.UtcNow;
				// The check is strictly greater. With 120, a leaderboard refreshed exactly 120
				// seconds ago must still wait.
				if ((SystemNow - m_LastRefreshedTimestamp).TotalSeconds > m_TimeBetweenRefreshes)
				{
					return true;
				}
			}
			
			// Otherwise, nope we are not ready to refresh!
			return false;
		}

		public void ForceAllowRefresh ()
		{
			// Backdates the last refresh by one full period. Because of the strict check, a
			// refresh is allowed once any further time has passed.
			m_LastRefreshedTimestamp = DateTime.UtcNow.AddSeconds (-1 * m_TimeBetweenRefreshes);
		}
	}
}
