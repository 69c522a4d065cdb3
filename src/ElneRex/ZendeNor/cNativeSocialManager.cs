/*
 * An abstract MonoBehaviour base for platform social managers. It defines the leaderboard scope
 * and status enums, options set in the inspector, and static event callbacks. A subclass calls
 * becomeAgent to register itself with cNativeSocial, which only works if the subclass also
 * implements NativeSocialAgent.
 */
using System;
using UnityEngine;

namespace ElneRex.ZendeNor
{
	public abstract class cNativeSocialManager : MonoBehaviour
	{
		/// <summary>
		/// Protected, so only subclasses can track request progress with it.
		/// </summary>
		protected enum eLeaderboardStatus
		{
			STATE_IDLE,
			STATE_REQUESTING,
			STATE_REQUESTING_GLOBAL
		}

		public enum eLeaderboardPlayerScope
		{
			COLLECTION_FRIENDS_ONLY,
			COLLECTION_GLOBAL
		}

		public enum eLeaderboardTimeScope
		{
			SCOPE_TODAY,
			SCOPE_THIS_WEEK,
			SCORE_ALL_TIME
		}

		[Header("Initialisation Options")]
		public bool m_AutoGetFriends = true;
		public bool m_AutoGetScores = true;

		[Header("Banner Options")]
		public bool m_ShowDefaultAchievementBanners = true;  // server-side banners, for iOS specifically. See GKAchievement.showsCompletionBanner


		[Header("Timeout Options")]
		[Tooltip ("How long till we time out and give up?")]
		public float m_TimeOutPeriod = 30.0f;
		/// <summary>
		/// Protected so subclasses can count it against m_TimeOutPeriod.
		/// </summary>
		protected float m_TimeOutTimer;
		
		
	    // these is what we'll receive from the NativeSocialManager when a success/failure event occurs..
		public static Action OnAuthenticatedSuccess = DummyAction;
		public static Action OnAuthenticatedFailed = DummyAction;
		public static Action OnFirstEverAuthenticatedSuccess = DummyAction;
		public static Action OnSubmitScoreSuccess = DummyAction;
		public static Action OnSubmitScoreFailed = DummyAction;
		public static Action OnAchievementProgressChanged = DummyAction;
		public static Action OnAchievementsResetSuccess = DummyAction;
		public static Action OnAchievementsResetFailed = DummyAction;

		protected cNativeSocialManager()
		{
		}

		/// <summary>
		/// Only one distinct manager may call this; a second one makes cNativeSocial throw.
		/// </summary>
		protected void becomeAgent()
		{
			cNativeSocial.setAgent (this);
		}
		
		/// <summary>
		/// This is the starting value of every static callback above, so invoking one that nobody
		/// has assigned does nothing instead of throwing.
		/// </summary>
		private static void DummyAction() {}
	}
}
