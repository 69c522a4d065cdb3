/*
 * Holds the player's persistent profile inside the serializable cSaveDataPlayer: settings flags,
 * high score, free gift timing and wheel state, offer wall gems, cat theme unlocks, XP and level,
 * challenge progress and store ad counters. A component wraps this data, and the save manager
 * loads, saves and deletes it through that component. During Awake the component registers itself
 * in Main before creating the data, because the data reaches the scene's cThemeManager through
 * that registration. After a load it patches the theme list to match the current themes and
 * collects pending offer wall rewards; on delete it restores defaults. Most setters change only
 * memory, while a few save the whole game at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;
using Soomla.Store;

[RequireComponent( typeof( cSaveDataManager ) )]
public class cSaveDataComponent_Player : cSaveDataComponent {
	#region Enumerator
	#region Public Enumerations
	/// <summary>
	/// These values index the serialized settings array, which has 50 slots, so new entries can go
	/// before PLAYER_SETTINGS_COUNT without changing the saved layout.
	/// </summary>
	public enum ePlayerSettings {
		// Shop setting, can only set to true not false - therefore do not put both in
		// SHOP_SETTING
		PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY = 0,

		PLAYER_HAS_DISBLED_AUDIO,
		PLAYER_HAS_ENABLED_REPLAYKIT,
		PLAYER_HAS_LIKED_FB_PAGE,
		PLAYER_HAS_DISBLED_SFX,
		PLAYER_HAS_HAPTIC_DISABLED,
		PLAYER_HAS_FORCETOUCH_ENABLED,
		PLAYER_HAS_BATTERYSAVER_DISABLED,

		PLAYER_SETTINGS_COUNT
	}

	public enum eBoardState {
		LOCKED = 0,
		UNCLAIMED,
		UNLOCKED,
	}
	#endregion
	#endregion

	#region Private Variables
	/// <summary>
	/// The nested save data reads this field through Main.SaveDataComponentPlayer to build its
	/// theme list.
	/// </summary>
	[SerializeField]
	private cThemeManager m_ThemeManager;
	#endregion

	#region Public Methods
	void Awake() {
		Main.SaveDataComponentPlayer = this;
		// This must follow the line above: the constructor calls ResetToDefault, which reads the
		// theme manager via Main.SaveDataComponentPlayer.
		m_SaveData = new cSaveDataPlayer();

		// Routes every market purchase event to onMarketPurchase.
		StoreEvents.OnMarketPurchase += onMarketPurchase;
	}
	void Start() {

	}
	private void ResetData() {
		GetSaveData().ResetToDefault();
	}
	public override void ObjectToSaveData( object obj ) {
		m_SaveData = ( cSaveDataPlayer )obj;
	}
	#endregion
	#region Set/Get
	public cSaveDataPlayer GetSaveData() { return ( cSaveDataPlayer )m_SaveData; }
	#endregion
	#region Protected_Methods
	protected override void BeforeSave() {

	}
	/// <summary>
	/// Runs once loaded data has replaced the default block, so theme entries are reconciled before
	/// anything else.
	/// </summary>
	protected override void AfterLoad() {
		GetSaveData().FixSaveData();
		// Written only once, so the key keeps the local time of the first boot that reached a
		// load.
		if( !PlayerPrefs.HasKey( "FirstBootTime" ) ) {
			PlayerPrefs.SetString( "FirstBootTime", DateTime.Now.ToString() );
		}
		// Handle advertisement rewards
		int adReward = 0;
		int adError = 0;
		// Fetches the reward for the offerwall_gems placement; a positive amount is banked in save
		// data and this component is saved at once.
		Main.AdFrameworkManager.GetLastReward( "offerwall_gems", out adReward, out adError );
		if( adReward > 0 ) {
			GetSaveData().AddOfferWallGems( adReward );
			Main.SaveDataManager.SaveGame( Main.SaveDataComponentPlayer );
		}
	}
	protected override void BeforeDelete() {
		ResetData();
	}
	#endregion

	#region Protected Classes
	[Serializable]
	public class cThemeSaveData {
		// Just intended for a hash comparison for theme swapping
		public bool m_bUnlocked;
		// Count of videos watched towards unlock
		public int m_iVideosWatched;
		// Has the user seen the unlocked theme in the store
		public bool m_bSeenInStore;
		// How the actual theme will be compared
		public int m_iHash;
		/// <summary>
		/// The hash is the CRC32 of the UTF-8 ID, cast to int; m_bSeenInStore keeps its default of
		/// false.
		/// </summary>
		public cThemeSaveData( string ID ) {
			m_bUnlocked = false;
			m_iVideosWatched = 0;
			m_iHash = (int)new ElneRex.Crc32().ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(ID));
		}
	}

	[Serializable]
	public class cSaveDataPlayer : cSaveDataComponent.cSaveData {

		#region Private Variables
		[SerializeField] private float m_HighScore;

		[SerializeField] private string m_FirstSessionTimeStamp;
		[SerializeField] private string m_TimeStamp;

		/// <summary>
		/// -1 means no gift has been given yet; GetLastFreeGiftData shows how that value plays out.
		/// </summary>
		[SerializeField] private int m_LastFreeGiftGiven = -1;
		[SerializeField] private int m_LastFreeGiftIndex = -1;
		[SerializeField] private int m_FreeGiftsRecieved;

		/// <summary>
		/// Fixed at 50 rather than the enum count, which leaves room for new settings.
		/// </summary>
		private const int m_NumPlayerSettings = 50;
		[SerializeField] private bool[] m_PlayerSettings = new bool[m_NumPlayerSettings];

		[SerializeField] private int m_nFreeCoinsThreshold = -1;
		[SerializeField] private int m_nFreeCoinsGameCount;

		[SerializeField] private int m_nOfferWallGems = 0;

		[SerializeField] private int m_iNumberOfFreeGiftWheelSpins;
		[SerializeField] private int m_iNumberOfFreeGiftMultiplierSpins;

		[SerializeField] private int m_iFreeGiftInnerRewardIndex = -1;
		[SerializeField] private int m_iFreeGiftOuterRewardIndex = -1;

		/// <summary>
		/// One entry per cat theme, matched to themes by m_iHash rather than by position.
		/// </summary>
		[SerializeField] private List<cThemeSaveData> m_CatThemeSaves = new List<cThemeSaveData>();


		[SerializeField]
		private int m_nPlayerXP = 0;
		[SerializeField]
		private int m_nPlayerLevel = 1;

		[SerializeField]
		private int m_nXPGiftsToRedeem = 0;

		[SerializeField]
		private cChallengeManager.sCurrentChallenge[] m_Challenges = new cChallengeManager.sCurrentChallenge[1];

		[SerializeField]
		private int[] m_nCooldownChallengeIndexes = new int[16];

		[SerializeField]
		private int m_nChallengesComplete;
		[SerializeField]
		private int m_nTotalChallengesComplete;
		[SerializeField]
		private DateTime m_ChallengeRefreshTime;

		[SerializeField]
		private int m_nStoreAdsLevel = 0;

		[SerializeField]
		private int m_nStoreAdsUnreedemed = 0;

		[SerializeField]
		private int m_nStoreAdsReedemed = 0;

		// Represents unlocks since last rare was given.
		[SerializeField]
		private int m_nSkinUnlocksSinceRare = 0;

		[SerializeField]
		private bool m_bFTUEComplete = false;

		[SerializeField]
		private int m_nRunsWithoutRotating = 0;

		/// <summary>
		/// Resolves through the registered component on every access, so any method that touches
		/// themes needs Main.SaveDataComponentPlayer set.
		/// </summary>
		private cThemeManager m_ThemeManager { get { return Main.SaveDataComponentPlayer.m_ThemeManager; } }
		#endregion

		#region Public Methods
		public cSaveDataPlayer() {
			ResetToDefault();
		}
		/// <summary>
		/// Also runs on delete. It rebuilds the theme entries from the current theme manager, all
		/// of them locked.
		/// </summary>
		public void ResetToDefault() {
			for( int i = 0; i < m_NumPlayerSettings; i++ ) {
				m_PlayerSettings[i] = false;
			}

			m_FirstSessionTimeStamp = null;
			m_TimeStamp = null;

			m_LastFreeGiftGiven = -1;
			m_LastFreeGiftIndex = -1;
			m_FreeGiftsRecieved = 0;

			m_nFreeCoinsThreshold = -1;
			m_nFreeCoinsGameCount = 0;

			m_HighScore = 0;

			m_nOfferWallGems = 0;

			m_iNumberOfFreeGiftWheelSpins = 0;
			m_iNumberOfFreeGiftMultiplierSpins = 0;

			m_iFreeGiftInnerRewardIndex = -1;
			m_iFreeGiftOuterRewardIndex = -1;

			// Reset all theme save data
			m_CatThemeSaves = new List<cThemeSaveData>();

			// Set cat data
			int catSeriesCount = m_ThemeManager.GetCatCount();
			for( int i = 0; i < catSeriesCount; i++ ) {
				m_CatThemeSaves.Add( new cThemeSaveData( m_ThemeManager.m_CatThemes[i].m_sID ) );
			}

			m_nPlayerXP = 0;
			m_nPlayerLevel = 1;
			m_nXPGiftsToRedeem = 0;

			m_nStoreAdsLevel = 0;
			m_nStoreAdsUnreedemed = 0;
			m_nStoreAdsReedemed = 0;

			m_nSkinUnlocksSinceRare = 0;

			// The epoch start lies before any current time.
			m_ChallengeRefreshTime = new DateTime( 1970, 1, 1, 0, 0, 0 );
			m_nChallengesComplete = 0;
			// -1 marks a cooldown slot as empty; all 16 slots are cleared.
			for( int i = 0; i < m_nCooldownChallengeIndexes.Length; ++i ) {
				m_nCooldownChallengeIndexes[i] = -1;
			}

			m_bFTUEComplete = false;

			m_nRunsWithoutRotating = 0;
		}
		/// <summary>
		/// Runs after a load and only repairs when the counts differ. It then appends an entry for
		/// each current theme whose hash has no saved match: saved data with 3 themes and a manager
		/// with 5 gets two new locked entries. Saved entries with no current theme are kept, so the
		/// list can stay longer than the theme count.
		/// </summary>
		public void FixSaveData() {
			// In the event that the user loads save game data without having cat theme save data,
			// reset it - this happens if they had a version prior to introducing themes
			if( m_CatThemeSaves == null ) {
				m_CatThemeSaves = new List<cThemeSaveData>();
			}
			if( m_CatThemeSaves.Count != m_ThemeManager.GetCatCount() ) {
				// Update any new themes that don't already exist
				for( int i = m_ThemeManager.GetCatCount(), j = 0; j < i; j++ ) {
					// Iterate to check and see if it already exists
					bool bDoesExist = false;
					for( int k = 0; k < m_CatThemeSaves.Count; k++ ) {
						if( m_ThemeManager.m_CatThemes[j].m_iHash == m_CatThemeSaves[k].m_iHash ) {
							bDoesExist = true;
							break;
						}
					}
					if( !bDoesExist ) {
						m_CatThemeSaves.Add( new cThemeSaveData( m_ThemeManager.m_CatThemes[j].m_sID ) );
					}
				}
			}
		}
		/// <summary>
		/// Values outside the enum range read as false instead of indexing the array.
		/// </summary>
		public bool GetPlayerSetting( ePlayerSettings playerSetting ) {
			if( playerSetting >= 0 && playerSetting < ePlayerSettings.PLAYER_SETTINGS_COUNT ) {
				return m_PlayerSettings[( int )playerSetting];
			}
			return false;
		}
		/// <summary>
		/// Each valid change triggers a full save; out-of-range values are ignored and save
		/// nothing.
		/// </summary>
		public void SetPlayerSetting( ePlayerSettings playerSetting, bool setting ) {
			if( playerSetting >= 0 && playerSetting < ePlayerSettings.PLAYER_SETTINGS_COUNT ) {
				m_PlayerSettings[( int )playerSetting] = setting;
				Main.SaveDataManager.SaveGame();
			}
		}

		// Free gift
		public void GetLastFreeGiftData( out int lastGivenTime, out int timeSinceLastGift, out int lastGivenIndex ) {
			// Calculate seconds since start of the game (1st Jan 1970)
			DateTime startDate = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			// Whole seconds since the Unix epoch in UTC, held in an int. With the default -1,
			// timeSinceLastGift becomes that count plus one, which is larger than any real
			// interval.
			int secondsSinceStart = ( int )( System.DateTime.UtcNow - startDate ).TotalSeconds;
			// Set the out parameters
			lastGivenTime = m_LastFreeGiftGiven;
			timeSinceLastGift = secondsSinceStart - m_LastFreeGiftGiven;
			lastGivenIndex = m_LastFreeGiftIndex;
		}
		/// <summary>
		/// Records the gift index and the current epoch second, then saves the game.
		/// </summary>
		public void SetLastFreeGiftData( int lastGivenIndex ) {
			m_LastFreeGiftIndex = lastGivenIndex;
			// Calculate seconds since start of the game (1st Jan 1970)
			DateTime startDate = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
			int secondsSinceStart = ( int )( System.DateTime.UtcNow - startDate ).TotalSeconds;
			m_LastFreeGiftGiven = secondsSinceStart;
			Main.SaveDataManager.SaveGame();
		}

		public int GetFreeGiftRecievedCount() {
			return m_FreeGiftsRecieved;
		}
		public void IncreaseFreeGiftRecieved() {
			m_FreeGiftsRecieved++;
		}

		// Number of finished games
		public int GetFreeCoinsGameCount() {
			return m_nFreeCoinsGameCount;
		}
		public void ResetFreeCoinsGameCount() {
			m_nFreeCoinsGameCount = 0;
		}
		public void IncreaseFreeCoinsGameCount() {
			m_nFreeCoinsGameCount++;
		}

		public int GetFreeCoinsThreshold() {
			return m_nFreeCoinsThreshold;
		}
		public void SetFreeCoinsThreshold( int threshold ) {
			m_nFreeCoinsThreshold = threshold;
		}

		// Offer wall
		public void AddOfferWallGems( int nValue ) {
			// Gems accumulate until ConsumeOfferWallGems hands out the total and zeroes it.
			m_nOfferWallGems += nValue;
		}
		public int GetOfferWallGemCount() {
			return m_nOfferWallGems;
		}
		/// <summary>
		/// Returns the banked gems and clears them in one step, so each gem is handed out once.
		/// </summary>
		public int ConsumeOfferWallGems() {
			int nTemp = m_nOfferWallGems;
			m_nOfferWallGems = 0;
			return nTemp;
		}

		/// <summary>
		/// Only a strictly higher score counts. The leaderboard post rounds up and is skipped when
		/// no native social agent is set, but the local high score and the BEST_SCORE stat are
		/// updated either way.
		/// </summary>
		public bool TrySetHighScore( float score ) {
			if( score > m_HighScore ) {
				if( ElneRex.ZendeNor.cNativeSocial.AgentSet ) {
					Main.SocialPlayerManager.UpdateMyScore( Mathf.CeilToInt( score ), "Main", 0, 0 );
				}
				m_HighScore = score;

				Main.SaveDataStats.SetStat( cSaveDataComponent_Stats.eStats.BEST_SCORE, m_HighScore, true );
				return true;
			}
			return false;
		}
		public float GetHighScore() {
			return m_HighScore;
		}
		public void CreateFirstSessionTimeStamp() {
			// Set only once; later calls keep the first stamp.
			if( String.IsNullOrEmpty( m_FirstSessionTimeStamp ) ) {
				m_FirstSessionTimeStamp = DateTime.Now.ToString();
			}
		}
		public string GetFirstSessionTimeStamp() {
			return m_FirstSessionTimeStamp;
		}
		public void CreateTimeStamp() {
			// Overwritten on each call with local time as a culture-formatted string.
			m_TimeStamp = DateTime.Now.ToString();
		}
		public string GetTimeStamp() {
			return m_TimeStamp;
		}
		public int GetNumberOfFreeGiftWheelSpins() {
			return m_iNumberOfFreeGiftWheelSpins;
		}
		public void IncreaseNumberOfFreeGiftWheelSpins() {
			m_iNumberOfFreeGiftWheelSpins++;
		}
		public int GetNumberOfFreeGiftMultiplierSpins() {
			return m_iNumberOfFreeGiftMultiplierSpins;
		}
		public void IncreaseNumberOfFreeGiftMultiplierSpins() {
			m_iNumberOfFreeGiftMultiplierSpins++;
		}

		public int GetFreeGiftInnerRewardIndex() {
			return m_iFreeGiftInnerRewardIndex;
		}
		public int GetFreeGiftOuterRewardIndex() {
			return m_iFreeGiftOuterRewardIndex;
		}
		public void SetFreeGiftRewardInnerIndex( int innerIndex ) {
			m_iFreeGiftInnerRewardIndex = innerIndex;
		}
		public void SetFreeGiftRewardOuterIndex( int outerIndex ) {
			m_iFreeGiftOuterRewardIndex = outerIndex;
		}

		public List<cThemeSaveData> GetCatThemesList() {
			return m_CatThemeSaves;
		}
		/// <summary>
		/// Unlocks the first locked entry whose hash matches; an already unlocked or missing theme
		/// changes nothing.
		/// </summary>
		public void UnlockCatTheme( cCatTheme theme ) {
			// Find the theme
			for( int i = m_CatThemeSaves.Count, j = 0; j < i; j++ ) {
				if( !m_CatThemeSaves[j].m_bUnlocked && m_CatThemeSaves[j].m_iHash == theme.m_iHash ) {
					m_CatThemeSaves[j].m_bUnlocked = true;
					break;
				}
			}
		}
		public void SetCatThemeSeenInStore( cCatTheme theme ) {
			// Find the theme
			for( int i = m_CatThemeSaves.Count, j = 0; j < i; j++ ) {
				if( m_CatThemeSaves[j].m_iHash == theme.m_iHash ) {
					m_CatThemeSaves[j].m_bSeenInStore = true;
					break;
				}
			}
		}
		/// <summary>
		/// Marks only unlocked themes, so themes unlocked later still count as unseen.
		/// </summary>
		public void UpdateCatsSeenInStore() {
			// Set all as seen
			for( int i = m_CatThemeSaves.Count, j = 0; j < i; j++ ) {
				if( m_CatThemeSaves[j].m_bUnlocked ) {
					m_CatThemeSaves[j].m_bSeenInStore = true;
				}
			}
		}
		public bool AnyUnlockedCatsNotSeenInStore() {
			for( int i = m_CatThemeSaves.Count, j = 0; j < i; j++ ) {
				if( m_CatThemeSaves[j].m_bUnlocked && !m_CatThemeSaves[j].m_bSeenInStore ) {
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// The currency methods hold no state: the read returns 0 and the writes do nothing.
		/// </summary>
		public int GetCurrency() {
			return 0;
		}
		public void SetCurrency( int amount ) {
		}
		public void AddCurrency( int amount ) {
		}

		// Player Level
		public int GetXP() {
			return m_nPlayerXP;
		}
		/// <summary>
		/// Spends XP level by level, so the XP left after the loop is progress into the current
		/// level. Say level 1 needs 100, level 2 needs 200 and level 3 needs more than 50. Adding
		/// 350 at level 1 with 0 XP then ends at level 3 with 50 XP and up to two gifts.
		/// </summary>
		public void AddXP( int nXP ) {
			m_nPlayerXP += nXP;

			while( true ) {
				// Work out level from XP
				int nLastLevelXP = Main.CatStackManager.m_Configuration.GetLevelXP( m_nPlayerLevel );
				if( m_nPlayerXP >= nLastLevelXP ) {
					// Gain a level
					m_nPlayerXP -= nLastLevelXP;
					m_nPlayerLevel++;
					// Gain a gift
					AddXPGift();
				} else {
					// No more levels reached
					break;
				}
			}
		}
		public int GetPlayerLevel() {
			return m_nPlayerLevel;
		}
		public bool IsXPGiftAvailable() {
			return m_nXPGiftsToRedeem > 0;
		}
		public int GetXPGiftsAvailable() {
			return m_nXPGiftsToRedeem;
		}
		public void AddXPGift() {
			// only add XP gifts if there's things to unlock
			if( Main.ThemeManager.GetLockedCatCount() > m_nXPGiftsToRedeem ) {
				m_nXPGiftsToRedeem++;
			}
		}
		public void ReedemedXPGift() {

			if( m_nXPGiftsToRedeem <= 0 ) {
				Debug.LogError( "Reedemed unexpected XP gift!" );
			}
			m_nXPGiftsToRedeem--;
		}

		#region Challenge Manager
		public cChallengeManager.sCurrentChallenge[] GetChallenges() {
			return m_Challenges;
		}
		/// <summary>
		/// Exposes the array itself, so writes through the returned reference change saved data.
		/// </summary>
		public int[] CooldownChallengeIndexes { get { return m_nCooldownChallengeIndexes; } set { m_nCooldownChallengeIndexes = value; } }
		public void SetChallenges( cChallengeManager.sCurrentChallenge[] challenges ) {
			m_Challenges = challenges;
		}
		public int GetChallengesComplete() {
			return m_nChallengesComplete;
		}
		public int GetTotalChallengesComplete() {
			return m_nTotalChallengesComplete;
		}
		/// <summary>
		/// Increments both the resettable count and the lifetime total; ResetChallengesComplete
		/// clears only the first.
		/// </summary>
		public void AddChallengesComplete() {
			m_nChallengesComplete++;
			m_nTotalChallengesComplete++;
		}
		/// <summary>
		/// Returns the value of the assignment, which is always 0.
		/// </summary>
		public int ResetChallengesComplete() {
			return m_nChallengesComplete = 0;
		}
		public DateTime GetChallengeRefreshTime() {
			return m_ChallengeRefreshTime;
		}
		/// <summary>
		/// The next refresh is local now plus the configured minutes, so 60 minutes from 14:00
		/// gives 15:00.
		/// </summary>
		public void RefreshChallengeRefreshTime() {
			DateTime currentTime = DateTime.Now;
			m_ChallengeRefreshTime = currentTime.AddMinutes( Main.GameConfig.m_nChallengeRefreshMinutes );
		}
		#endregion

		public int StoreAdsLevel { get { return m_nStoreAdsLevel; } set { m_nStoreAdsLevel = value; } }

		public int StoreAdsUnreedemed { get { return m_nStoreAdsUnreedemed; } set { m_nStoreAdsUnreedemed = value; } }

		public int StoreAdsReedemed { get { return m_nStoreAdsReedemed; } set { m_nStoreAdsReedemed = value; } }

		public int SkinUnlocksSinceRare { get { return m_nSkinUnlocksSinceRare; } set { m_nSkinUnlocksSinceRare = value; } }

		public bool FTUEComplete { get { return m_bFTUEComplete; } set { m_bFTUEComplete = value; } }

		public int RunsWithoutRotating { get { return m_nRunsWithoutRotating; } set { m_nRunsWithoutRotating = value; } }

		#endregion
	}
	#endregion

	#region IAP

	/// <summary>
	/// The check first means the full save inside SetPlayerSetting only runs on the first purchase.
	/// </summary>
	public void onMarketPurchase( PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict ) {

		//no achievments for purchase stuff

		if( !GetSaveData().GetPlayerSetting( ePlayerSettings.PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY ) ) {
			GetSaveData().SetPlayerSetting( ePlayerSettings.PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY, true );
		}
	}
	#endregion
}
