/*
 * Turns finger 0's sub-frame touch samples into tap-down, tap-stay, swipe, tap-up and pressure
 * callbacks on a single registered IReceiveInput. It also gates its own touch handling and Unity's
 * EventSystem with a bitmask of blockers. Each Update ticks the sub-frame input and runs
 * ProcessTouchInput only when no touch-mask bit is set and a receiver exists. It then clears the
 * per-frame blockers. Press state and the start and end positions persist across frames until an
 * Ended or Canceled sample arrives or ResetInput runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

//----------------------------------
// cInputManager
//----------------------------------
public class cInputManager : MonoBehaviour {

	//Private members
	private bool m_bPressed = false;
	/// <summary>
	/// Set once a swipe has been reported during the current press, so IsSwipe stays false for the
	/// rest of that press; cleared on tap up or ResetInput.
	/// </summary>
	private bool m_bSwiped = false;
	/// <summary>
	/// Threshold for IsSwipe, set by RegisterInputReceiver; while it is 0, the first pressed sample
	/// already counts as a swipe because any length is &gt;= 0.
	/// </summary>
	private float m_fSwipeMinimumLength = 0.0f;
    [HideInInspector]
    public IReceiveInput m_InputReceiver;
    private EventSystem m_EventSystem;
    private StandaloneInputModule m_InputModule;

    //Constants
    private const int msc_TouchInputMask = 0x0000ffff;
    /// <summary>
    /// Bits 0-7 and 16-23: AdFramework, Tutorial, Purchasing and GameEventSystem disable the
    /// EventSystem; GameTouchInput and TouchInputNextFrame leave it running.
    /// </summary>
    private const int msc_EventSystemMask = 0x00ff00ff;

    //Debug
    private float m_fDebugCooldownTimer = 0.0f;

    //Pressure support on touch screen
    private bool m_bPressureSupported = false;
    [HideInInspector]
    public bool m_bForceTouchDisabled = true;
    private float m_fCurrentTouchPressure = 0.0f;
    private float m_fLastTouchPressure = 0.0f;

    //Accessors
    [HideInInspector]
	public eSwipeDirection m_SwipeDirection = eSwipeDirection.BOTH;
	private Vector2 m_EndPosition			= Vector2.zero;
	private Vector2 m_StartPosition			= Vector2.zero;
    /// <summary>
    /// Bitwise OR of every active InputBlocker value.
    /// </summary>
    private int m_InputBlockers             = 0;
    [Range(0.0f, 1.0f)]
    private float m_fPressureButtonDownThreshold = 0.45f;

	/**
	 * Public enums
	 */
	public enum eSwipeDirection
	{
		HORIZONTAL,
		VERTICAL,
		BOTH,
		/// <summary>
		/// IsSwipe has no case for NONE, so with this setting no swipe is ever reported.
		/// </summary>
		NONE
	}

    /// <summary>
    /// The bit position of each value decides which of the two masks it falls into.
    /// </summary>
    [System.Flags]
    public enum InputBlocker
    {
        None = 0,
        AdFramework = 1 << 0,
        Tutorial = 1 << 1,
        Purchasing = 1 << 2,
        GameTouchInput = 1 << 8,
        TouchInputNextFrame = 1 << 9,
        GameEventSystem = 1 << 16,
    }

	private void Awake()
	{
        m_EventSystem   = GetComponent<EventSystem>();
        m_InputModule   = GetComponent<StandaloneInputModule>();

        m_InputModule.forceModuleActive                 = false;

        m_bPressureSupported = Input.touchPressureSupported; //Because of a bug in 5.2.1 - (Quick fix when found)
        // While this stays false, the pressure branch in ProcessTouchInput never runs and
        // ProcessPressureDown is never called.
        m_bPressureSupported = false; // ^ bug still exists - setting to false for now
        
        Main.InputManager                               = this;
        // Only one touch is tracked; both ProcessTouchInput and IsPressed(ref) read touch index 0.
        Input.multiTouchEnabled                         = false;
	}

    void Start()
    {
        m_bForceTouchDisabled = !Main.SaveDataPlayer.GetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_FORCETOUCH_ENABLED);
    }

    void OnEnable()
    {
        // Drops any press in progress, so a touch that ended while the component was disabled
        // can't leave m_bPressed set.
        ResetInput();
    }

    /// <summary>
    /// Set EventSystem module true/false
    /// </summary>
    void SetEventSystemEnabled(bool bEnabled)
    {
        m_EventSystem.enabled           = bEnabled;
        m_InputModule.enabled           = bEnabled;
    }

    /// <summary>
    /// Get if current handset is 3D touch supported
    /// </summary>
    public bool GetPressureSupported()
    {
        return m_bPressureSupported;
    }

    /// <summary>
    /// Set input blockers to be enabled or disabled
    /// </summary>
    public void SetInputBlockerActive( InputBlocker blocker, bool active = true )
    {
        if(active)
        {
            m_InputBlockers |= (int)blocker;
        }
        else
        {
            m_InputBlockers &= ~(int)blocker;
        }

        // Recomputed from the whole mask, so clearing one blocker keeps the EventSystem off while
        // another event-system bit remains; e.g. clearing Tutorial while AdFramework is set leaves
        // it disabled.
        if ((m_InputBlockers & msc_EventSystemMask) != 0)
        {
            SetEventSystemEnabled(false);
        }
        else
        {
            SetEventSystemEnabled(true);
        }
    }

    public bool IsInputBlockerActive(InputBlocker blocker)
    {
        // True if any bit of the given value is set, so a combined value asks whether any of its
        // blockers is active.
        return (m_InputBlockers & (int)blocker) != 0;
    }

    public bool IsInputBlocked()
    {
        // Counts every blocker, including GameEventSystem, which does not stop touch processing.
        return m_InputBlockers != 0;
    }

	private void Update()
	{
        //Manage debug cooldowns
        if (m_fDebugCooldownTimer > 0.0f)
        {
	        m_fDebugCooldownTimer -= Time.deltaTime;
        }else{
        	m_fDebugCooldownTimer = 0.0f;
        }

        ElneRex.SubFrameInput.Update();

        if ((m_InputBlockers & msc_TouchInputMask) == 0 && m_InputReceiver != null)
        {
            ProcessTouchInput();
        }

        //Cleanup blockers for next frame
        if (m_InputBlockers != 0)
        {
            // The AdFramework blocker clears itself once the ad interface reports inactive, and
            // pending sub-frame touches are cancelled at the same time.
            if ((m_InputBlockers & (int)InputBlocker.AdFramework) != 0 && !Main.AdFrameworkInterface.IsActive())
            {
                m_InputBlockers &= ~(int)InputBlocker.AdFramework;
                ElneRex.SubFrameInput.CancelAllTouches();
            }
            // Cleared on every Update after the touch check, so this blocker suppresses at most
            // one processing pass.
            m_InputBlockers &= ~(int)InputBlocker.TouchInputNextFrame;

            // Turns the EventSystem back on once no event-system bit remains, e.g. after
            // AdFramework was cleared just above.
            if ((m_InputBlockers & msc_EventSystemMask) == 0)
            {
                SetEventSystemEnabled(true);
            }
        }
	}

    /// <summary>
    /// Counts as over UI only when a raycast hit has a Button on itself or a parent; other raycast
    /// targets do not prevent a new press.
    /// </summary>
    bool IsPositionOverUIObject(Vector2 Position)
    {
        bool bOverUI = false;
        if (UnityEngine.EventSystems.EventSystem.current == null)
        {
            return false;
        }

        PointerEventData PointerData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        PointerData.position = Position;

        List<RaycastResult> Results = new List<RaycastResult>();

        UnityEngine.EventSystems.EventSystem.current.RaycastAll(PointerData, Results);
        for (int NumResults = 0; NumResults < Results.Count; ++NumResults)
        {
            if (Results[NumResults].gameObject.GetComponentInParent<UnityEngine.UI.Button>() != null)
            {
                bOverUI = true;
                break;
            }
        }

        return bOverUI;
    }

    bool IsTouchInDeadZone(Vector2 Position)
    {
        // Integer division, e.g. 1920x1080 gives Y1=120 and X1=16: y<120, y>=1800, x<16 or x>=1064
        // are dead.
        int Y1 = Screen.height / 16;
        int X1 = Screen.width / 64;

        if(Position.y < Y1 || (Screen.height - Position.y) <= Y1)
            return true;

         if(Position.x < X1 || (Screen.width - Position.x) <= X1)
            return true;

        return false;
    }

	private void ProcessTouchInput()
	{
        ElneRex.ConciseTouch ConciseTouch;

        if (ElneRex.SubFrameInput.touchCount > 0)
        {
            // Walks every buffered sample of touch 0 from index GetBackTouchCount(0) down to 0,
            // feeding each one through the press state machine in turn.
            for (int currentTouch = ElneRex.SubFrameInput.GetBackTouchCount(0); currentTouch >= 0; --currentTouch)
            {
                ConciseTouch = ElneRex.SubFrameInput.GetTouch(0, currentTouch);
                if (m_bPressed)
                {
					m_EndPosition = ConciseTouch.position;
					if (ConciseTouch.phase == TouchPhase.Ended || ConciseTouch.phase == TouchPhase.Canceled)
					{
						m_bPressed = false;
                        if( m_bPressureSupported )
                        {
                            m_fLastTouchPressure = 0.0f;
                        }
					}
                    else
                    {
                        // Pressure is read from Unity's Input, not from the sub-frame sample.
                        if (m_bPressureSupported && Input.touchCount > 0 && m_bForceTouchDisabled == false)
                        {
                            m_fCurrentTouchPressure = Input.GetTouch(0).pressure / Input.GetTouch(0).maximumPossiblePressure;
                            // Edge-triggered: with threshold 0.45, going 0.3→0.5 fires once; a
                            // later 0.6 does not fire again until pressure drops below the
                            // threshold or the touch is released.
                            if (m_fLastTouchPressure < m_fPressureButtonDownThreshold && m_fCurrentTouchPressure >= m_fPressureButtonDownThreshold)
                            {
                                m_InputReceiver.ProcessPressureDown();
                            }

                            m_fLastTouchPressure = m_fCurrentTouchPressure;
                        }
                    }

					// Checked before the release branch, so a swipe on the final sample is still
					// reported ahead of ProcessTapUp.
					if(IsSwipe())
					{
						m_bSwiped = true;
						m_InputReceiver.ProcessSwipe(m_StartPosition, m_EndPosition);
					}

					if(!m_bPressed)
					{
						m_InputReceiver.ProcessTapUp(m_StartPosition, m_EndPosition);
						m_bSwiped = false;
					}
					else
					{
						m_InputReceiver.ProcessTapStay(m_EndPosition);
					}
				}
				else
				{
					//Check for touch press begin
					if(ConciseTouch.phase == TouchPhase.Began)
					{
                        //Going to let EventSystem handle this for us now
                        //Only care about new touches if they aren't over a UI object
                        if(!IsPositionOverUIObject(ConciseTouch.position) && !IsTouchInDeadZone(ConciseTouch.position))
                        {
                            m_EndPosition = ConciseTouch.position;
                            m_StartPosition = ConciseTouch.position;
                            m_bPressed = true;
                            m_InputReceiver.ProcessTapDown(m_StartPosition);
                        }
					}else{
						// Any other phase while not pressed, such as a touch that began over a
						// Button, clears the state.
						ResetInput();
					}
				}
			}
		}
	}

	/**
	 * IsSwipe
	 */
	private bool IsSwipe()
	{
		bool bIsSwipe = false;
    	if(!m_bSwiped)
    	{
			switch(m_SwipeDirection)
			{
				case eSwipeDirection.HORIZONTAL:
				{
					float fXChange = 	Mathf.Abs(m_EndPosition.x - m_StartPosition.x);
					bIsSwipe = fXChange >= m_fSwipeMinimumLength;
					break;
				}
				case eSwipeDirection.VERTICAL:
				{
					float fYChange = 	Mathf.Abs(m_EndPosition.y - m_StartPosition.y);
					bIsSwipe = fYChange >= m_fSwipeMinimumLength;
					break;
				}
				case eSwipeDirection.BOTH:
				{
					Vector2 vLengthVector = m_EndPosition - m_StartPosition;
					float fLength = (vLengthVector).magnitude;
					bIsSwipe = fLength >= m_fSwipeMinimumLength;
					break;
				}
			}
    	}

    	return bIsSwipe;
	}


    public void ResetAllInput()
    {
        // Disabling and then re-enabling both components before clearing the local press state.
        m_InputModule.enabled = false;
        m_EventSystem.enabled = false;

        m_InputModule.enabled = true;
        m_EventSystem.enabled = true;

        ResetInput();
    }

	public void ResetInput()
	{
		m_bPressed		= false;
		m_bSwiped		= false;
		m_StartPosition	= Vector3.zero;
		m_EndPosition 	= m_StartPosition;
	}

	//Accessors
	public bool IsPressed()
	{
		return m_bPressed;
	}

	public bool HasSwiped()
	{
		return m_bSwiped;
	}

	public bool IsPressed(ref Vector2 position, bool bTouchBegan)
	{
		// Bypasses the sub-frame buffer and the receiver, but honours the same touch blockers.
		if ((m_InputBlockers & msc_TouchInputMask) == 0 && Input.touchCount > 0)
		{
            Touch   CurrentTouch = Input.GetTouch(0);

            if ((bTouchBegan == true && CurrentTouch.phase == TouchPhase.Began) ||
                (bTouchBegan == false && CurrentTouch.phase == TouchPhase.Ended))
			{
				position.x = CurrentTouch.position.x;
				position.y = CurrentTouch.position.y;
				return true;
			}
		}
		return false;
	}

    /**
     * Registration
     */
    public void RegisterInputReceiver(IReceiveInput receiver, bool bReceive)
    {
        if (bReceive)
        {
            m_InputReceiver = receiver;
            m_fSwipeMinimumLength = m_InputReceiver.GetMinimumSwipeLength();
            // Scales the receiver's length by the DPI ratio, e.g. 50 at twice the default DPI
            // becomes 100.
            m_fSwipeMinimumLength *= ElneRex.EffectiveDPI.Value / ElneRex.EffectiveDPI.msc_fDefaultDPI;
        }
        else if(m_InputReceiver == receiver) //Got to make sure we haven't registered another receiver previously
        {
            m_InputReceiver = null;
        }
    }
}
