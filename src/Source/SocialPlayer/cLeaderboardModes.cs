using System;
using UnityEngine;

namespace ElneRex.ZendeNor
{
	// A leaderboard the social players keep scores for, set up in the inspector of cSocialPlayerManager
	[Serializable]
	public class cLeaderboardModes
	{
		public string	m_LeaderboardName		= "Main";

		[Tooltip ("How many scores are kept: index 0 is the current one, the others the previous weeks")]
		public int		m_HistoryLength			= 1;

		public bool		m_IsWeeklyTournament	= false;

		public string	Name				{ get { return (m_LeaderboardName); } }
		public int		HistoryLength		{ get { return (m_HistoryLength); } }
		public bool		IsWeeklyTournament	{ get { return (m_IsWeeklyTournament); } }
	}
}
