/*
 * Drives one droppable piece through its physics life: held kinematic after spawn, released with
 * gravity and a per-step wind push, then frozen once it sleeps or lands as a checkpoint. It is
 * frozen as a failure when it falls below the camera's death height during play. Physics tuning
 * comes from the stack configuration by stackable type. Spawn and land effects are borrowed from
 * the effect pool and returned on Despawn.
 */
using UnityEngine;

using GameEnums;

[SelectionBase]
public class cStackable : MonoBehaviour
{
    public bool m_bIsCheckpoint = false;

    public GameObject m_RenderingObjectHolder;
    public GameEnums.eStackableType m_StackableType;

    public Rigidbody2D m_Rigidbody;
    RigidbodyConstraints2D m_RigidbodyConstraints;
    Collider2D m_Collider;
    BoxCollider2D m_BoxCollider;
    public Transform m_CenterOfMass;

    private bool m_bCollided;
    /// <summary>
    /// Fraction of velocity kept on first contact. For example, a dampening of 0.3 keeps 0.7 of
    /// linear and angular speed.
    /// </summary>
    private float m_InitialCollisionVelocityMultiplier;

    public GameObject m_SettleObject;
    public Animator m_SettleObjectAnimator;
    float m_fTimeSinceCollision;
    float m_fReleaseAngle;

    [HideInInspector]
    public cCatTheme m_CatTheme;
    public float m_fBubbleScale = 0.75f;

    public cShapeTheme m_ShapeTheme;

    public GameEnums.eEffectType m_SpawnEffectType;
    cEffect m_SpawnEffect;
    public Transform m_SpawnEffectHolder;

    public GameEnums.eEffectType m_LandEffectType;
    cEffect m_LandEffect;
    public Transform m_LandEffectHolder;

    public bool m_bSuccessfullyLocked = false;
    public ParticleSystem m_CollectEffect;

    float m_fWind;
    public float m_fSize = 1.0f;

    /// <summary>
    /// Mirrors the rigidbody's kinematic flag; FixedUpdate only simulates wind and loss checks
    /// while this is false.
    /// </summary>
    bool m_bKinematic = true;

    /// <summary>
    /// Gravity is held at 0 while kinematic and only applied on release.
    /// </summary>
    float m_fGravityScale = 1;

    int ANIM_IMPACT = Animator.StringToHash("Impact");

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody2D>();
        m_Rigidbody.isKinematic = true;
        m_Rigidbody.gravityScale = 0;
        m_Rigidbody.angularDrag = 1;

        m_Collider = GetComponentInChildren<Collider2D>();

        // The box collider is only looked up for the CHECKPOINT type, so SpawnCheckpoint needs a
        // stackable of that type.
        if (m_StackableType == eStackableType.CHECKPOINT)
        {
            m_BoxCollider = GetComponentInChildren<BoxCollider2D>();
        }

        if (m_CenterOfMass != null)
        {
            // An inactive marker leaves Unity's computed centre of mass in place.
            if (m_CenterOfMass.gameObject.activeSelf)
            {
                m_Rigidbody.centerOfMass = m_CenterOfMass.localPosition;
            }
        }

        m_Rigidbody.mass = Main.CatStackManager.m_Configuration.GetStackableMass(m_StackableType);

        m_fGravityScale = Main.CatStackManager.m_Configuration.GetStackableGravity(m_StackableType);
        m_Rigidbody.drag = Main.CatStackManager.m_Configuration.GetStackableLinearDrag(m_StackableType);
        m_Rigidbody.angularDrag = Main.CatStackManager.m_Configuration.GetStackableAngularDrag(m_StackableType);

        m_InitialCollisionVelocityMultiplier = 1.0f - Main.CatStackManager.m_Configuration.m_InitialCollisionVelocityDampening;
    }

    /// <summary>
    /// Resets the checkpoint and locked flags for reuse after pooling. The spawn effect is parented
    /// to the holder when one is set, otherwise to this object.
    /// </summary>
    public void Spawn(cCatTheme theme)
    {
        m_bIsCheckpoint = false;
        m_CatTheme = theme;

        m_ShapeTheme.Spawn(theme);

        if (m_RenderingObjectHolder)
        {
            m_RenderingObjectHolder.SetActive(true);
        }

        if (m_SpawnEffectType != eEffectType.NONE)
        {
            m_SpawnEffect = Main.EffectsPooling.Pop(m_SpawnEffectType);

            m_SpawnEffect.transform.SetParent(m_SpawnEffectHolder == null ? transform : m_SpawnEffectHolder);
            m_SpawnEffect.transform.localPosition = Vector3.zero;
            m_SpawnEffect.transform.localEulerAngles = Vector3.zero;
            m_SpawnEffect.Play(this);
        }
        m_bSuccessfullyLocked = false;
    }

    public void SpawnCheckpoint(cCatTheme theme, float fSize)
    {
        m_CatTheme = theme;
        
        Spawn(theme);

        // Must come after Spawn, which clears the flag.
        m_bIsCheckpoint = true;

        // Collider width and sliced sprite width are both set to fSize so the physics matches what
        // is drawn.
        m_fSize = fSize;
        Vector2 vBoxSize = m_BoxCollider.size;
        vBoxSize.x = fSize;
        m_BoxCollider.size = vBoxSize;

        m_ShapeTheme.SetSlicedSize(fSize);
    }

    /// <summary>
    /// Stops all motion and makes the body kinematic. A successful freeze reports to the stacker
    /// only once per spawn; m_bSuccessfullyLocked guards this. Failure freezes never report.
    /// </summary>
    public void FreezeStackable(bool bSuccess = true)
    {
        if (m_SettleObject)
        {
            m_SettleObject.SetActive(true);
            m_SettleObjectAnimator.SetTrigger("Settle");
        }

        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.angularVelocity = 0;
        m_Rigidbody.isKinematic = true;
        m_bKinematic = true;

        if (bSuccess && !m_bSuccessfullyLocked)
        {
            Main.CatStacker.LastStackableAsleep(this);
            m_bSuccessfullyLocked = true;
        }
    }

    public void OnScoringStackable()
    {
        if (m_CollectEffect)
        {
            m_CollectEffect.Play();
        }
    }

    /// <summary>
    /// Switches the body to dynamic with its configured gravity. Checkpoints cannot rotate. The
    /// collision state, collision timer and release angle are reset for this drop.
    /// </summary>
    public void ReleaseStackable(float fWind = 0)
    {
        m_Rigidbody.isKinematic = false;

        // Bit hacky to scale the gravity
        m_Rigidbody.gravityScale = m_fGravityScale;

        m_Rigidbody.WakeUp();

        if (m_StackableType == eStackableType.CHECKPOINT)
        {
            m_RigidbodyConstraints = RigidbodyConstraints2D.FreezeRotation;
        }
        else
        {
            m_RigidbodyConstraints = RigidbodyConstraints2D.None;
        }

        m_Rigidbody.constraints = m_RigidbodyConstraints;

        m_bKinematic = false;

        m_bCollided = false;

        m_fReleaseAngle = GetAngle();

        m_fTimeSinceCollision = 0;

        m_fWind = fWind;
    }

    /// <summary>
    /// Returning both effect types releases each held effect. When the two types are equal, the
    /// first call frees the spawn effect and the second frees the landing effect.
    /// </summary>
    public void Despawn()
    {
        m_Rigidbody.gravityScale = 0;
        m_Rigidbody.velocity = Vector2.zero;
        m_Rigidbody.angularVelocity = 0;
        m_Rigidbody.isKinematic = true;
        m_bKinematic = true;
        m_RigidbodyConstraints = RigidbodyConstraints2D.None;

        DespawnEffect(m_SpawnEffectType);
        DespawnEffect(m_LandEffectType);
    }

    private void FixedUpdate()
    {
        if (!m_bKinematic)
        {
            // Fall off the screen, you fail, which means the game has ended
            if (transform.position.y <= Main.CameraManager.DeathHeight() &&
                Main.CatStackManager.GetState() == cCatStackManager.eState.PLAYING)
            {
                FreezeStackable(false);
                Main.CatStackManager.SetState(cCatStackManager.eState.DEAD);
                return;
            }
            else if (Main.CatStackManager.GetState() != cCatStackManager.eState.PLAYING)
            {
                // Outside play, pieces that keep falling are frozen far below, at y = -200, so
                // they stop simulating.
                if (this.transform.position.y <= -200)
                {
                    FreezeStackable(false);
                    return;
                }
            }

            if (m_Rigidbody.IsSleeping())
            {
                // Unity BUG
                // .isKinematic doesn't set the value correctly when the check is performed in this frame
                // https://forum.unity.com/threads/wheeljoint2d-causes-rigidbody2d-to-bug-out.1027864/
                FreezeStackable();
            }

            // Apply Wind Force

            m_Rigidbody.AddForce(new Vector2(Random.Range(m_fWind * 0.5f, m_fWind * 1.5f) * Time.deltaTime, 0), ForceMode2D.Force);

            if (m_bCollided)
            {
                // Track how long a cat has been colliding for
                m_fTimeSinceCollision += Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Reacts only to the first contact after release, and only during play. It damps the velocity,
    /// starts the landing effect, freezes checkpoints at once and plays impact sounds.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D other)
    {
        if (!Main.CatStackManager.IsPlaying())
        {
            return;
        }

        if (m_bCollided)
        {
            return;
        }

        m_bCollided = true;

        m_Rigidbody.velocity = m_Rigidbody.velocity * m_InitialCollisionVelocityMultiplier;
        m_Rigidbody.angularVelocity = m_Rigidbody.angularVelocity * m_InitialCollisionVelocityMultiplier;

        if (m_LandEffectType != eEffectType.NONE)
        {
            m_LandEffect = Main.EffectsPooling.Pop(m_LandEffectType);

            m_LandEffect.transform.SetParent(m_LandEffectHolder == null ? transform : m_LandEffectHolder);
            m_LandEffect.transform.localPosition = Vector3.zero;
            m_LandEffect.transform.localEulerAngles = Vector3.zero;
            m_LandEffect.Play(this);
        }

        if (m_StackableType == eStackableType.CHECKPOINT)
        {
            FreezeStackable();
        }
        
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.INITIAL_IMPACT);

        if (m_CatTheme.m_StackableType == eStackableType.SHAPE_36)
        {
            Main.AudioManager.TryPlayGroupSound(cAudioManager.eGroup.CAT_IMPACT);
        }
    }

    /// <summary>
    /// World-space top-centre of the collider's bounding box; rotation enlarges the box.
    /// </summary>
    public Vector2 GetHighestPoint()
    {
        return new Vector2(m_Collider.bounds.center.x, m_Collider.bounds.max.y);
    }

    public float GetProjectionWidth()
    {
        return m_Collider.bounds.max.x - m_Collider.bounds.min.x;
    }

    public float GetProjectionHeight()
    {
        return m_Collider.bounds.max.y - m_Collider.bounds.min.y;
    }

    public float GetReleaseAngle()
    {
        return m_fReleaseAngle;
    }

    public float GetAngle()
    {
        // Unity reports this in degrees in the range 0 to 360.
        return transform.localEulerAngles.z;
    }

    public float GetTimeSinceCollision()
    {
        return m_fTimeSinceCollision;
    }

    /// <summary>
    /// The spawn slot is checked first. Each slot is stopped, pushed back to the pool and cleared
    /// so it is not returned twice.
    /// </summary>
    public void DespawnEffect(GameEnums.eEffectType effectType)
    {
        if (m_SpawnEffectType == effectType && m_SpawnEffect != null)
        {
            m_SpawnEffect.Stop();
            Main.EffectsPooling.Push(m_SpawnEffect);
            m_SpawnEffect = null;
        }
        else if (m_LandEffectType == effectType && m_LandEffect != null)
        {
            m_LandEffect.Stop();
            Main.EffectsPooling.Push(m_LandEffect);
            m_LandEffect = null;
        }
    }
}
