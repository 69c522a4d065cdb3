using UnityEngine;

namespace ElneRex
{
	//----------------------------------
	// cRateMeManager
	// Owns the rate-me rules (cRateMeManagerRules on the same object); the native rate-me dialog reports back through RefreshGift
	//----------------------------------
	public class cRateMeManager : MonoBehaviour
	{
		private cRateMeManagerRules m_Rules;

		void Awake()
		{
			Main.RateMeManager = this;

			m_Rules = GetComponent<cRateMeManagerRules>();
			if (m_Rules == null)
			{
				m_Rules = gameObject.AddComponent<cRateMeManagerRules>();
			}
		}

		public cRateMeManagerRules GetRateMeRules()
		{
			return m_Rules;
		}

		//Rate-me dialog closed: the conditions that led to it are used up
		public void RefreshGift()
		{
			m_Rules.SetHasPassedAdditionalConditions(false);
		}
	}
}
