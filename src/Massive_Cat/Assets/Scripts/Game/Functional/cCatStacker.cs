using System.Collections.Generic;
using UnityEngine;

//----------------------------------
// cCatStacker
// The stack of one run: pieces in play, summit, turn count, scoring line and the background parallax.
// Receives the game touches while a run is on.
//----------------------------------
public class cCatStacker : MonoBehaviour, IReceiveInput
{
	public enum eFTUEStates
	{
		OFF,
		SWIPE_TO_ROTATE,
		TAP_TO_DROP,
		GAME_OVER_UNAVAILABLE
	}

	#region Attributes
	[HideInInspector]
	public Vector3 m_StackSummit = Vector3.zero;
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
	public float[] m_fParallaxSpeeds = new float[0];
	private Vector3[] m_ParallaxInitialPositions;
	private Vector3[] m_ParallaxEndGamePositions;

	[Header("Input")]
	public float m_fMinimumSwipeLength = 40.0f;

	private List<cStackable> m_ActiveStackables = new List<cStackable>();

	private bool m_bHasRotatedStackable;
	private bool m_bFTUEActive;

	//Scoring line (in score units, as shown on the stack scoring screen)
	private bool m_bTotaling;
	private bool m_bFinishedTotaling;
	private float m_fScoringLineProgress;
	private int m_nScoredStackables;
	#endregion

	#region Base Methods
	private void Awake()
	{
		Main.CatStacker = this;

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
		if (m_bTotaling)
		{
			UpdateScoreTotaling();
		}
	}
	#endregion

	#region Run
	public void ResetCatStacker()
	{
		Main.InputManager.RegisterInputReceiver(this, false);

		for (int i = m_ActiveStackables.Count - 1; i >= 0; i--)
		{
			Main.Pooling.Push(m_ActiveStackables[i]);
		}
		m_ActiveStackables.Clear();

		m_StackSummit = Vector3.zero;
		m_nTurnCount = 0;
		m_bHasRotatedStackable = false;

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

		m_bFTUEActive = !Main.SaveDataPlayer.FTUEComplete;
		SetBubbleAndLinesActive(true);

		Main.InputManager.RegisterInputReceiver(this, true);
	}

	//After a death that did not end the run: the pieces that fell are taken away and play goes on
	public void ContinueCatStacker()
	{
		float fDeathHeight = Main.CameraManager.DeathHeight();
		for (int i = m_ActiveStackables.Count - 1; i >= 0; i--)
		{
			if (m_ActiveStackables[i].transform.position.y <= fDeathHeight)
			{
				Main.Pooling.Push(m_ActiveStackables[i]);
				m_ActiveStackables.RemoveAt(i);
			}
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
		float fHeight = stackable.GetHighestPoint().y;
		if (fHeight > m_StackSummit.y)
		{
			m_StackSummit.y = fHeight;
			Main.HUDScreen.ReachedNewSummit(m_StackSummit.y);
			Main.CameraManager.SetNewTarget(new Vector3(0.0f, m_StackSummit.y, 0.0f));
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
		if (m_ActiveStackables.Count == 0)
		{
			return 0.0f;
		}

		float fMin = float.MaxValue;
		float fMax = float.MinValue;
		for (int i = 0; i < m_ActiveStackables.Count; i++)
		{
			float fX = m_ActiveStackables[i].GetHighestPoint().x;
			float fHalfWidth = m_ActiveStackables[i].GetProjectionWidth() * 0.5f;
			fMin = Mathf.Min(fMin, fX - fHalfWidth);
			fMax = Mathf.Max(fMax, fX + fHalfWidth);
		}
		return (fMin + fMax) * 0.5f;
	}
	#endregion

	#region Scoring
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
		float fSpeed = Mathf.Clamp(fScore * config.m_fDesiredResultsScaler, config.m_fResultsLineMinSpeed, config.m_fResultsLineMaxSpeed);

		m_fScoringLineProgress = Mathf.Min(m_fScoringLineProgress + fSpeed * Time.deltaTime, fScore);

		//Pieces below the line light up, bottom first
		float fLineHeight = m_fScoringLineProgress / config.m_fScoreMetresMultiplier;
		for (int i = m_nScoredStackables; i < m_ActiveStackables.Count; i++)
		{
			if (m_ActiveStackables[i].GetHighestPoint().y > fLineHeight)
			{
				break;
			}
			m_ActiveStackables[i].OnScoringStackable();
			m_nScoredStackables = i + 1;
		}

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
		if (m_SpawnPoint)
		{
			m_SpawnPoint.position += delta;
		}
	}

	public void CameraPositionUpdatedBackground(Vector3 delta)
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			m_ParallaxLayers[i].position += delta * GetParallaxSpeed(i);
		}
	}

	//End game camera: the layers go back to where the run began
	public void SetParallaxFinalPositions()
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
			m_ParallaxEndGamePositions[i] = m_ParallaxLayers[i].position;
		}
	}

	public void SetEndGameParallax(float fProgress)
	{
		for (int i = 0; i < m_ParallaxLayers.Length; i++)
		{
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
	}

	public void ProcessSwipe(Vector2 start, Vector2 end)
	{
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
