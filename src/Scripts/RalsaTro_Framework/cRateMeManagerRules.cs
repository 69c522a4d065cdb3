using UnityEngine;

namespace ElneRex
{
	//----------------------------------
	// cRateMeManagerRules
	// Game-side conditions for offering the rate-me dialog (set by the game when the player did well)
	//----------------------------------
	public class cRateMeManagerRules : MonoBehaviour
	{
		private bool m_bHasPassedAdditionalConditions = false;

		public void SetHasPassedAdditionalConditions(bool bPassed)
		{
			m_bHasPassedAdditionalConditions = bPassed;
		}
	}
}
