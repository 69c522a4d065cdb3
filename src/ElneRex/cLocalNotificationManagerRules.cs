using UnityEngine;

namespace ElneRex
{
	// When the custom "allow notifications?" request may be shown, from the time since the player was last asked
	public class cLocalNotificationManagerRules : MonoBehaviour
	{
		[Tooltip("Seconds since the last request before the first request may show (the last-asked time starts at 0, so 0 shows it at once)")]
		public int m_iFirstRequestDelay = 0;

		/// <summary>
		/// 3 * 24 * 60 * 60 = 259200 seconds, three days.
		/// </summary>
		[Tooltip("Seconds after a denial before asking again")]
		public int m_iReRequestDelay = 3 * 24 * 60 * 60;

		/// <summary>
		/// Used while never asked; PassRulesForReRequest applies after a denial.
		/// </summary>
		public bool PassRulesForFirstRequest()
		{
			return Main.UserNotificationManager.GetTimeSinceLastAsked() >= m_iFirstRequestDelay;
		}

		public bool PassRulesForReRequest()
		{
			return Main.UserNotificationManager.GetTimeSinceLastAsked() >= m_iReRequestDelay;
		}
	}
}
