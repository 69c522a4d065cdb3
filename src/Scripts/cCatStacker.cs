/*
 * Runs one stacking run. Play clears the last run, picks the next cat theme, hangs the first piece
 * at the spawn point and then takes input. A tap moves the hanging piece to the touch's x and
 * releases it with the current wind. When a piece comes to rest, LastStackableAsleep raises the
 * summit, checks the high score and checkpoints, and hangs the next piece. While the tutorial
 * runs, each step accepts only its own gesture. After the run, Update moves the scoring line up
 * over the stack, and the camera passes its movement to the spawn point and the parallax layers.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------
// cCatStacker
// The stack of one run: the hanging piece and the pieces in play, summit, turn count, checkpoints,
// the tutorial steps, scoring line and the background parallax.
// Receives the game touches while a run is on: a tap drops the hanging piece where it ends, a swipe rotates it.
//----------------------------------
public class cCatStacker : MonoBehaviour, IReceiveInput
{
	/// <summary>
	/// The tutorial steps: rotate first, then drop. OFF means no tutorial. GAME_OVER_UNAVAILABLE is
	/// only sent on to the tutorial screen when the tutorial ends.
	/// </summary>
	public enum eFTUEStates
	{
		OFF,
		SWIPE_TO_ROTATE,
		TAP_TO_DROP,
		GAME_OVER_UNAVAILABLE
	}

	#region Attributes
	/// <summary>
	/// The highest point of any piece that came to rest. Only y is changed, and it starts at zero
	/// each run.
	/// </summary>
	[HideInInspector]
	public Vector3 m_StackSummit = Vector3.zero;
	/// <summary>
	/// Counts every piece that came to rest, checkpoint bars included.
	/// </summary>
	[HideInInspector]
	public int m_nTurnCount;

	public GameObject m_RotateHint;

	[Header("Bubble & Lines")]
	public GameObject m_Bubble;
	public GameObject m_HighscoreLine;
	public GameObject m_ChallengeLine;

	[Header("Spawn point, follows the camera")]
	public Transform m_SpawnPoint;

	[Header("Parallax: share of the camera movement each layer follows")]
	public Transform[] m_ParallaxLayers = new Transform[0];
	/// <summary>
	/// Matched to m_ParallaxLayers by index. A layer with no entry gets speed 0 and does not move.
	/// A speed of 0.5 moves its layer 0.5 units for each unit the camera moves.
	/// </summary>
	public float[] m_fParallaxSpeeds = new float[0];
	/// <summary>
	/// Taken once in Awake. These are the positions ResetCatStacker restores and SetEndGameParallax
	/// eases back to.
	/// </summary>
	private Vector3[] m_ParallaxInitialPositions;
	/// <summary>
	/// Filled by SetParallaxFinalPositions and used as the start of the end-game ease.
	/// </summary>
	private Vector3[] m_ParallaxEndGamePositions;

	private Vector3 m_SpawnPointInitialPosition;

	[Header("Input")]
	public float m_fMinimumSwipeLength = 40.0f;

	[Header("Wind: the largest push a piece may get, either way")]
	public float m_fMaxWind = 0.0f;

	/// <summary>
	/// Released pieces in the order they were dropped. Scoring walks this list from index 0.
	/// </summary>
	private List<cStackable> m_ActiveStackables = new List<cStackable>();

	//The piece waiting at the spawn point, and the cat theme that comes after it (the HUD preview)
	private cStackable m_HangingStackable;
	private cCatTheme m_NextCatTheme;
	/// <summary>
	/// Rolled again for each spawned piece and rounded to one decimal.
	/// </summary>
	private float m_fWind;

	/// <summary>
	/// The summit height that makes the next spawn a checkpoint bar. It grows by the difficulty's
	/// step each time a bar comes to rest.
	/// </summary>
	private float m_fNextCheckpointHeight;
	/// <summary>
	/// Set when a cat comes to rest and cleared by the next SpawnNextStackable.
	/// </summary>
	private bool m_bCheckpointDue;
	/// <summary>
	/// Makes the new-high-score signal happen at most once per run.
	/// </summary>
	private bool m_bPassedHighScore;

	//Tutorial
	private eFTUEStates m_eFTUEState;
	/// <summary>
	/// Counts down every frame. Tutorial input is accepted once it reaches zero or less.
	/// </summary>
	private float m_fFTUEInputTimer;
	private int m_nFTUERotates;

	/// <summary>
	/// Stays true after the first swipe until the next reset.
	/// </summary>
	private bool m_bHasRotatedStackable;
	private bool m_bFTUEActive;

	//Scoring line (in score units, as shown on the stack scoring screen)
	private bool m_bTotaling;
	private bool m_bFinishedTotaling;
	/// <summary>
	/// The line's height in score units, capped at the current score.
	/// </summary>
	private float m_fScoringLineProgress;
	/// <summary>
	/// Index of the first piece in m_ActiveStackables that the line has not yet scored.
	/// </summary>
	private int m_nScoredStackables;
	#endregion

	#region Base Methods
	/// <summary>
	/// Stores the start positions before any camera movement shifts them. Every entry in
	/// m_ParallaxLayers must be set.
	/// </summary>
	private void Awake()
	{
		Main.CatStacker = this;

		m_SpawnPointInitialPosition = m_SpawnPoint.position;

		int nLayers = m_ParallaxLayers.Length;
		m_ParallaxInitialPositions = new Vector3[nLayers];
		m_ParallaxEndGamePositions = new Vector3[nLayers];
		for (int i = 0; i < nLayers; i++)
		{
			m_ParallaxInitialPositions[i] = m_ParallaxLayers[i].position;
		}
	}

	private void Update()
	{
		m_fFTUEInputTimer -= Time.deltaTime;

		if (m_bTotaling)
		{
			UpdateScoreTotaling();
		}
	}
	#endregion

	#region Run
	public void ResetCatStacker()
	{
		// Input is turned off first so that no touch acts on half-cleared state.
		Main.InputManager.RegisterInputReceiver(this, false);

		if (m_HangingStackable)
		{
			Main.Pooling.Push(m_HangingStackable);
			m_HangingStackable = null;
		}
		// All pieces go back to the pool, so nothing from the last run stays in the scene.
		for (int i = m_ActiveStackables.Count - 1; i >= 0; i--)
		{
			Main.Pooling.Push(m_ActiveStackables[i]);
		}
		m_ActiveStackables.Clear();

		m_StackSummit = Vector3.zero;
		m_nTurnCount = 0;
		m_bHasRotatedStackable = false;
		m_bCheckpointDue = false;
		m_bPassedHighScore = false;
		m_eFTUEState = eFTUEStates.OFF;
		m_nFTUERotates = 0;
		// Camera deltas have moved the spawn point, so it goes back to its start.
		m_SpawnPoint.position = m_SpawnPointInitialPosition;

		m_bTotaling = false;
		m_bFinishedTotaling = false;
		m_fScoringLineProgress = 0.0f;
		m_nScoredStackables = 0;

		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			m_ParallaxLayers[i].position = m_ParallaxInitialPositions[i];
		}
	}

	public void Play()
	{
		ResetCatStacker();

		// The tutorial runs only until the save data marks it as complete.
		m_bFTUEActive = !Main.SaveDataPlayer.FTUEComplete;
		SetBubbleAndLinesActive(true);
		if (m_HighscoreLine)
		{
			float fHighScore = Main.SaveDataPlayer.GetHighScore();
			m_HighscoreLine.SetActive(fHighScore >= Main.GameConfig.m_nMinHighscoreForMarker);
			// Score units become world height. For example, a high score of 50 with a multiplier
			// of 10 puts the line at y 5.
			m_HighscoreLine.transform.position = new Vector3(0.0f, fHighScore / Main.GameConfig.m_fScoreMetresMultiplier, 0.0f);
		}

		// The checkpoint's x is used as the height step.
		m_fNextCheckpointHeight = Main.DifficultyManager.GetCurrentCheckpoint().x;
		// A theme must be chosen before the spawn, because SpawnNextStackable uses m_NextCatTheme.
		m_NextCatTheme = ChooseNextCatTheme();
		SpawnNextStackable();

		if (m_bFTUEActive)
		{
			SetFTUEState(eFTUEStates.SWIPE_TO_ROTATE);
			Main.AnalyticsManager.LogFTUERotate();
		}

		// Input is turned back on only once the first piece hangs.
		Main.InputManager.RegisterInputReceiver(this, true);
	}

	//The next piece's type comes from the difficulty, its cat from the unlocked themes of that type (the type's own cat while none is unlocked)
	private cCatTheme ChooseNextCatTheme()
	{
		// The difficulty is updated first, then the type is read, then that type is put on
		// cooldown.
		Main.DifficultyManager.DetermineNextDifficulty();
		int nType = Main.DifficultyManager.GetNextStackableType();
		Main.DifficultyManager.AddStackableTypeToCooldown(nType);

		List<int> themeIndexes = Main.ThemeManager.GetAvailableStackableIndexes((GameEnums.eStackableType)nType);
		if (themeIndexes.Count > 0)
		{
			return Main.ThemeManager.GetCatThemeFromIndex(themeIndexes[Random.Range(0, themeIndexes.Count)]);
		}
		return Main.ThemeManager.m_CatThemes.Find(theme => (int)theme.m_StackableType == nType);
	}

	//Readies the piece at the spawn point: a checkpoint bar once the stack has passed the checkpoint height, else the next cat
	private void SpawnNextStackable()
	{
		cStackable stackable;
		if (m_bCheckpointDue)
		{
			m_bCheckpointDue = false;
			stackable = Main.Pooling.Pop(GameEnums.eStackableType.CHECKPOINT);
			stackable.transform.position = m_SpawnPoint.position;
			stackable.transform.localEulerAngles = Vector3.zero;
			// The checkpoint's y is handed to the bar.
			stackable.SpawnCheckpoint(m_NextCatTheme, Main.DifficultyManager.GetCurrentCheckpoint().y);
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.CHECKPOINT_SPAWN);
		}
		else
		{
			stackable = Main.Pooling.Pop(m_NextCatTheme.m_StackableType);
			stackable.transform.position = m_SpawnPoint.position;
			stackable.transform.localEulerAngles = new Vector3(0.0f, 0.0f, Main.GameConfig.GetStackableStartingRotation(m_NextCatTheme.m_StackableType));
			stackable.Spawn(m_NextCatTheme);

			// The following theme is picked right away, so the HUD preview always shows the piece
			// after the hanging one.
			m_NextCatTheme = ChooseNextCatTheme();
			Main.HUDScreen.RefreshNextStackablePreview((int)m_NextCatTheme.m_StackableType, m_NextCatTheme);
		}
		m_HangingStackable = stackable;

		// For example, a roll of 1.23 becomes 12.3, rounds to 12 and ends as 1.2.
		m_fWind = Mathf.Round(Random.Range(-m_fMaxWind, m_fMaxWind) * 10.0f) * 0.1f;
		Main.HUDScreen.SetWindIndicator(m_fWind);
	}

	private void SetFTUEState(eFTUEStates eState)
	{
		m_eFTUEState = eState;
		// Each step change restarts the input delay.
		m_fFTUEInputTimer = Main.GameConfig.m_fFtueInputDelay;
		Main.FTUEScreen.SetFTUEState(eState);
	}

	//While the tutorial runs, only its current step's gesture counts, once its input delay has passed
	private bool IsInputAllowed(eFTUEStates eStep)
	{
		// A piece must be hanging and the run playing. Outside the tutorial any step passes. For
		// example, during SWIPE_TO_ROTATE a tap is refused.
		return Main.CatStackManager.IsPlaying() && m_HangingStackable && (!m_bFTUEActive || (m_eFTUEState == eStep && m_fFTUEInputTimer <= 0.0f));
	}

	//The tutorial's drop has landed: it is done, and the HUD takes over
	private void CompleteFTUE()
	{
		m_bFTUEActive = false;
		Main.SaveDataPlayer.FTUEComplete = true;
		// The completion is saved at once.
		Main.SaveDataManager.SaveGame();

		// The tutorial screen receives GAME_OVER_UNAVAILABLE and then OFF. Each call restarts the
		// input delay.
		SetFTUEState(eFTUEStates.GAME_OVER_UNAVAILABLE);
		SetFTUEState(eFTUEStates.OFF);
	}

	//After a death that did not end the run: the pieces that fell are taken away and play goes on
	public void ContinueCatStacker()
	{
		float fDeathHeight = Main.CameraManager.DeathHeight();
		// The loop walks backwards, so RemoveAt does not skip the entry after a removed piece.
		// Pieces exactly at the death height are removed too.
		for (int i = m_ActiveStackables.Count - 1; i >= 0; i--)
		{
			if (m_ActiveStackables[i].transform.position.y <= fDeathHeight)
			{
				Main.Pooling.Push(m_ActiveStackables[i]);
				m_ActiveStackables.RemoveAt(i);
			}
		}
		// A piece that still hangs is kept. A new one is spawned only when none hangs.
		if (!m_HangingStackable)
		{
			SpawnNextStackable();
		}

		Main.InputManager.RegisterInputReceiver(this, true);
	}

	//Falling is no game over during the tutorial
	public bool AllowDeath()
	{
		return !m_bFTUEActive;
	}

	public void RemoveLastStackable()
	{
		// Does nothing when the list is empty.
		int nLast = m_ActiveStackables.Count - 1;
		if (nLast >= 0)
		{
			Main.Pooling.Push(m_ActiveStackables[nLast]);
			m_ActiveStackables.RemoveAt(nLast);
		}
	}

	public void DisableBubbleAndLines()
	{
		SetBubbleAndLinesActive(false);
	}

	private void SetBubbleAndLinesActive(bool bActive)
	{
		if (m_Bubble) m_Bubble.SetActive(bActive);
		if (m_HighscoreLine) m_HighscoreLine.SetActive(bActive);
		if (m_ChallengeLine) m_ChallengeLine.SetActive(bActive);
	}

	//A piece came to rest on the stack
	public void LastStackableAsleep(cStackable stackable)
	{
		m_nTurnCount++;

		float fHeight = stackable.GetHighestPoint().y;
		// Challenge progress gets the height gained in score units. For example, a summit of 4
		// raised to 4.5 with a multiplier of 10 adds 5.
		if (fHeight > m_StackSummit.y)
		{
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.HEIGHT, (fHeight - m_StackSummit.y) * Main.GameConfig.m_fScoreMetresMultiplier);
			m_StackSummit.y = fHeight;
			Main.HUDScreen.ReachedNewSummit(m_StackSummit.y);
			Main.CameraManager.SetNewTarget(new Vector3(0.0f, m_StackSummit.y, 0.0f));
		}

		float fScore = Main.CatStackManager.GetScore();
		float fHighScore = Main.SaveDataPlayer.GetHighScore();
		// The signal needs a high score above 0, so a player's first run never triggers it.
		if (!m_bPassedHighScore && fHighScore > 0.0f && fScore > fHighScore)
		{
			m_bPassedHighScore = true;
			Main.HUDScreen.SetHasPassedHighScore();
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.NEW_HIGHSCORE);
		}

		if (stackable.m_bIsCheckpoint)
		{
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.CHECKPOINTS_REACHED, 1.0f);
			Main.AnalyticsManager.LogCheckpoint();
			// The bar that came to rest moves the next checkpoint up by the step the difficulty
			// returns.
			m_fNextCheckpointHeight += Main.DifficultyManager.CheckpointReached().x;
		}
		else
		{
			Main.AnalyticsManager.AddSettledCat(stackable);
			// Passes the current score, not a count of 1.
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.STACK_CATS, fScore);
			// The piece's type number is passed as the progress value.
			Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.STACK_DIFFERENT_CATS, (float)stackable.m_StackableType);
			// Types with difficulty 2 also count toward the misc total.
			if (Main.GameConfig.GetStackableDifficulty(stackable.m_StackableType) == 2)
			{
				Main.ChallengeManager.UpdateChallengeProgress(GameEnums.eChallengeTypes.STACK_MISC_TOTAL, fScore);
			}
			// This is checked only when a cat comes to rest, and it takes effect on the next
			// spawn.
			m_bCheckpointDue = m_StackSummit.y >= m_fNextCheckpointHeight;
		}

		// The first piece that comes to rest during the drop step ends the tutorial.
		if (m_bFTUEActive && m_eFTUEState == eFTUEStates.TAP_TO_DROP)
		{
			CompleteFTUE();
		}

		// The next piece hangs only while the run is playing, and only if none hangs already.
		if (Main.CatStackManager.IsPlaying() && !m_HangingStackable)
		{
			SpawnNextStackable();
		}
	}
	#endregion

	#region Queries
	public bool HasRotatedStackable()
	{
		return m_bHasRotatedStackable;
	}

	public int GetActiveStackablesExcludingCheckpoints()
	{
		int nCount = 0;
		for (int i = 0; i < m_ActiveStackables.Count; i++)
		{
			if (!m_ActiveStackables[i].m_bIsCheckpoint)
			{
				nCount++;
			}
		}
		return nCount;
	}

	public float GetHorizontalCentreOfStack()
	{
		// For example, pieces at x -1 and x 3, each 2 wide, span -2 to 4, so the centre is 1.
		if (m_ActiveStackables.Count == 0)
		{
			return 0.0f;
		}

		float fMin = float.MaxValue;
		float fMax = float.MinValue;
		for (int i = 0; i < m_ActiveStackables.Count; i++)
		{
			// Each piece's extent is measured around the x of its highest point.
			float fX = m_ActiveStackables[i].GetHighestPoint().x;
			float fHalfWidth = m_ActiveStackables[i].GetProjectionWidth() * 0.5f;
			fMin = Mathf.Min(fMin, fX - fHalfWidth);
			fMax = Mathf.Max(fMax, fX + fHalfWidth);
		}
		return (fMin + fMax) * 0.5f;
	}
	#endregion

	#region Scoring
	/// <summary>
	/// Update moves the line on from here, so this must be called before the scoring screen reads
	/// progress.
	/// </summary>
	public void StartScoreTotaling()
	{
		m_bTotaling = true;
		m_bFinishedTotaling = false;
		m_fScoringLineProgress = 0.0f;
		m_nScoredStackables = 0;
	}

	private void UpdateScoreTotaling()
	{
		cGameplayConfiguration config = Main.GameConfig;
		float fScore = Main.CatStackManager.GetScore();
		// Higher scores move the line faster, within the configured minimum and maximum speeds.
		float fSpeed = Mathf.Clamp(fScore * config.m_fDesiredResultsScaler, config.m_fResultsLineMinSpeed, config.m_fResultsLineMaxSpeed);

		// The cap lets the line stop exactly at the score.
		m_fScoringLineProgress = Mathf.Min(m_fScoringLineProgress + fSpeed * Time.deltaTime, fScore);

		//Pieces below the line light up, bottom first
		float fLineHeight = m_fScoringLineProgress / config.m_fScoreMetresMultiplier;
		// Starts at the first unscored piece and stops at the first piece above the line. Pieces
		// are scored in drop order, so a lower piece dropped later waits until every piece before
		// it is scored.
		for (int i = m_nScoredStackables; i < m_ActiveStackables.Count; i++)
		{
			if (m_ActiveStackables[i].GetHighestPoint().y > fLineHeight)
			{
				break;
			}
			m_ActiveStackables[i].OnScoringStackable();
			m_nScoredStackables = i + 1;
		}

		// Ends when the line reaches the score. With a score of 0 this happens on the first
		// update.
		if (m_fScoringLineProgress >= fScore)
		{
			m_bTotaling = false;
			m_bFinishedTotaling = true;
			Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCORE_FINAL);
		}
	}

	public float GetScoringLineProgress()
	{
		return m_fScoringLineProgress;
	}

	public bool GetHasFinishedTotaling()
	{
		return m_bFinishedTotaling;
	}

	public void StopResultsParticles()
	{
		for (int i = 0; i < m_ActiveStackables.Count; i++)
		{
			if (m_ActiveStackables[i].m_CollectEffect)
			{
				m_ActiveStackables[i].m_CollectEffect.Stop();
			}
		}
	}
	#endregion

	#region Camera & Parallax
	public void CameraPositionUpdated(Vector3 delta)
	{
		// Keeps the spawn point and the hanging piece at the same place on screen while the camera
		// moves.
		m_SpawnPoint.position += delta;
		if (m_HangingStackable)
		{
			m_HangingStackable.transform.position += delta;
		}
	}

	public void CameraPositionUpdatedBackground(Vector3 delta)
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			// Each layer moves by the camera delta times its speed.
			m_ParallaxLayers[i].position += delta * GetParallaxSpeed(i);
		}
	}

	//End game camera: the layers go back to where the run began
	public void SetParallaxFinalPositions()
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			// Whatever the parallax reached during the run becomes the start of the ease back.
			m_ParallaxEndGamePositions[i] = m_ParallaxLayers[i].position;
		}
	}

	public void SetEndGameParallax(float fProgress)
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			// fProgress 0 gives the end positions and 1 gives the start positions. Vector3.Lerp
			// clamps fProgress to that range.
			m_ParallaxLayers[i].position = Vector3.Lerp(m_ParallaxEndGamePositions[i], m_ParallaxInitialPositions[i], fProgress);
		}
	}

	private float GetParallaxSpeed(int nLayer)
	{
		return (nLayer < m_fParallaxSpeeds.Length) ? m_fParallaxSpeeds[nLayer] : 0.0f;
	}
	#endregion

	#region Sounds
	public void PlayDeathSFX()
	{
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.FAIL);
	}

	public void PlayImpactSFX()
	{
		Main.AudioManager.TryPlayGroupSound(cAudioManager.eGroup.CAT_IMPACT);
	}
	#endregion

	#region IReceiveInput
	public void ProcessTapDown(Vector2 start)
	{
		// Input is reported whenever the run plays, even when the tutorial would refuse the
		// gesture.
		if (Main.CatStackManager.IsPlaying())
		{
			Main.CatStackManager.GameInputReceived();
		}
	}

	public void ProcessTapStay(Vector2 position)
	{
	}

	public void ProcessTapUp(Vector2 start, Vector2 end)
	{
		// A touch that ended a swipe is not a drop.
		if (Main.InputManager.HasSwiped() || !IsInputAllowed(eFTUEStates.TAP_TO_DROP))
		{
			return;
		}

		Vector3 position = m_HangingStackable.transform.position;
		// Only x follows the touch. The piece keeps its height at the spawn point.
		position.x = Main.CameraManager.m_MainCamera.ScreenToWorldPoint(end).x;
		m_HangingStackable.transform.position = position;
		m_HangingStackable.ReleaseStackable(m_fWind);

		// The piece now belongs to the active list. With nothing hanging, the next one spawns when
		// a piece comes to rest.
		m_ActiveStackables.Add(m_HangingStackable);
		m_HangingStackable = null;
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.DROP);
	}

	public void ProcessSwipe(Vector2 start, Vector2 end)
	{
		if (!IsInputAllowed(eFTUEStates.SWIPE_TO_ROTATE))
		{
			return;
		}

		Vector3 angles = m_HangingStackable.transform.localEulerAngles;
		// Only the start and end x are compared. A leftward swipe adds 90 degrees, and any other
		// swipe takes 90 away.
		angles.z += (end.x < start.x) ? 90.0f : -90.0f;
		m_HangingStackable.transform.localEulerAngles = angles;

		m_bHasRotatedStackable = true;
		Main.HUDScreen.RotatedStackable();
		Main.AudioManager.TryPlaySound(cAudioManager.eSound.ROTATE_SHAPE);

		// The counter only goes up while the tutorial is active. Once it reaches the required
		// count, the drop step starts.
		if (m_bFTUEActive && ++m_nFTUERotates >= Main.GameConfig.m_nFTUERotatesRequired)
		{
			SetFTUEState(eFTUEStates.TAP_TO_DROP);
		}
	}

	public void ProcessPressureDown()
	{
	}

	public float GetMinimumSwipeLength()
	{
		return m_fMinimumSwipeLength;
	}
	#endregion
}
