/*
 * Drives the in-game HUD. A score line eases toward the stack's summit height and is placed on
 * screen by projecting that height through the main camera, and a distance label shows the same
 * height. It also runs a challenge countdown, a pooled next-piece preview and a wind indicator.
 * Other game code pushes new targets through ReachedNewSummit, CameraPositionUpdated and
 * RefreshNextStackablePreview, and Update smooths toward them each frame.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class cHUDScreen : MonoBehaviour, IAwake
{
 	// Public variables
 	public RectTransform m_ScorelineHolder;
 	 	
 	// Private variables
    private float		m_fScoreMovementSpeed = 2f;
 	/// <summary>
 	/// Read once in Awake and not refreshed; the viewport y (0 to 1) is multiplied by it to get the
 	/// score line's anchored y.
 	/// </summary>
 	private float 		m_fCanvasHeight;
    /// <summary>
    /// World point whose y is the smoothed score height; only y is ever written here, so x and z
    /// keep whatever they hold.
    /// </summary>
    public Vector3 m_CurrentScorePosition;
    private Vector3 	m_TargetScorePosition;
 	private Vector3 	m_CurrentScoreUIPosition;

	// Public Variables
	public TextMeshProUGUI	m_ScoreText;

	public TextMeshProUGUI	m_TimeText;

	public ParticleSystem	m_HighscoreSurpassedParticles;

	// Next CAT Preview
	public RectTransform		m_NextStackablePreviewHolder;
	private cStackablePreview	m_CurrentStackablePreview;

	public GameObject			m_WindArrow_Left;
	public GameObject			m_WindArrow_Right;

	public TextMeshProUGUI		m_WindText;
	
	public bool 				m_bShowDebugOptions;
	public GameObject			m_DebugObjectHolder;

	public Image				m_SwapBubbleImage;


	// Interface IAwake
	public void OnAwake()
	{
		Main.HUDScreen = this;
		m_DebugObjectHolder.SetActive(m_bShowDebugOptions);
	}
	
	[DebugMenuMethod("Cheats", "Toggle Debug game options", eDebugMenuType.ACTION)]
	public void ToggleDebugOptons()
	{
		m_bShowDebugOptions = !m_bShowDebugOptions;
		m_DebugObjectHolder.SetActive(m_bShowDebugOptions);
	}
	
	// Awake
	void Awake () 
 	{
 		m_fCanvasHeight = Main.UIManager.GetCanvasHeight();
 	}
	
	// OnEnable
	void OnEnable()
	{
		// Starts exactly at the summit so the line doesn't slide in from a stale height when the
		// HUD is re-enabled.
		m_TargetScorePosition.y = Main.CatStacker.m_StackSummit.y;
		
		m_CurrentScorePosition.y = m_TargetScorePosition.y;
		UpdateScorelinePosition();
		m_HighscoreSurpassedParticles.gameObject.SetActive(false);
		// The rotate hint shows only when RunsWithoutRotating is 3 or more.
		Main.CatStacker.m_RotateHint.SetActive(Main.SaveDataPlayer.RunsWithoutRotating > 2);
	}
	
	public void RotatedStackable() 
	{
		if(Main.CatStacker.m_RotateHint.activeSelf) 
		{
			Main.CatStacker.m_RotateHint.SetActive(false);
		}
	}

	// Called to reach new summit
	public void ReachedNewSummit(float fNewSummit)
	{
		m_TargetScorePosition.y = fNewSummit;
	}
	
	// Called when the camera has been updated
	public void CameraPositionUpdated()
	{
		UpdateScorelinePosition();
	}

	// Update
	void Update () 
 	{
		if (m_CurrentScorePosition.y != m_TargetScorePosition.y)
		{
			// Moves 2 units per second and clamps at the target so it never overshoots; e.g. from
			// 5.0 to 5.3 at 60 fps takes about 9 frames of 0.033.
			if (m_CurrentScorePosition.y < m_TargetScorePosition.y)
			{
				m_CurrentScorePosition.y += m_fScoreMovementSpeed * Time.deltaTime;
				if (m_CurrentScorePosition.y >= m_TargetScorePosition.y)
				{
					m_CurrentScorePosition.y = m_TargetScorePosition.y;
				}
			}
			else if (m_CurrentScorePosition.y > m_TargetScorePosition.y)
			{
				m_CurrentScorePosition.y -= m_fScoreMovementSpeed * Time.deltaTime;
				if (m_CurrentScorePosition.y <= m_TargetScorePosition.y)
				{
					m_CurrentScorePosition.y = m_TargetScorePosition.y;
				}
			}
			
			UpdateScorelinePosition();
		}
		// Update Challenge Time Remaining
		float timeRemaining = Main.ChallengeManager.GetTimeRemainingForChallenge();
		// A negative remaining time hides the label; otherwise it shows whole seconds, 12.6
		// becoming "13s".
		if (timeRemaining < 0)
		{
			m_TimeText.gameObject.SetActive(false);
		}
		else
		{
			m_TimeText.gameObject.SetActive(true);
			m_TimeText.SetText(string.Format("{0}s", Mathf.RoundToInt(timeRemaining)));
		}
	}

	// Called to update the score indicator
	public void SetHasPassedHighScore()
	{
		m_HighscoreSurpassedParticles.gameObject.SetActive(true);
	}
	
	// Called to update the scoreline screen space position
	private void UpdateScorelinePosition()
	{
		m_CurrentScoreUIPosition = m_ScorelineHolder.anchoredPosition;
		// Only y is replaced, keeping the holder's anchored x; e.g. viewport y 0.25 on a 1136-high
		// canvas gives 284.
		m_CurrentScoreUIPosition.y = Main.CameraManager.m_MainCamera.WorldToViewportPoint(m_CurrentScorePosition).y * m_fCanvasHeight;
		m_ScorelineHolder.anchoredPosition = m_CurrentScoreUIPosition;
		{
			string distanceString = ScriptLocalization.UI_General.Distance;
			// The localized text's {0} gets height times the metres multiplier to one decimal,
			// e.g. 3.0 times 2.5 gives "7.5".
			distanceString = distanceString.Replace("{0}", (m_CurrentScorePosition.y * Main.CatStackManager.m_Configuration.m_fScoreMetresMultiplier).ToString("F1"));
			m_ScoreText.SetText(distanceString);
		}
	}
	
	// Called to update the next stackable preview
	public void RefreshNextStackablePreview(int nextStackable, cCatTheme theme)
	{
		// Check if the preview already exists, and if it does remove it from active
		if (m_CurrentStackablePreview != null)
		{
			// Returning the old preview before popping a new one keeps a single preview in the
			// holder.
			Main.Pooling.PushPreview(m_CurrentStackablePreview);
			m_CurrentStackablePreview = null;
		}
		
		// Get the relevant preview
		m_CurrentStackablePreview = Main.Pooling.PopPreview(theme.m_StackableType);
		
		m_CurrentStackablePreview.transform.SetParent(m_NextStackablePreviewHolder);
		// Reset after reparenting so a pooled preview sits centred at unit scale whatever
		// transform it had before.
		m_CurrentStackablePreview.transform.localPosition = Vector3.zero;
		m_CurrentStackablePreview.transform.localScale = Vector3.one;
		
		Vector3 sPreviewRotation = new Vector3();
		sPreviewRotation.z = Main.CatStackManager.m_Configuration.GetStackableStartingRotation(theme.m_StackableType);
		
		m_CurrentStackablePreview.transform.localEulerAngles = sPreviewRotation;
		m_CurrentStackablePreview.m_ShapeTheme.Spawn(theme);
	}

	// Called to set the wind indicator
	public void SetWindIndicator(float fWind)
	{
		m_WindText.gameObject.SetActive(true);
		m_WindText.SetText(fWind.ToString());
		
		// Zero counts as rightward; negative wind shows only the left arrow.
		m_WindArrow_Left.SetActive(fWind < 0);
		m_WindArrow_Right.SetActive(fWind >= 0);
	}
}
