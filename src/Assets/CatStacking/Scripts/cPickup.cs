/*
 * Animates one pickup from a source point: it waits, bursts out to a random nearby point, pauses,
 * then flies along curves to a destination and reports its arrival to Main.PickupManager. Init
 * must supply the shared pickup data before Spawn, because Spawn reads its scales and radius and
 * starts the timeline. LateUpdate then advances a single timer through the eState phases,
 * subtracting each finished phase's length. Kill ends the run, either hiding the object at once or
 * leaving it in DEAD until m_fDeactivateTime passes. Renderers, UI graphics and particle emission
 * are switched only when their cached flags change.
 */
using ElneRex;
using UnityEngine;
using UnityEngine.UI;

public class cPickup : MonoBehaviour
{
    //BIG NOTE: NEVER update m_PickupData.[Members] like changing Curves or ExplodeScale, because they are editor-only values (shared for prefab and instances)
    //Instead, use local members (like m_SourcePosition instead of m_PickupData.m_SourcePosition)
    //Except if bools are used like a counter. like Limited or m_PickupData.m_bLimited = ... makes as sense.


    [HideInInspector]
    public cPickupManager.ePickupDestination	m_PickupDestination;

	[HideInInspector]
	public cPickupManager.ePickupType	m_PickupType;

	[HideInInspector]
	public RectTransform		m_RectTransform;

	public Image 				m_OverwriteImage;

	[HideInInspector]
	public eState				m_State;


	public float			m_RotateSpeed;

	public bool 			m_Rotate;

	Renderer[]				m_Renderers;

	Graphic[]					m_Graphics;

	ParticleSystem.EmissionModule[]		m_Emissions;
	
	/// <summary>
	/// Shared data set by Init and only read here.
	/// </summary>
	cPickupManager.cPickupData 	m_PickupData;

	/// <summary>
	/// World position after Spawn has placed the object, and the start of the explode lerp.
	/// </summary>
	Vector3				m_SourcePosition;

	Vector3				m_ExplodePosition;

	Vector3				m_DestPosition;

	float				m_fDelayTime;

	float				m_fExplodeTime;

	float				m_fWaitTime;

	/// <summary>
	/// m_nPerPickup and m_bFirst are kept only to hand to PickupManager.PickupKilled.
	/// </summary>
	int					m_nPerPickup;

	bool				m_bFirst;

	/// <summary>
	/// m_bVisible and m_bEmitting mirror the last applied state, so SetVisible and SetEmission can
	/// skip redundant loops.
	/// </summary>
	bool 				m_bVisible;

	bool 				m_bEmitting;

	float				m_fTimer;

	/// <summary>
	/// Seconds a killed pickup stays in DEAD before it is deactivated; zero makes Kill deactivate
	/// it immediately.
	/// </summary>
	public float		m_fDeactivateTime;

	void Awake()
	{
		// Passing true includes inactive children, so parts that are hidden now are still switched
		// later.
		m_Renderers = GetComponentsInChildren<Renderer>( true );

		m_Graphics = GetComponentsInChildren<Graphic>( true );

		ParticleSystem[] pParticleSystems = GetComponentsInChildren<ParticleSystem>();

		int iCount = pParticleSystems.Length;

		m_Emissions = new ParticleSystem.EmissionModule[ iCount ];

		for ( int I = 0; I < iCount; ++I )
		{
			m_Emissions[ I ] = pParticleSystems[ I ].emission;
		}	

		m_RectTransform = GetComponent<RectTransform>();

		// Forced calls turn every renderer, graphic and emitter off and make the cached flags
		// agree with them, whatever state the prefab started in.
		SetVisible( false, true );

		SetEmission( false, true );

		// Starts in DEAD and inactive without notifying the manager, so the pickup waits for
		// Spawn.
		Kill( false );	
	}

	void LateUpdate()
	{
		m_fTimer += Time.deltaTime;

		switch ( m_State )
		{
			case eState.DELAY:
			{
				// Leftover time carries into the next phase: with a 0.5 s delay and the timer at
				// 0.52, EXPLODE begins at 0.02. At most one phase boundary is crossed per frame.
				if ( m_fTimer >= m_fDelayTime )
				{		
					m_State = eState.EXPLODE;
						
					m_fTimer -= m_fDelayTime;
				}
			}
		break;
			case eState.EXPLODE:
			{
				if ( m_fTimer < m_fExplodeTime )
				{
					// Example: an explode time of 0.4 and a timer of 0.1 give a factor of 0.25,
					// which the curves map to position and scale.
					float fFactor = Mathf.Clamp01( m_fTimer / m_fExplodeTime );

					float fExplodeMovementFactor = m_PickupData.m_ExplodeMovementCurve.Evaluate( fFactor );

					Vector3 v3Position = Vector3.Lerp( m_SourcePosition, m_ExplodePosition, fExplodeMovementFactor );

					m_RectTransform.position = v3Position;

					float fScaleFactor = m_PickupData.m_ExplodeScaleCurve.Evaluate( fFactor );
					
					float fScale = Mathf.Lerp( m_PickupData.m_StartScale, m_PickupData.m_ExplodeScale, fScaleFactor );

					Vector3 v3LocalScale = new Vector3( fScale, fScale, fScale );

					m_RectTransform.localScale = v3LocalScale;
				}
				else
				{
					// Snaps to the exact end values, so the flight starts from m_ExplodePosition
					// at ExplodeScale even if the last frame stopped short.
					m_RectTransform.localScale = new Vector3( m_PickupData.m_ExplodeScale, m_PickupData.m_ExplodeScale, m_PickupData.m_ExplodeScale ); 

					m_RectTransform.position = m_ExplodePosition;

					m_State = eState.WAIT;

					m_fTimer -= m_fExplodeTime;
				}
			}
		break;
			case eState.WAIT:
			{
				if ( m_fTimer >= m_fWaitTime )
				{
					m_State = eState.FLIGHT;

					m_fTimer -= m_fWaitTime;	
				}
			}
		break;
			case eState.FLIGHT:
			{
				if ( m_fTimer < m_PickupData.m_FlightTime )
				{
					float fFactor = Mathf.Clamp01( m_fTimer / m_PickupData.m_FlightTime );

					//Move Pickup from Explosion Position to DestinationPosition
					float fFlightMovementFactor = m_PickupData.m_FlightMovementCurve.Evaluate( fFactor );
	
					Vector3 v3NewPosition = Vector3.Lerp( m_ExplodePosition, m_DestPosition, fFlightMovementFactor );

					//Bend Pickup on Movementpath. You can swing it left and right with the curve. (BendCurve)
					float fBendFactor = m_PickupData.m_FlightBendCurve.Evaluate( fFactor );

					// The bend value is added straight to world x, so a value of 0.3 shifts the
					// pickup 0.3 units sideways at that point of the flight.
					if ( fBendFactor != 0 )
					{
						v3NewPosition.x += fBendFactor;
					}
					
					m_RectTransform.position = v3NewPosition;
					
					float fScaleFactor = m_PickupData.m_FlightScaleCurve.Evaluate( fFactor );
					
					//Scale Pickup like an ellipse in the wind
					float fScale = Mathf.Lerp( m_PickupData.m_ExplodeScale, m_PickupData.m_FlightScale, fScaleFactor );

					Vector3 v3LocalScale = new Vector3( fScale, fScale, fScale );

					m_RectTransform.localScale = v3LocalScale;
				}
				else
				{
					Kill( true );
				}
			}
		break;
			case eState.DEAD:
			{
				// Only reached when Kill left the object active; Kill reset the timer to zero at
				// that point.
				if (m_fTimer >= m_fDeactivateTime)
				{
					gameObject.SetActive(false);

					SetVisible(false, false);

					SetEmission(false, false);
				}
			}
		break;
		}

		// Relies on the enum order: EXPLODE, WAIT and FLIGHT show the pickup and its particles,
		// DELAY hides them, and DEAD is left alone so a fade-out keeps its visuals until
		// deactivation.
		if ( m_State >= eState.EXPLODE && m_State <= eState.FLIGHT )
		{
			if ( m_Rotate )
			{
				Vector3 localEulerAngles = m_RectTransform.localEulerAngles; 

				localEulerAngles.y += m_RotateSpeed * Time.deltaTime;

				m_RectTransform.localEulerAngles = localEulerAngles;
			}

			SetVisible( true );

			SetEmission( true );
		}
		else if ( m_State != eState.DEAD )
		{
			SetVisible( false );

			SetEmission( false );
		}
	}

	public void Init( cPickupManager.cPickupData pickupData )
	{
		m_PickupData = pickupData;
	}

	public void Spawn( Vector3 sourcePosition, Vector3 destPosition, float fDelayTime, float fExplodeTime, float fWaitTime, int nPerPickup, bool bWorld, bool bFirst )
	{
		// Visuals start hidden; the first LateUpdate in DELAY applies that phase's visibility and
		// emission.
		gameObject.SetActive( true );

		SetVisible( false );

		SetEmission( true );

		Vector3 v3LocalScale = new Vector3( m_PickupData.m_StartScale, m_PickupData.m_StartScale, m_PickupData.m_StartScale );

		m_RectTransform.localScale = v3LocalScale;

		if ( m_Rotate )
		{
			m_RectTransform.localEulerAngles = new Vector3( 0, Random.Range( 0.0f, 360.0f ), 0 );
		}

		// With bWorld, the position is set as anchoredPosition relative to the anchors; otherwise
		// it is set as a world position. Either way, m_SourcePosition is read back in world space.
		if ( bWorld )
		{
			m_RectTransform.anchoredPosition = sourcePosition;
		}
		else
		{
			m_RectTransform.position = sourcePosition;
		}

		m_SourcePosition = m_RectTransform.position;

		m_DestPosition = destPosition;

		// The burst target is a random point within m_ExplodeRadius of the source in x and y; z
		// stays the same.
		Vector2 v2ExplodeOffset = UnityEngine.Random.insideUnitCircle * m_PickupData.m_ExplodeRadius;

		m_ExplodePosition = new Vector3( m_SourcePosition.x + v2ExplodeOffset.x, m_SourcePosition.y + v2ExplodeOffset.y, m_SourcePosition.z );

		m_fDelayTime = fDelayTime;

		m_fExplodeTime = fExplodeTime;

		m_fWaitTime = fWaitTime;

		m_nPerPickup = nPerPickup;

		m_bFirst = bFirst;

		m_State = eState.DELAY;

		m_fTimer = 0.0f;
	}

	public void OverwriteImage(Sprite overwriteSprite)
	{
		// A null image slot or a null sprite leaves the current sprite in place.
		if (m_OverwriteImage != null)
		{
			if(overwriteSprite != null)
			{
				m_OverwriteImage.sprite = overwriteSprite;
			}
		}
	}

	void SetVisible( bool bValue, bool bForce = false )
	{
		if ( m_bVisible != bValue || bForce )
		{
			int iLength = m_Renderers.Length;

			for ( int I = 0; I < iLength; ++I )
			{
				m_Renderers[ I ].enabled = bValue;
			}

			iLength = m_Graphics.Length;

			for ( int I = 0; I < iLength; ++I )
			{
				m_Graphics[ I ].enabled = bValue;
			}

			m_bVisible = bValue;
		}
	}

	void SetEmission( bool bValue, bool bForce = false )
	{
		if ( m_bEmitting != bValue || bForce )
		{
			int iLength = m_Emissions.Length;

			for ( int I = 0; I < iLength; ++I )
			{
				m_Emissions[ I ].enabled = bValue;
			}	

			m_bEmitting = bValue;
		}
	}

	public void Kill( bool bSendEvent )
	{
		if ( bSendEvent )
		{
			Main.PickupManager.PickupKilled( m_PickupDestination, m_PickupType, m_nPerPickup, m_bFirst );
		}

		m_State = eState.DEAD;

		SetEmission( false );

		// keep visible time for animations and fade outs etc
		if (m_fDeactivateTime == 0 || !bSendEvent)
		{
			gameObject.SetActive(false);

			SetVisible(false);
		}
		else
		{
			// The object stays active, and LateUpdate's DEAD case deactivates it after
			// m_fDeactivateTime, counted from here.
			m_fTimer = 0.0f;
		}
	}

	public void WillBeDestroyed()
	{
	}

	public float GetTotalDuration()
	{
		// Length of one run up to Kill, for example 0.2 + 0.4 + 0.1 + 0.8 = 1.5 s; the
		// deactivation delay is not included.
		return ( m_fDelayTime + m_fExplodeTime + m_fWaitTime + m_PickupData.m_FlightTime);
	}
	
	/// <summary>
	/// Order matters because LateUpdate compares states with &gt;= and &lt;=.
	/// </summary>
	public enum eState
	{
		DELAY,

		EXPLODE,

		WAIT,
		
		FLIGHT,

		DEAD
	}
}
