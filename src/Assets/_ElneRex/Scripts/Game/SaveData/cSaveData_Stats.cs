/*
 * Keeps numeric game statistics in two arrays indexed by eStats: a session array that is never
 * serialized and a saved array that persists. Writes always touch the session value and, by
 * default, the saved value too. Session values are cleared after each load and whenever the app
 * resumes from pause, so they measure play since the last start or resume. On delete both arrays
 * are zeroed and the social player's data is reset.
 */
using System;
using UnityEngine;
using ElneRex.SaveData;

[RequireComponent( typeof( cSaveDataManager ) )]
public class cSaveDataComponent_Stats : cSaveDataComponent {
	#region Public Enums
	/// <summary>
	/// Selects which of the two arrays a getter reads.
	/// </summary>
	public enum eStatType {
		THIS_SESSION,
		SAVE_STAT,
	}
	public enum eStats
	{
		BEST_SCORE = 0,
		DISTANCE_STACKED = 1,
		CHALLENGES_COMPLETED = 2,
		GAMES_COMPLETED = 3,
		VIDEOS_WATCHED = 4,
		CONTINUES_TAKEN = 5,
		ITEMS_STACKED = 6,
		XPRO_VIDEOS_WATCHED = 7,
		XPRO_VIDEOS_PRESSED = 8,
		STAT_COUNT
	}
	#endregion

	public cSaveDataComponent_Stats() {
		
	}
	#region Public Methods
	void Awake() {
		Main.SaveDataComponentStats = this;
		// Starts with a zeroed block until the save manager supplies loaded data.
		m_SaveData = new cSaveDataStats();
	}
	public override void ObjectToSaveData( object obj ) {
		m_SaveData = ( cSaveDataStats )obj;
	}
	#endregion

	#region Set/Get
	public cSaveDataStats GetSaveData() { return ( cSaveDataStats )m_SaveData; }
	#endregion
	#region Unity_Functions
	/// <summary>
	/// Unity calls this with false on resume, which clears the session stats.
	/// </summary>
	void OnApplicationPause( bool pauseStatus ) {
		GetSaveData().OnApplicationPause( pauseStatus );
	}
	protected override void BeforeSave() {

	}
	protected override void BeforeDelete() {
		GetSaveData().ResetToDefault();
	}
	protected override void AfterLoad() {
		GetSaveData().FixSaveData();
		GetSaveData().ResetThisSessionStats();
	}
	protected override void AfterDelete() {
		if( Main.SocialPlayerManager != null )
		{
			Main.SocialPlayerManager.GetMe().ResetAllData();
		}
	}
	#endregion

	#region Protected Classes
	[Serializable]
	public class cSaveDataStats : cSaveDataComponent.cSaveData {
		private const int m_NumStats = 50;

		/// <summary>
		/// Without SerializeField this array is left out of saved data.
		/// </summary>
		private float[] m_ThisSessionStats = new float[m_NumStats];
		[SerializeField] private float[] m_SaveStats = new float[m_NumStats];

		public cSaveDataStats() {
			ResetToDefault();
		}
		public void ResetToDefault() {
			for( int i = 0; i < m_NumStats; i++ ) {
				m_SaveStats[i] = 0; // reset the stats
				m_ThisSessionStats[i] = 0;
			}
		}
		public void FixSaveData() {

		}
		public void OnApplicationPause( bool pauseStatus ) {
			if( !pauseStatus ) {
				ResetThisSessionStats();
			}
		}
		#region Public Functions
		public void ResetThisSessionStats() {
			for( int i = 0; i < m_NumStats; i++ ) {
				m_ThisSessionStats[i] = 0;
			}
		}

		/// <summary>
		/// Resubmits completed achievements when that component exists, then adds one finished game
		/// and the current score to distance stacked.
		/// </summary>
		public void CheckAchievements() {
			cSaveDataComponent_Achievements achievementsManager = Main.SaveDataComponentAchievements;
			if( achievementsManager != null ) {
				// basually so we see the progress
				achievementsManager.ResubmitCompletedAchievements();
			}

			IncreaseStat( eStats.GAMES_COMPLETED, 1 );
			IncreaseStat( eStats.DISTANCE_STACKED, Main.CatStackManager.GetScore() );
		}
		/// <summary>
		/// Reads saved stats by default; the float is truncated, so 2.9 reads as 2.
		/// </summary>
		public int GetStatAsInt( eStats stat, eStatType statType = eStatType.SAVE_STAT ) {
			switch( statType ) {
				case eStatType.THIS_SESSION:
					return ( int )m_ThisSessionStats[( int )stat];
				case eStatType.SAVE_STAT:
					return ( int )m_SaveStats[( int )stat];
				default:
					Debug.LogError( "Trying to access an undefined stat: " + ( int )stat );
					break;
			}
			return 0;
		}
		public float GetStatAsFloat( eStats stat, eStatType statType = eStatType.SAVE_STAT ) {
			switch( statType ) {
				case eStatType.THIS_SESSION:
					return m_ThisSessionStats[( int )stat];
				case eStatType.SAVE_STAT:
					return m_SaveStats[( int )stat];
				default:
					Debug.LogError( "Trying to access an undefined stat: " + ( int )stat );
					break;
			}
			return 0;
		}
		public void SetStat( eStats stat, float value, bool bOverwriteSaveData = true ) {
			// Only the upper bound is checked: the arrays have 50 slots, but only enum values
			// below STAT_COUNT are accepted.
			if( stat >= eStats.STAT_COUNT ) {
				Debug.LogError( "Trying to access an out of bounds stat" );
				return;
			}

			m_ThisSessionStats[( int )stat] = value;
			if( bOverwriteSaveData ) {
				m_SaveStats[( int )stat] = value;
			}
		}
		/// <summary>
		/// Needs an explicit third argument; without one, an int value resolves to the float
		/// overload.
		/// </summary>
		public void SetStat( eStats stat, int value, bool overwriteSaveData ) {
			SetStat( stat, ( float )value, overwriteSaveData );
		}

		public void IncreaseStat( eStats stat, float increaseValue, bool overwriteSaveData = true ) {
			if( stat >= eStats.STAT_COUNT ) {
				Debug.LogError( "Trying to access an out of bounds stat" );
				return;
			}

			m_ThisSessionStats[( int )stat] += increaseValue;
			if( overwriteSaveData ) {
				m_SaveStats[( int )stat] += increaseValue;
			}
		}
		/// <summary>
		/// The default of 1 makes IncreaseStat(stat) count one occurrence.
		/// </summary>
		public void IncreaseStat( eStats stat, int increaseValue = 1, bool overwriteSaveData = true ) {
			IncreaseStat( stat, ( float )increaseValue, overwriteSaveData );
		}
		#endregion
	}
	#endregion
}
