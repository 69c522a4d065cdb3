/*
 * Holds the challenge manager's shared state: the active challenge slots loaded from player save
 * data, the configured challenge definitions, a shuffle bag of candidate challenge indexes,
 * per-shape flags for the different-cats challenge, and fields that carry XP reward values between
 * two UI calls. Awake registers the instance on Main. Start reads the gameplay configuration and
 * the saved slots. If the first slot has a zero quantity it wipes all slots, so they start empty
 * until generation fills them. The other parts of this class generate, progress, reset and reward
 * these same slots.
 */
using System.Collections.Generic;
using GameEnums;
using System;
using I2.Loc;
using Scripts.Cat;
using UnityEngine;


public partial class cChallengeManager : MonoBehaviour
{
    /// <summary>
    /// One active challenge slot. m_nChallengeIndex points into the configuration's m_Challenges
    /// array, and -1 marks an empty slot. What x and y of the quantity mean depends on the type:
    /// HEIGHT_IN_ROW uses x as a height and y as a number of runs, while STACK_CATS_UNDER_HEIGHT
    /// uses x as a count and y as a height ceiling.
    /// </summary>
    [Serializable]
    public struct sCurrentChallenge
    {
        public int m_nChallengeIndex;
        public eChallengeTypes m_eChallengeType;
        public Point2 m_nChallengeQuantity;

        /// <summary>
        /// A double because float payloads such as heights are added to it. Depending on the type
        /// it is either a running count or the latest height, which overwrites the previous value.
        /// </summary>
        public double m_nChallengeProgress;
        public bool m_bChallengeComplete;
    }

    /// <summary>
    /// A configured challenge definition. Its quantities are rolled into a slot's
    /// m_nChallengeQuantity when challenges are generated.
    /// </summary>
    [Serializable]
    public class cChallenge
    {
        public eChallengeTypes m_ChallengeType;
        [TermsPopup]
        public string m_ChallengeString;

        /// <summary>
        /// Indexed by the tier that generation derives from the high score. In each entry, X and Y
        /// are ranges whose .x is the lower bound and .y the upper bound.
        /// </summary>
        public sTierQuantities[] m_TierQuantities;
        /// <summary>
        /// Fixed quantities for first-time challenges. Only the .x of each range is used, and
        /// having both .x values at zero counts as undefined.
        /// </summary>
        public sTierQuantities m_FTUEQuantity;
        public bool m_bShowProgressBar = true;

        [Serializable]
        public struct sTierQuantities
        {
            public Point2 m_Quantity_X;
            public Point2 m_Quantity_Y;
        }

        /// <summary>
        /// Rolls each quantity with the int overload of Random.Range, whose upper bound is
        /// exclusive. For example, an X range of (3, 6) yields 3, 4 or 5. Negative tiers are not
        /// checked.
        /// </summary>
        public Point2 GetQuantity(int nTier, bool bFTUE)
        {
            if (!bFTUE)
            {
                // A tier past the end of the array logs an error and returns (999, 999) instead of
                // throwing.
                if (nTier >= m_TierQuantities.Length)
                {
                    Debug.LogError("Tier " + nTier + " is not defined in " + m_ChallengeType.ToString());
                    return new Point2(999, 999);
                }
        
                return new Point2(UnityEngine.Random.Range(m_TierQuantities[nTier].m_Quantity_X.x, m_TierQuantities[nTier].m_Quantity_X.y),
                                  UnityEngine.Random.Range(m_TierQuantities[nTier].m_Quantity_Y.x, m_TierQuantities[nTier].m_Quantity_Y.y));
            }
            else
            {
                // If the FTUE quantities are undefined, it logs and falls back to the normal
                // random roll for this tier.
                if (m_FTUEQuantity.m_Quantity_X.x == 0 && m_FTUEQuantity.m_Quantity_Y.x == 0)
                {
                    Debug.LogError("FTUE Quantities is not defined in " + m_ChallengeType.ToString());
                    return new Point2(UnityEngine.Random.Range(m_TierQuantities[nTier].m_Quantity_X.x, m_TierQuantities[nTier].m_Quantity_X.y),
                                      UnityEngine.Random.Range(m_TierQuantities[nTier].m_Quantity_Y.x, m_TierQuantities[nTier].m_Quantity_Y.y));
                }
                // FTUE values are deterministic: the lower bound of each range, with no
                // randomness.
                return new Point2(m_FTUEQuantity.m_Quantity_X.x, m_FTUEQuantity.m_Quantity_Y.x);
            }
        }

    }

    /// <summary>
    /// Cleared and refilled with every off-cooldown challenge index each time challenges are
    /// generated.
    /// </summary>
    private cShuffleBag<int> m_AvailableChallengeIndexes = new cShuffleBag<int>();
    private int m_nTotalChallengeCount = 0;
    private bool m_bAdvancedPlayer = false;

    /// <summary>
    /// Replaced in Start by the array from save data. From then on its length sets the number of
    /// slots.
    /// </summary>
    public sCurrentChallenge[] m_CurrentChallenges = new sCurrentChallenge[1];
    public int m_nCurrentChallengeCount = 0;

    /// <summary>
    /// Set once HEIGHT_IN_ROW progress has counted in the current run, so a run can add at most
    /// one. ResetChallengeManager clears it.
    /// </summary>
    private bool m_bHeightInRowAcheivedThisRun = false;

    /// <summary>
    /// Records which shapes have been stacked for STACK_DIFFERENT_CATS. The number of true values
    /// becomes that challenge's progress. The flags are shared by all slots and are cleared when
    /// per-run progress is reset.
    /// </summary>
    public Dictionary<eStackableType, bool> m_StackableChallengeFlagValues = new Dictionary<eStackableType, bool>()
    {
        {eStackableType.SHAPE_01, false },
        {eStackableType.SHAPE_02, false },
        {eStackableType.SHAPE_03, false },
        {eStackableType.SHAPE_04, false },
        {eStackableType.SHAPE_05, false },
        {eStackableType.SHAPE_06, false },
        {eStackableType.SHAPE_07, false },
        {eStackableType.SHAPE_08, false },
        {eStackableType.SHAPE_09, false },
        {eStackableType.SHAPE_10, false },
        {eStackableType.SHAPE_11, false },
        {eStackableType.SHAPE_12, false },
        {eStackableType.SHAPE_13, false },
        {eStackableType.SHAPE_14, false },
        {eStackableType.SHAPE_15, false },
        {eStackableType.SHAPE_16, false },
        {eStackableType.SHAPE_17, false },
        {eStackableType.SHAPE_18, false },
        {eStackableType.SHAPE_19, false },
        {eStackableType.SHAPE_20, false },
        {eStackableType.SHAPE_21, false },
        {eStackableType.SHAPE_22, false },
        {eStackableType.SHAPE_23, false },
        {eStackableType.SHAPE_24, false },
        {eStackableType.SHAPE_25, false },
        {eStackableType.SHAPE_26, false },
        {eStackableType.SHAPE_27, false },
        {eStackableType.SHAPE_28, false },
        {eStackableType.SHAPE_29, false },
        {eStackableType.SHAPE_30, false },
        {eStackableType.SHAPE_31, false },
        {eStackableType.SHAPE_32, false },
        {eStackableType.SHAPE_33, false },
        {eStackableType.SHAPE_34, false },
        {eStackableType.SHAPE_35, false },
        {eStackableType.SHAPE_36, false }
    };

    /// <summary>
    /// Slot indexes of challenges that just completed. UpdateChallengeProgress adds to it and
    /// removes one entry per call.
    /// </summary>
    private Queue<int> m_CompleteChallengePopupIndexes = new Queue<int>();

    private cGameplayConfiguration m_Config;
    
    //UI
    private int m_nChallengeComplete_OldLevel = -1;
    /// <summary>
    /// These three hold -1 when no reward animation is pending. GiveChallengePrizeButton fills them
    /// and IncreaseChallengePrizeRewardBar consumes them.
    /// </summary>
    private int m_nChallengeComplete_OldXP = -1;
    private int m_nChallengeComplete_XPEarned = -1;


    /// <summary>
    /// Unity runs every Awake before any Start, so other scripts can use Main.ChallengeManager in
    /// their own Start.
    /// </summary>
    void Awake()
    {
        Main.ChallengeManager = this;
    }


    void Start()
    {
        m_Config = Main.CatStackManager.m_Configuration;
        // Start then reads slot 0, so the saved array must contain at least one element.
        m_CurrentChallenges = Main.SaveDataPlayer.GetChallenges();
		m_nCurrentChallengeCount = m_CurrentChallenges.Length;

		m_nTotalChallengeCount = m_Config.m_Challenges.Length;
        // A zero x quantity on slot 0 means no challenge was ever rolled, as in a fresh save or
        // after a wipe. WipeChallenges also sets every index to -1, so HasChallenges returns false
        // afterwards.
        if (m_CurrentChallenges[0].m_nChallengeQuantity.x == 0)
        {
            WipeChallenges();
        }
    }
}
