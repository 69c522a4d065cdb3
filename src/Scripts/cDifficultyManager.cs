/*
 * Chooses which stackable shape to spawn next. Start groups the shape types SHAPE_01 to SHAPE_36
 * into one shuffle bag per difficulty value, read from the gameplay configuration.
 * DetermineNextDifficulty then picks a difficulty from two weighting curves. GetNextStackableType
 * draws from that difficulty's bag, drawing again while the result sits in a short cooldown list
 * filled by AddStackableTypeToCooldown. DetermineNextDifficulty must run before the first draw,
 * because the chosen difficulty starts at -1 and no bag has that key; a checkpoint index also
 * steps through the configuration's checkpoint table.
 */
using System.Collections.Generic;
using UnityEngine;

public class cDifficultyManager : MonoBehaviour {

    private cGameplayConfiguration m_GameplayConfig;
    
    /// <summary>
    /// Key is a difficulty value from the configuration and value is a bag of stackable type ids
    /// cast to int; a key exists only for difficulties that some shape uses.
    /// </summary>
    public Dictionary<int, cShuffleBag<int>> m_DifficultyStackables = new Dictionary<int, cShuffleBag<int>>();

    /// <summary>
    /// Turns since difficulty 2 was last picked; this is the input to the difficulty 2 curve, and
    /// it is reset to 0 whenever 2 is chosen.
    /// </summary>
    private int m_nDifficulty2TurnCounter;
    
    private int m_nCheckpointIndex;

    private int m_nNextDifficulty = -1;

    /// <summary>
    /// Most recent types first, with -1 marking an empty slot; only the first m_nCooldownLength
    /// slots are used.
    /// </summary>
    private int[] m_CooldownStackableTypes = new int[4];

    [SerializeField] private int m_nCooldownLength = 3;


    private void Awake() {
        Main.DifficultyManager = this;
    }

    private void Start() {
        m_GameplayConfig = Main.CatStackManager.m_Configuration;
        InitStackableDifficulties();
    }

    public void ResetDifficulty() {
        // Clamps the serialized length so it can never index past the four-slot array.
        m_nCooldownLength = Mathf.Min(m_nCooldownLength, m_CooldownStackableTypes.Length);
        // Empties every active slot with -1, so draws are unrestricted until types are added.
        for (int i = 0; i < m_nCooldownLength; i++) {
            m_CooldownStackableTypes[i] = -1;
        }
        m_nCheckpointIndex = 0;
        m_nDifficulty2TurnCounter = 0;
    }

    private void InitStackableDifficulties() {
        int difficulty = -1;
        // Walks every enum value between SHAPE_01 and SHAPE_36 inclusive.
        for (int i = (int)GameEnums.eStackableType.SHAPE_01; i <= (int)GameEnums.eStackableType.SHAPE_36; i++) {
            difficulty = m_GameplayConfig.GetStackableDifficulty((GameEnums.eStackableType)i);
            // Types whose configured difficulty is -1 are left out of every bag and are only
            // logged.
            if(difficulty != -1) {
                if(m_DifficultyStackables.ContainsKey(difficulty) == false) {
                    m_DifficultyStackables.Add(difficulty, new cShuffleBag<int>());
                }

                m_DifficultyStackables[difficulty].Add(i);
            }
            else {
                Debug.LogError((GameEnums.eStackableType)i + " Difficulty Returned -1. Likely Not Found In List");
            }

        }

    }

    public void DetermineNextDifficulty() {
        // The same random value is tested against both curves. Example: curve 2 gives 0.1 and
        // curve 0 gives 0.5; rand 0.05 picks 2, rand 0.3 picks 0 and rand 0.8 picks 1, so
        // difficulty 0 comes up with probability 0.5 - 0.1 = 0.4.
        float rand = Random.value;
        float value = m_GameplayConfig.m_Difficulty2WeightingOverTurns.Evaluate(m_nDifficulty2TurnCounter);
        if (rand <= value) {
            m_nNextDifficulty = 2;
            m_nDifficulty2TurnCounter = 0;
        }
        else {
            m_nDifficulty2TurnCounter++;
            // Difficulty 0's curve is driven by the stacker's overall turn count, not by this
            // manager's counter.
            value = m_GameplayConfig.m_Difficulty0WeightingOverTurns.Evaluate(Main.CatStacker.m_nTurnCount);
            if (rand <= value) {
                m_nNextDifficulty = 0;
            }
            else {
                m_nNextDifficulty = 1;
            }
        }
    }

    /// <summary>
    /// Inserts the type at the front and shifts each older entry one slot back, carrying the
    /// displaced value along; the first empty slot ends the shift. Example with length 3: [5,7,-1]
    /// plus 9 gives [9,5,7], and adding 2 then gives [2,9,5] with 7 dropped.
    /// </summary>
    public void AddStackableTypeToCooldown(int type) {
        int stackableType = type;
        for(int i = 0; i < m_nCooldownLength; i++) {
            if(m_CooldownStackableTypes[i] == -1) {
                m_CooldownStackableTypes[i] = stackableType;
                break;
            }
            
            int swapType = m_CooldownStackableTypes[i];
            m_CooldownStackableTypes[i] = stackableType;
            stackableType = swapType;
        }

    }

    public int GetNextStackableType() {
        // Throws if DetermineNextDifficulty has not yet picked a difficulty that has a bag.
        GameEnums.eStackableType stackableType = (GameEnums.eStackableType)m_DifficultyStackables[m_nNextDifficulty].GetNext();
        bool usedOnCooldown = false;
        while (true) {
            usedOnCooldown = false;
            // Slots fill from the front, so the first -1 means no later slot is in use.
            for (int i = 0; i < m_nCooldownLength; i++) {
                if (m_CooldownStackableTypes[i] == -1) {
                    break;
                }

                if ((GameEnums.eStackableType)m_CooldownStackableTypes[i] == stackableType) {
                    usedOnCooldown = true;
                }
            }

            // Keeps drawing from the same bag until a type not on cooldown comes out.
            if (usedOnCooldown == true) {
                stackableType = (GameEnums.eStackableType)m_DifficultyStackables[m_nNextDifficulty].GetNext();
            }
            else {
                break;
            }
        }


        return (int)stackableType;
    }

    public Vector2 CheckpointReached() {
        // Advances at most to the last entry, so every later checkpoint returns the final row
        // again.
        if(m_nCheckpointIndex < m_GameplayConfig.m_CheckpointInfo.Length - 1) {
            m_nCheckpointIndex++;
        }

        return m_GameplayConfig.m_CheckpointInfo[m_nCheckpointIndex];
    }

    public Vector2 GetCurrentCheckpoint() {
        return m_GameplayConfig.m_CheckpointInfo[m_nCheckpointIndex];
    }
}
