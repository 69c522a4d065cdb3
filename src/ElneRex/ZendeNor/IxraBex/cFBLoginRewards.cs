using UnityEngine;

namespace ElneRex.ZendeNor.IxraBex
{
	// Rewards for logging in with Facebook, given by cFacebookManager once the login has settled.
	// The game says how many rewards are due with SetRewardCount; override per game for other rewards.
	public class cFBLoginRewards : MonoBehaviour
	{
		[Tooltip ("The store item each reward gives")]
		public string	m_RewardItemID				= "currency_coins";

		[Tooltip ("How many of the item one reward gives")]
		public int		m_RewardAmount				= 10;

		[Tooltip ("How many of the item one reward gives on the first ever login")]
		public int		m_FirstTimeRewardAmount		= 20;

		protected int	m_nRewardCount				= 0;

		public virtual void SetRewardCount (int rewardCount)
		{
			// Negative counts clamp to 0, so ShouldRequestRewards and HaveRewardsBeenProcessed
			// never see a value below zero.
			m_nRewardCount = Mathf.Max (0, rewardCount);
		}

		public virtual bool ShouldRequestRewards ()
		{
			return (m_nRewardCount > 0);
		}

		public virtual void GiveReward (bool firstTimeLogin)
		{
			// Example: 3 rewards on a first login with the defaults give 3 * 20 = 60 of the item.
			int amount = m_nRewardCount * (firstTimeLogin ? m_FirstTimeRewardAmount : m_RewardAmount);
			// The count is cleared before giving, so a call with no store manager still marks the
			// rewards processed and they are never given twice.
			m_nRewardCount = 0;

			if (amount > 0 && Main.FatStoreManager != null)
			{
				Main.FatStoreManager.GiveItemForFree (m_RewardItemID, amount, "FacebookLogin");
			}
		}

		public virtual bool HaveRewardsBeenProcessed ()
		{
			return (m_nRewardCount == 0);
		}
	}
}
