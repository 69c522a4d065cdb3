/*
 * Tracks achievement progress as percentages in a serializable save block and sends changes to the
 * native social agent. SetAchievementProgress scales a value, stores it and marks its slot dirty.
 * SubmitAchievements sends only the dirty slots and clears their marks.
 * ResubmitCompletedAchievements sends every stored entry at 100 or more, whatever the marks. Enum
 * values index the ID table, the progress array and the dirty flags, so all three must stay in the
 * same order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.SaveData {
	[RequireComponent( typeof( cSaveDataManager ) )]
	public class cSaveDataComponent_Achievements : cSaveDataComponent {
		#region Collections
		#region Constant Enumerations
		public class cAchievements {
			#region Public Enumerations

			// This enum should mirror the list supplied in const static achievementIDs
			public enum eAchievements {
				ACHIEVEMENT_1 = 0,
				ACHIEVEMENT_2 = 1,
				ACHIEVEMENT_3 = 2,

				ACHIEVEMENT_COUNT
			}
			#endregion
			#region Private Variables 
			//list of achievement ids coresponding to eAchievement enum; should be ordered the same.
			static private string[] achievementIDs_google = {
														"achievement_1_ID",
														"achievement_2_ID",
														"achievement_3_ID",
													  "invalid"  };
			#endregion
			/// <summary>
			/// Returns the shared table itself, so callers index it directly with an enum value
			/// cast to int.
			/// </summary>
			static public string[] achievementIDs {
				get { return achievementIDs_google; }
			}
		}
		#endregion
		#endregion

		#region Public Classes
		[System.Serializable]
		public class cSaveDataAchievements : cSaveDataComponent.cSaveData {
			[SerializeField]
			public float[] m_AchievementProgressData = new float[128];

			public cSaveDataAchievements() {
				for( int i = 0; i < m_AchievementProgressData.Length; ++i ) {
					m_AchievementProgressData[i] = 0;
				}
			}
		}
		#endregion


		#region Private Variables
		/// <summary>
		/// One dirty flag per enum value, held on the component rather than in the save block, so
		/// it is not written out with the progress.
		/// </summary>
		private bool[] m_bAchievementChanged = new bool[( int )cAchievements.eAchievements.ACHIEVEMENT_COUNT];
		#endregion

		#region Public Methods
		public override void ObjectToSaveData( object obj ) {
			m_SaveData = ( cSaveDataAchievements )obj;
		}
		/// <summary>
		/// progress is a fraction: 0.5 is stored as 50, 1.5 clamps to 100 and -0.2 to 0. Returns
		/// true only if the stored value changed. forceSubmit sends every pending change, including
		/// earlier ones, even when this call changed nothing.
		/// </summary>
		public bool SetAchievementProgress( cAchievements.eAchievements achievement, float progress = 1.0f, bool forceSubmit = false ) {

			//clamp to expected max/min values
			progress *= 100;
			if( progress > 100 ) {
				progress = 100;
			}
			if( progress < 0 ) {
				progress = 0;
			}

			bool bChanged = false;
			// Exact float comparison, so repeating the same value leaves the slot clean and queues
			// nothing.
			if( GetSaveData().m_AchievementProgressData[( int )achievement] != progress ) {
				GetSaveData().m_AchievementProgressData[( int )achievement] = progress;
				m_bAchievementChanged[( int )achievement] = true;
				bChanged = true;
			}

			if( forceSubmit ) {
				SubmitAchievements();
			}
			return bChanged;
		}
		public void SubmitAchievements() {

			//gotta book the tables...
			Dictionary<string, double> extractedData = new Dictionary<string, double>();
			cSaveDataAchievements saveData = GetSaveData();
			for( int i = 0, count = m_bAchievementChanged.Length; i < count; ++i ) {
				// Clearing each flag as its entry is copied means a second call with nothing new
				// sends nothing.
				if( m_bAchievementChanged[i] ) {
					extractedData.Add( cAchievements.achievementIDs[i], ( double )saveData.m_AchievementProgressData[i] );
					m_bAchievementChanged[i] = false;
				}
			}

			//send to social network
			if( extractedData.Count > 0 ) {
				// The social call is skipped when nothing is pending.
				ElneRex.ZendeNor.cNativeSocial.Agent.SubmitAchievements( extractedData, true );
			}
		}
		public void ResubmitCompletedAchievements() {
			//gotta book the tables...
			Dictionary<string, double> extractedData = new Dictionary<string, double>();
			cSaveDataAchievements saveData = GetSaveData();

			for( int i = 0, count = cAchievements.achievementIDs.Length; i < count; ++i ) {
				// Only full completions are included; partial progress is left to
				// SubmitAchievements.
				if( saveData.m_AchievementProgressData[i] >= 100 ) {
					extractedData.Add( cAchievements.achievementIDs[i], ( double )saveData.m_AchievementProgressData[i] );
				}
			}

			//send to social network
			if( extractedData.Count > 0 ) {
				ElneRex.ZendeNor.cNativeSocial.Agent.SubmitAchievements( extractedData, true );
			}
		}

		#endregion
		#region Set/Get
		public cSaveDataAchievements GetSaveData() { return ( cSaveDataAchievements )m_SaveData; }
		#endregion
		#region Unity_Functions
		/// <summary>
		/// Creates a fresh zeroed block only when no save data has been assigned yet, so data
		/// already set via ObjectToSaveData is kept.
		/// </summary>
		private void Load() {
			if( GetSaveData() == null ) {
				m_SaveData = new cSaveDataAchievements();
			}
		}
		void Awake() {
			// Registers itself in Main before loading, so other code such as the stats block can
			// reach it.
			Main.SaveDataComponentAchievements = this;
			for( int i = 0; i < m_bAchievementChanged.Length; ++i ) {
				m_bAchievementChanged[i] = false;
			}
			Load();
		}
		#endregion
	}
}
