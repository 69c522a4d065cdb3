/*
 * Marks a registered point that reacts when pickups arrive. DoEffects raises the effects event and
 * plays particles and an animation. When rotation is on, it also spins the object by whole turns,
 * which Update then unwinds along a curve. Between spins, Update loops a sway around the starting
 * Y angle. Both motions share one countdown timer and the ROTATE/IDLE state, so DoEffects resets
 * or extends the timer that Update consumes. PickupKilled only forwards its amount to listeners.
 */
using UnityEngine;

public class cPickupDestination : MonoBehaviour
{
    [HideInInspector]
    public Transform m_Transform;

    //Delegates
    public delegate void PickupEffectsEvent(int nAmount);
    public event PickupEffectsEvent m_OnPickupEffectsEvent;
    public delegate void PickupKilledEvent(int nAmount);
    public event PickupKilledEvent m_OnPickupKilledEvent;

    //Effects
    public ParticleSystem m_Particles;
    public Animation m_Animation;

    //Rotation
    [Header("Rotation")]
    public ParticleSystem m_RotationParticles;
    public AnimationCurve m_RotationCurve;
    public float m_DurationPerPickup;
    public int m_RotationsPerPickup;
    public bool m_Rotate;
    /// <summary>
    /// The Y angle read in Awake; rotation always unwinds back to it and sway swings away from it.
    /// </summary>
    private float m_fStartingRotation;
    /// <summary>
    /// Angle the current motion moves from or toward: the spun-up angle during ROTATE, or the
    /// swung-out angle during sway.
    /// </summary>
    private float m_fCurrentRotation;
    private float m_fRotation;

    //Sway
    [Header("Sway")]
    public ParticleSystem m_SwayParticles;
    public AnimationCurve m_SwayCurve;
    public float m_SwayDuration;
    public float m_SwayAmount;
    public bool m_Sway;
    private float m_fDuration;
    /// <summary>
    /// Shared countdown, reduced every frame in Update and used by both rotation and sway.
    /// </summary>
    private float m_fTimer;
    private enum eState
    {
        ROTATE,
        IDLE,
    }

    //Misc
    [Header("Misc")]
    public cPickupManager.ePickupDestination m_PickupDestination = cPickupManager.ePickupDestination.NOT_SET;
    private eState m_State = eState.IDLE;


    //-----------------------------------------------
    private void Awake()
    {
        Main.PickupManager.RegisterPickupDestination(this);
        m_Transform = transform;
        // Only the local Y angle is driven; X and Z keep whatever the transform already has.
        m_fStartingRotation = m_Transform.localEulerAngles.y;
        m_fCurrentRotation = m_fStartingRotation;
        m_fRotation = m_fStartingRotation;
    }

    //-----------------------------------------------
    void OnEnable()
    {
        if (m_RotationParticles != null)
        {
            m_RotationParticles.Stop(true);
        }
        if (m_SwayParticles != null)
        {
            m_SwayParticles.Play(true);
        }
        if (m_Particles != null)
        {
            m_Particles.Stop(true);
        }
    }

    //-----------------------------------------------
    private void Update()
    {
        // The timer falls even when neither branch uses it, so a pending sway cycle keeps counting
        // down.
        m_fTimer -= Time.deltaTime;
        if (m_Rotate && m_State == eState.ROTATE)
        {
            if (m_fTimer > 0.0f)
            {
                if (m_RotationsPerPickup > 0)
                {
                    // Progress runs 0 to 1 as the timer drains. For example, with 0.8 s duration
                    // and 0.2 s left it is 0.75, and the lerp moves from the spun-up angle back
                    // toward the start.
                    float fProgress = 1.0f - (m_fTimer / m_fDuration);
                    float t_fValue = m_RotationCurve.Evaluate(fProgress);
                    m_fRotation = Mathf.LerpUnclamped(m_fCurrentRotation, m_fStartingRotation, t_fValue);
                }
            }
            else
            {
                if (m_RotationParticles != null)
                {
                    m_RotationParticles.Stop(true);
                }
                if (m_SwayParticles != null)
                {
                    m_SwayParticles.Play(true);
                }
                // The state becomes IDLE in this same frame, so the sway block below sees a zero
                // timer and starts a fresh cycle at once.
                m_State = eState.IDLE;
                m_fTimer = 0.0f;
            }
        }

        if (m_Sway && m_State == eState.IDLE)
        {
            if (m_fTimer <= 0.0f)
            {
                // Each sway cycle swings between the start angle and the start minus m_SwayAmount,
                // shaped by the sway curve.
                m_fCurrentRotation = m_fStartingRotation - m_SwayAmount;
                m_fDuration = m_SwayDuration;
                m_fRotation = m_fStartingRotation;
                m_fTimer = m_fDuration;
            }
            float fProgress = 1.0f - (m_fTimer / m_fDuration);
            float t_fValue = m_SwayCurve.Evaluate(fProgress);
            m_fRotation = Mathf.LerpUnclamped(m_fStartingRotation, m_fCurrentRotation, t_fValue);
        }

        // The transform is written only when some motion is enabled; otherwise its authored
        // rotation is left alone.
        if ((m_Rotate && m_RotationsPerPickup > 0) || m_Sway)
        {
            Vector3 t_Vec = m_Transform.localEulerAngles;
            t_Vec.y = m_fRotation;
            m_Transform.localEulerAngles = t_Vec;
        }
    }


    //-----------------------------------------------
    public void DoEffects(int nAmount)
    {
        if (m_OnPickupEffectsEvent != null) 
            m_OnPickupEffectsEvent(nAmount); // Raise Event

        if (m_Rotate)
        {
            if (m_State == eState.IDLE)
            {
                if (m_RotationParticles != null)
                {
                    m_RotationParticles.Play(true);
                }
                if (m_SwayParticles != null)
                {
                    m_SwayParticles.Stop(true);
                }
                // A leftover sway timer is discarded so it does not lengthen the spin.
                m_fTimer = 0.0f;
            }
            if (m_RotationsPerPickup > 0)
            {
                // Adding whole turns leaves the visible angle unchanged. For example, a start of
                // 90 with two turns per pickup becomes 810, which Update then unwinds to 90.
                m_fRotation += (m_RotationsPerPickup * 360.0f);
                Vector3 t_Vec = m_Transform.localEulerAngles;
                t_Vec.y = m_fRotation;
                m_Transform.localEulerAngles = t_Vec;
                m_fCurrentRotation = m_fRotation;
            }

            // A pickup during an active spin adds to the time left and restarts progress over the
            // total. For example, 0.3 s left plus 0.5 s per pickup gives a new 0.8 s spin from the
            // current angle.
            m_fTimer += m_DurationPerPickup;
            m_fDuration = m_fTimer;
            m_State = eState.ROTATE;
        }

        if (m_Animation != null)
        {
            m_Animation.Play(PlayMode.StopAll);
            m_Animation.enabled = false;
            m_Animation.enabled = true;
        }
        if (m_Particles!=null)
        {
            m_Particles.Play(true);
        }
    }


    //-----------------------------------------------
    public void PickupKilled(int nAmount)
    {
        // Only raises the event with the amount; no effects play here.
        if (m_OnPickupKilledEvent != null)             
            m_OnPickupKilledEvent(nAmount);
    }
}
