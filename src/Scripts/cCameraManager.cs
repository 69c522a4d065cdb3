/*
 * Moves an orthographic camera up to follow the stack summit and provides the height below which a
 * falling stackable counts as lost. SetNewTarget and ShowEndGameCamera set a start and target
 * position, and Update eases between them along m_MovementCurve. During normal play, each frame's
 * displacement is passed to the stacker and HUD; in the end-game move, the camera zooms out
 * instead and hands over to the TOTAL_HEIGHT state when it finishes. Update also slides a
 * horizontal offset in and out and fades the cloud particles; the results camera overrides
 * movement and fading.
 */
using UnityEngine;

public class cCameraManager : MonoBehaviour
{
    public Camera m_MainCamera;

    private Transform m_Transform;
    /// <summary>
    /// Logical camera position without the horizontal offset; DeathHeight and movement deltas use
    /// this value.
    /// </summary>
    private Vector3 m_Position;
    private Vector3 m_OldPosition;
    private Vector3 m_TargetPosition;
    private float m_fTargetOrthoSize;

    public float m_fMinimumPosition_Y = 3.0f;
    public float m_fMinimumEndGameCameraPosition_Y = 1.5f;
    public float m_fOffsetToSummit = 3.0f;

    private float m_fInitialOrthoSize = 5.0f;
    private float m_fMinimumOrthoSize = 3.0f;

    private bool m_bMoving;
    private bool m_bEndGameCamera;

    public float m_fMovementTime = 2.0f;
    public AnimationCurve m_MovementCurve;
    private float m_fMovementTimer;

    /// <summary>
    /// Default only; Start replaces it with the value from the stack configuration.
    /// </summary>
    private float m_fUnitsBelowCameraForDeath = 8;

    private bool m_bResultsGameCamera = false;

    // PFX //

    public ParticleSystem[] m_CloudParticleSystems;

    ParticleSystem.Particle[] m_CloudParticles;

    ParticleSystem.EmissionModule[] m_CloudEmission;

    Color m_ParticleColor = new Color();

    int m_nCloudParticleSystemCount;

    /// <summary>
    /// m_fAlphaDelta is the change in cloud alpha per second. ResetCamera sets it to 1, so the
    /// clouds fade in from 0 over one second.
    /// </summary>
    float m_fAlpha = 1.0f;
    float m_fAlphaDelta;

    /// <summary>
    /// Blend factor from 0 to 1 for a sideways camera shift of up to 10 units.
    /// </summary>
    float m_fCameraOffset = 1.0f;
    bool m_bCameraOffset = false;
    bool m_bZoomBackIn = false;

    private void Awake()
    {
        Main.CameraManager = this;

        m_Transform = transform;
        m_Position.x = transform.localPosition.x;
        m_Position.z = transform.localPosition.z;
        m_OldPosition = m_Position;
        m_TargetPosition = m_Position;

        m_fInitialOrthoSize = m_MainCamera.orthographicSize;

        m_bCameraOffset = false;
        m_bZoomBackIn = false;
        m_fCameraOffset = 1.0f;
        m_bCameraOffset = true;
        
        ResetCamera(true);
    }

    private void Start()
    {
        // Read in Start rather than Awake, presumably after the stack manager's own Awake has
        // registered it.
        m_fUnitsBelowCameraForDeath = Main.CatStackManager.m_Configuration.m_fUnitsBelowCameraForDeath;

        m_nCloudParticleSystemCount = m_CloudParticleSystems.Length;
        if (m_nCloudParticleSystemCount > 0)
        {
            // One particle buffer, sized from the first system's maxParticles, is shared by every
            // cloud system in UpdatePFX.
            m_CloudParticles = new ParticleSystem.Particle[m_CloudParticleSystems[0].main.maxParticles];
            m_CloudEmission = new ParticleSystem.EmissionModule[m_nCloudParticleSystemCount];
            for (int i = 0; i < m_nCloudParticleSystemCount; i++)
            {
                m_CloudEmission[i] = m_CloudParticleSystems[i].emission;
            }
        }
    }

    /// <summary>
    /// Ends with the target and position both at the start height, so no eased move is pending. For
    /// example, a minimum of 3 and a summit offset of 3 give y = 3. z comes from Awake's copy of
    /// the transform. From Awake it skips OnLevelReturn, so only real resets count as rounds for
    /// the background.
    /// </summary>
    public void ResetCamera(bool fromAwake = false)
    {
        m_TargetPosition.x = 0;
        m_TargetPosition.y = Mathf.Max(m_fMinimumPosition_Y, m_fOffsetToSummit);
        m_Position = m_TargetPosition;
        transform.localPosition = m_Position;

        m_MainCamera.orthographicSize = m_fInitialOrthoSize;

        m_bEndGameCamera = false;
        m_fAlphaDelta = 1.0f;
        m_bZoomBackIn = false;
        m_bResultsGameCamera = false;

        if (!fromAwake && Main.BackgroundManager)
        {
            Main.BackgroundManager.OnLevelReturn();
        }
    }

    /// <summary>
    /// Keeps the camera a fixed offset above the given point. Y only ever rises here: a target at y
    /// = 2 with offset 3 asks for 5, which is ignored if the target is already 6. Easing restarts
    /// from the current position.
    /// </summary>
    public void SetNewTarget(Vector3 newTarget)
    {
        m_OldPosition = m_Position;
        m_TargetPosition.x = newTarget.x;

        float fTargetY = newTarget.y + m_fOffsetToSummit;
        if (fTargetY > m_TargetPosition.y)
        {
            m_TargetPosition.y = fTargetY;
        }

        m_fMovementTimer = 0.0f;
        m_bMoving = true;
    }

    private void Update()
    {
        float delta = Time.deltaTime * 2;
        // Moves at 2 units of blend per second, so a full slide of 10 units takes half a second.
        m_fCameraOffset = Mathf.Clamp(m_bCameraOffset ? m_fCameraOffset + delta : m_fCameraOffset - delta, 0, 1);
        float offset = 10 * m_fCameraOffset;

        if (m_bResultsGameCamera)
        {
            // Lerping by deltaTime * 5 each frame eases exponentially toward the starting zoom and
            // height. The early return skips cloud fading and target movement while the results
            // view is shown.
            m_MainCamera.orthographicSize = Mathf.Lerp(m_MainCamera.orthographicSize, m_fInitialOrthoSize, Time.deltaTime * 5);

            Vector3 vTarget = new Vector3(offset, Mathf.Max(m_fMinimumPosition_Y, m_fOffsetToSummit), transform.localPosition.z);

            transform.localPosition = Vector3.Lerp(transform.localPosition, vTarget, Time.deltaTime * 5);
            return;
        }
        else
        {
            if (m_fAlphaDelta != 0)
            {
                m_fAlpha = Mathf.Clamp(m_fAlpha + (m_fAlphaDelta * Time.deltaTime), 0.0f, 1.0f);
                UpdatePFX(m_fAlpha);

                if (m_fAlphaDelta > 0 && m_fAlpha == 1)
                {
                    m_fAlphaDelta = 0;
                }
                else if (m_fAlphaDelta < 0 && m_fAlpha == 0)
                {
                    m_fAlphaDelta = 0;
                }
            }
        }

        // When idle, the logical position is still re-applied each frame so the horizontal offset
        // can animate.
        if (!m_bMoving)
        {
            transform.position = m_Position + new Vector3(offset, 0, 0);

            if (m_bZoomBackIn)
            {
                m_MainCamera.orthographicSize = Mathf.Lerp(m_MainCamera.orthographicSize, m_fInitialOrthoSize, Time.deltaTime);
            }
            return;
        }

        Vector3 oldPosition = m_Position;

        m_fMovementTimer += Time.deltaTime;
        // The timer is normalised by m_fMovementTime and shaped by the curve; the move ends only
        // when the curve returns exactly 1.
        float fProgress = m_MovementCurve.Evaluate(m_fMovementTimer / m_fMovementTime);
        m_Position = Vector3.Lerp(m_OldPosition, m_TargetPosition, fProgress);
        transform.localPosition = m_Position + new Vector3(offset, 0, 0);

        // Per-frame displacement of the logical position, so parallax layers can shift by the same
        // amount.
        Vector3 delta2 = m_Position - oldPosition;
        if (!m_bEndGameCamera)
        {
            Main.CatStacker.CameraPositionUpdated(delta2);
            Main.CatStacker.CameraPositionUpdatedBackground(delta2);
            Main.HUDScreen.CameraPositionUpdated();
        }
        else
        {
            // The end-game move drives parallax, zoom and cloud fade from the same curve progress.
            // The clouds fade out as the zoom completes.
            Main.CatStacker.SetEndGameParallax(fProgress);

            m_MainCamera.orthographicSize = Mathf.Lerp(m_fInitialOrthoSize, m_fTargetOrthoSize, fProgress);

            UpdatePFX(1.0f - fProgress);
        }

        if (fProgress == 1)
        {
            m_bMoving = false;

            if (m_bEndGameCamera)
            {
                Main.CatStackManager.SetState(cCatStackManager.eState.TOTAL_HEIGHT);
            }
        }
    }

    /// <summary>
    /// Uses the logical position, not the offset transform. For example, y = 7 with 8 units gives a
    /// death line at -1.
    /// </summary>
    public float DeathHeight()
    {
        return m_Position.y - m_fUnitsBelowCameraForDeath;
    }

    public void ShowEndGameCamera(float fSummit)
    {
        m_OldPosition = m_Position;

        // Centres on half the summit height and sets the orthographic half-height to half the
        // summit plus 1.5. A summit of 10 gives y = 5 and size 6.5, so the view spans from -1.5 to
        // 11.5.
        m_TargetPosition.y = Mathf.Max(m_fMinimumEndGameCameraPosition_Y, fSummit * 0.5f);
        m_TargetPosition.x = Main.CatStacker.GetHorizontalCentreOfStack();

        m_fTargetOrthoSize = Mathf.Max(m_fMinimumOrthoSize, fSummit * 0.5f + 1.5f);

        m_fMovementTimer = 0.0f;
        m_bMoving = true;

        m_bEndGameCamera = true;

        Main.CatStacker.SetParallaxFinalPositions();
    }

    public void ShowResultsCamera()
    {
        m_bResultsGameCamera = true;
    }

    public void SetCameraOffsetMode(bool bCameraOffset, bool bZoomBackIn = false, bool bInstant = false)
    {
        m_bCameraOffset = bCameraOffset;

        if (bInstant)
        {
            m_fCameraOffset = bCameraOffset ? 1 : 0;
        }

        // This can only switch zoom-back on; ResetCamera is what clears it.
        if (bZoomBackIn)
        {
            m_bZoomBackIn = bZoomBackIn;
        }
    }

    public void UpdatePFX(float fAlpha)
    {
        for (int i = 0; i < m_nCloudParticleSystemCount; i++)
        {
            // GetParticles fills the shared buffer and returns how many live particles it copied.
            int nParticles = m_CloudParticleSystems[i].GetParticles(m_CloudParticles);

            for (int a = 0; a < nParticles; a++)
            {
                m_ParticleColor = m_CloudParticles[a].startColor;
                m_ParticleColor.a = fAlpha;
                m_CloudParticles[a].startColor = m_ParticleColor;
            }

            m_CloudParticleSystems[i].SetParticles(m_CloudParticles, nParticles);
            // New clouds are emitted only at full opacity, so fades do not spawn new particles.
            m_CloudEmission[i].enabled = fAlpha == 1;
        }

        // Keeps Update's fade continuing from the value last applied here.
        m_fAlpha = fAlpha;
    }
}
