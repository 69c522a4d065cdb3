/*
 * Holds gameplay tuning as a ScriptableObject asset: score wheels, curves for XP, difficulty, skin
 * unlocks and ad watches, checkpoints, physics, retries, results, challenges and FTUE values.
 * Per-stackable settings are stored as a list and found through a dictionary from stackable type
 * to list index, which only Init fills. Init also pushes gravity into the global 2D physics
 * settings and friction into the shared physics material. The stackable getters must therefore run
 * after Init, and a second call to Init throws on the duplicate keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameplayConfiguration", menuName = "ScriptableObjects/GameplayConfiguration", order = 1)]
public class cGameplayConfiguration : ScriptableObject, IRemoteAsset {

    public int[]                                m_iRequiredScoresOnInnerWheel = new int[1];

    public int[]                                m_iRequiredScoresOnMultiplierWheel = new int[1];

    [Header("Stackable Settings")]
    public List<sStackableSetting>              m_StackableSettings;

    [Header("Player XP Levelling")]
    public AnimationCurve                       m_PlayerLevelXPCurve;

    [Header("Checkpoints: Height Increments, Size")]
    public Vector2[]                            m_CheckpointInfo;

    [Header("Difficulty Progression")]
    [Header("2 = Misc Objs. This curve gets evaluated 1st + once successful turn counter gets reset")]
    public AnimationCurve                       m_Difficulty2WeightingOverTurns;
    /// <summary>
    /// Evaluated at the stacker's total turn count and tested with the same random value after
    /// difficulty 2 is rejected. Difficulty 0 follows only when that value is above the difficulty
    /// 2 curve and at or below this one; otherwise difficulty 1 is chosen.
    /// </summary>
    public AnimationCurve                       m_Difficulty0WeightingOverTurns;

    public float                                m_fContinueHighScorePercentage;
    /// <summary>
    /// Scanned in order by GetChallengeTierFromHighscore; the tier is the first index whose
    /// threshold exceeds the score.
    /// </summary>
    public int[]                                m_nChallengeTierHighscoreThresholds;

    public int[]                                m_nFTUEChallenges;

    public cChallengeManager.cChallenge[]       m_Challenges;

    [Header("Skin Unlocks")]
    public AnimationCurve                       m_RareSkinUnlockCurve;

    [Header("Store Ad Watches (End Curve At [Y 0]!!!)")]
    public AnimationCurve                       m_StoreAdWatchCountCurve;

    [Header("Physics Settings")]
    public Vector2                              m_Gravity = new Vector2(0f, -9.81f);
    [Range(0f, 1f)]
    public float                                m_InitialCollisionVelocityDampening = 0.5f;

    public PhysicsMaterial2D                    m_ShapePhysicsMaterial;
    [Range(0f, 1f)]
    public float                                m_fMaterialFriction = 1.0f;

    /// <summary>
    /// Maps a stackable type cast to int to its index in m_StackableSettings; public, but filled
    /// only by Init.
    /// </summary>
    public Dictionary<int, int>                 m_StackableSettingDictionary = new Dictionary<int, int>();

    [Header("Retries & Deaths")]
    public int                                  m_iRetriesPerRun = 1;
    public int                                  m_iRetryCountdownTime = 5;
    [Range(0f, 100f)]
    public float                                m_fRetryOfferedPercentageChance = 50f;


    [Header("Results")]
    public float                                m_fDesiredResultsScaler = 0.5f;
    public float                                m_fResultsLineMinSpeed = 1f;
    public float                                m_fResultsLineMaxSpeed = 5f;

    public float                                m_fHeighScoreScaling = 10f;
    [Range(0f, 100f)]
    public float                                m_iSecondLevelUpPercentage = 10f;

    [Header("Highscore Marker")]
    public int                                  m_nMinHighscoreForMarker = 10;

    [Header("Score")]
    public float                                m_fScoreMetresMultiplier = 1f;

    [Header("Death")]
    public float                                m_fUnitsBelowCameraForDeath = 8f;
    public float                                m_fTakeScreenshotDelay = 2f;

    [Header("Continues")]
    public int                                  m_nContinuesPerRun = 1;
    public int                                  m_nContinueGems = 10;

    [Header("Challenges")]
    public int                                  m_nCompletedRunsBeforeInitialChallenges = 3;
    public int                                  m_nChallengeCountBeforeRefreshRequired = 3;
    public int                                  m_nChallengeRefreshMinutes = 180;
    public int                                  m_nChallengeCooldownLength = 5;
    public float                                  m_fChallengeXpReward_LevelXPMultiplier = 0.1f;

    [Header("FTUE")]
    public float                                m_fFtueInputDelay = 1.5f;
    public int                                  m_nFTUERotatesRequired = 4;

    [Serializable]
    public struct sStackableSetting {

        public GameEnums.eStackableType m_StackableType;

        /// <summary>
        /// The Range attribute gives this int an inspector slider from 0 to 2, matching the three
        /// difficulties the difficulty manager picks from.
        /// </summary>
        [Range(0f, 2f)]
        public int m_nDifficulty;

        public int m_nXP;

        public float m_fStartingRotation;

        public float m_fMass;

        public float m_fGravity;

        public float m_fLinearDrag;

        public float m_fAngularDrag;
    }

    public void Init() {
        // Sets the global Physics2D gravity, which affects every 2D body, not only stackables.
        Physics2D.gravity = m_Gravity;
        for (int i = 0, iMax = m_StackableSettings.Count; i < iMax; i++) {
            // A type listed twice in m_StackableSettings makes Add throw.
            m_StackableSettingDictionary.Add((int)(m_StackableSettings[i].m_StackableType), i);
        }

        // Writes into the shared material asset, so every collider that uses it gets the new
        // friction.
        m_ShapePhysicsMaterial.friction = m_fMaterialFriction;

    }

    /// <summary>
    /// No presence check here, so a type missing from the settings throws KeyNotFoundException from
    /// the dictionary.
    /// </summary>
    public int GetStackableDifficulty(GameEnums.eStackableType type) {
        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_nDifficulty;
    }
    public int GetStackableXP(GameEnums.eStackableType type) {
        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_nXP;
    }
    public float GetStackableStartingRotation(GameEnums.eStackableType type) {
        // Logs the missing type but does not return, so the lookup below still throws for it.
        if (m_StackableSettingDictionary.ContainsKey((int)type) == false) {
            Debug.Log("failed to find " + type);
        }

        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_fStartingRotation;
    }
    public float GetStackableMass(GameEnums.eStackableType type) {
        if (m_StackableSettingDictionary.ContainsKey((int)type) == false) {
            Debug.Log("failed to find " + type);
        }

        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_fMass;
    }
    public float GetStackableGravity(GameEnums.eStackableType type) {
        if (m_StackableSettingDictionary.ContainsKey((int)type) == false) {
            Debug.Log("failed to find " + type);
        }

        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_fGravity;
    }
    public float GetStackableLinearDrag(GameEnums.eStackableType type) {
        if (m_StackableSettingDictionary.ContainsKey((int)type) == false) {
            Debug.Log("failed to find " + type);
        }

        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_fLinearDrag;
    }
    public float GetStackableAngularDrag(GameEnums.eStackableType type) {
        if (m_StackableSettingDictionary.ContainsKey((int)type) == false) {
            Debug.Log("failed to find " + type);
        }

        return m_StackableSettings[m_StackableSettingDictionary[(int)type]].m_fAngularDrag;
    }

    public int GetLevelXP(int nLevel) {
        // The cast truncates the curve value toward zero, so 149.9 XP becomes 149.
        return (int)m_PlayerLevelXPCurve.Evaluate(nLevel);
    }

    /// <summary>
    /// Example with thresholds [100, 500, 1000]: a score of 50 gives 0, 300 gives 1, 999 gives 2,
    /// and 2000 also gives 2 because scores past the last threshold fall back to the last index. An
    /// empty array returns -1.
    /// </summary>
    public int GetChallengeTierFromHighscore(float fHighscore) {
        int maxTierCount = m_nChallengeTierHighscoreThresholds.Length;
        for(int i = 0; i < maxTierCount; ++i) {
            if (fHighscore < m_nChallengeTierHighscoreThresholds[i]) {
                return i;
            }
        }

        return maxTierCount - 1;
    }
}
