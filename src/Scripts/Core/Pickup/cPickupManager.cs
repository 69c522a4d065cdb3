using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a pool of pickup instances per ePickupType. It also tracks the total amount still in
/// flight per type so it can be cleaned up.
/// </summary>
public class cPickupManager : MonoBehaviour, IAwake {

    #region public class definitions
    [System.Serializable]
    public class cPickupData
    {
        [HideInInspector] public List<cPickup>  m_Instances;
        [HideInInspector] public Sprite         m_OverwriteSprite;

        /// <summary>
        /// Cursor where the next search for a DEAD instance starts. It may equal m_Instances.Count.
        /// </summary>
        [HideInInspector] public int            m_nInstanceIndex;

        public cPickup                          m_PickupPrefab;
        public int                              m_StartingCapacity;
        /// <summary>
        /// Must be at least 1, because SpawnPickup divides by the smaller of this and the amount.
        /// </summary>
        public int                              m_MaxSpawn;
        public bool                             m_EffectsOnlyOnFirst;
        public bool                             m_SoundOnlyOnFirst;

        [Header("Start")]
        public float                            m_DelayPerPickup;
        public float                            m_StartScale;

        [Header("Explode")]
        public AnimationCurve                   m_ExplodeMovementCurve;
        public AnimationCurve                   m_ExplodeScaleCurve;
        public float                            m_ExplodeRadius;
        public float                            m_ExplodeScale;
        public float                            m_ExplodeTime;
        public float                            m_WaitTime;

        [Header("Flight")]
        public AnimationCurve                   m_FlightMovementCurve;
        public AnimationCurve                   m_FlightBendCurve;
        public AnimationCurve                   m_FlightScaleCurve;
        public float                            m_FlightScale;
        public float                            m_FlightTime;

        [Header("Pickup")]
        public ePickupType                      m_PickupType = ePickupType.NOT_SET;
        public cAudioManager.eSound             m_PickupSound = cAudioManager.eSound.NOT_SET;
    }

    public enum ePickupDestination
    {
        NOT_SET = -1,
        XP_BAR_RESULTS,
        XP_BAR_TITLE,

        COUNT
    }

    public enum ePickupSource
    {
        NOT_SET = -1,
        GAME_SCORE,
        COLLECT_BUTTON,

        COUNT
    }

    public enum ePickupType
    {
        NOT_SET = -1,
        XP,

        COUNT
    }
    #endregion

    #region public vars
    [Header("Pickups")]
    public cPickupData[] m_AllPickups;
    public Transform m_ParentTransform;
    #endregion

    #region private vars
    private RectTransform m_CanvasRectTransform;

    private Dictionary<int, cPickupData> m_Pickups = new Dictionary<int, cPickupData>((int)ePickupType.COUNT);
    private Dictionary<int, cPickupDestination> m_PickupDestinations = new Dictionary<int, cPickupDestination>((int)ePickupDestination.COUNT);
    private Dictionary<int, cPickupSource> m_PickupSources = new Dictionary<int, cPickupSource>((int)ePickupSource.COUNT);

    private Dictionary<int, int> m_PickupAmounts = new Dictionary<int, int>((int)ePickupType.COUNT);

    private float m_fPickupZPosition;
    #endregion
    
    public void OnAwake()
    {
        // instantiate pickup instances and initilise pickup data
        int nAmount = m_AllPickups.Length;
        for (int idx = 0; idx < nAmount; ++idx)
        {
            cPickupData pickupData = m_AllPickups[idx];

            pickupData.m_Instances = new List<cPickup>(pickupData.m_StartingCapacity);
            for (int idy = 0; idy < pickupData.m_StartingCapacity; ++idy)
            {
                cPickup newPickup = Instantiate(pickupData.m_PickupPrefab);
                newPickup.Init(pickupData);
                newPickup.m_RectTransform.SetParent(m_ParentTransform, false);
                newPickup.m_RectTransform.localPosition = Vector3.zero;
                newPickup.m_PickupType = pickupData.m_PickupType;

                pickupData.m_Instances.Add(newPickup);
            }

            // Add throws on a duplicate key, so each ePickupType may appear only once in
            // m_AllPickups.
            m_Pickups.Add((int)pickupData.m_PickupType, pickupData);
        }

        // setup pickup amounts
        for (int idx = 0; idx < (int)ePickupType.COUNT; ++idx)
        {
            // Only types 0..COUNT-1 get a counter. NOT_SET is never tracked, and SpawnPickup
            // returns early for it.
            m_PickupAmounts.Add(idx, 0);
        }

        Main.PickupManager = this;
    }

    private void Start()
    {
        // Needs a parent Canvas. World spawns made before Start have no canvas rect to convert
        // into.
        m_CanvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Every pickup is flattened onto this z so source and destination lie in the parent's
        // plane.
        m_fPickupZPosition = m_ParentTransform.position.z;
    }

    public void RegisterPickupDestination(cPickupDestination pickupDestination)
    {
        // The first destination registered for each enum value wins, and later ones are ignored.
        if (m_PickupDestinations.ContainsKey((int)pickupDestination.m_PickupDestination))
        {
            return;
        }

        m_PickupDestinations.Add((int)pickupDestination.m_PickupDestination, pickupDestination);
    }

    public void RegisterPickupSource(cPickupSource pickupSource)
    {
        if (m_PickupSources.ContainsKey((int)pickupSource.m_PickupSource))
        {
            return;
        }

        m_PickupSources.Add((int)pickupSource.m_PickupSource, pickupSource);
    }

    public void RemovePickupAmount(ePickupType type, int nAmount)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            int nNewAmount = m_PickupAmounts[(int)type] - nAmount;
            // The amount never goes below zero.
            m_PickupAmounts[(int)type] = Mathf.Max(nNewAmount, 0);
        }
    }

    public void AddPickupAmount(ePickupType type, int nAmount)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            int nNewAmount = m_PickupAmounts[(int)type] + nAmount;
            m_PickupAmounts[(int)type] = nNewAmount;
        }
    }

    public int GetPickupAmount(ePickupType type)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            return m_PickupAmounts[(int)type];
        }

        return 0;
    }

    public void ClearPickupAmount(ePickupType type)
    {
        if (m_PickupAmounts.ContainsKey((int)type))
        {
            m_PickupAmounts[(int)type] = 0;
        }
    }

    public void SetOverwriteSprite(ePickupType type, Sprite overwriteSprite)
    {
        if (m_Pickups.ContainsKey((int)type))
        {
            m_Pickups[(int)type].m_OverwriteSprite = overwriteSprite;
        }
    }

    /// <summary>
    /// Spawn a pickup that moves from a ePickupSource to a ePickupDestination
    /// </summary>
    /// <param name="type">Pickup type</param>
    /// <param name="pickupDestination">Destination</param>
    /// <param name="pickupSource">Source</param>
    /// <param name="nAmount">Total amount that will be deposited at Destination</param>
    /// <param name="fExtraDelay">Letting this spawn some time in the future?</param>
    public void SpawnUIPickup(ePickupType type, ePickupDestination pickupDestination, ePickupSource pickupSource, int nAmount, float fExtraDelay = 0.0f)
    {
        if (!m_PickupSources.ContainsKey((int)pickupSource))
        {
            return;
        }

        // An unregistered source makes the spawn a silent no-op.
        SpawnPickup(type, pickupDestination, m_PickupSources[(int)pickupSource].m_Transform.position, nAmount, false, fExtraDelay);
    }

    /// <summary>
    /// Spawn a pickup that moves from position to a ePickupDestination
    /// </summary>
    /// <param name="type">Pickup type</param>
    /// <param name="pickupDestination">Destination</param>
    /// <param name="source">Source transform</param>
    /// <param name="nAmount">Total amount that will be deposited at Destination</param>
    /// <param name="fExtraDelay">Letting this spawn some time in the future?</param>
    public void SpawnUIPickup(ePickupType type, ePickupDestination pickupDestination, Transform source, int nAmount, float fExtraDelay = 0.0f)
    {
        SpawnPickup(type, pickupDestination, source.position, nAmount, false, fExtraDelay);
    }

    /// <summary>
    /// Spawn a pickup that moves from position to a ePickupDestination
    /// </summary>
    /// <param name="type">Pickup type</param>
    /// <param name="pickupDestination">Destination</param>
    /// <param name="source">Source position (in screen)</param>
    /// <param name="nAmount">Total amount that will be deposited at Destination</param>
    /// <param name="fExtraDelay">Letting this spawn some time in the future?</param>
    public void SpawnUIPickup(ePickupType type, ePickupDestination pickupDestination, Vector3 source, int nAmount, float fExtraDelay = 0.0f)
    {
        SpawnPickup(type, pickupDestination, source, nAmount, false, fExtraDelay);
    }

    /// <summary>
    /// Spawn a pickup that moves from a gameworld position to a ePickupDestination
    /// </summary>
    /// <param name="type">Pickup type</param>
    /// <param name="pickupDestination">Destination</param>
    /// <param name="source">Source transform</param>
    /// <param name="nAmount">Total amount that will be deposited at Destination</param>
    /// <param name="fExtraDelay">Letting this spawn some time in the future?</param>
    public void SpawnWorldPickup(ePickupType type, ePickupDestination pickupDestination, Transform source, int nAmount, float fExtraDelay = 0.0f)
    {
        // The world position is converted to canvas coordinates first, so world and UI pickups
        // share one path after this.
        Vector3 sourcePosition = CalculateSourcePosition(source.position);

        SpawnPickup(type, pickupDestination, sourcePosition, nAmount, true, fExtraDelay);
    }

    /// <summary>
    /// Spawn a pickup that moves from world position to a ePickupDestination
    /// </summary>
    /// <param name="type">Pickup type</param>
    /// <param name="pickupDestination">Destination</param>
    /// <param name="source">Source position (in word)</param>
    /// <param name="nAmount">Total amount that will be deposited at Destination</param>
    /// <param name="fExtraDelay">Letting this spawn some time in the future?</param>
    public void SpawnWorldPickup(ePickupType type, ePickupDestination pickupDestination, Vector3 source, int nAmount, float fExtraDelay = 0.0f)
    {
        Vector3 sourcePosition = CalculateSourcePosition(source);

        SpawnPickup(type, pickupDestination, sourcePosition, nAmount, true, fExtraDelay);
    }

    void SpawnPickup(ePickupType type, ePickupDestination pickupDestination, Vector3 sourcePosition, int nAmount, bool bWorld, float fExtraDelay)
    {
        // Zero or negative amounts, unknown types and unregistered destinations spawn nothing and
        // leave the counter untouched.
        if (nAmount <= 0 || !m_Pickups.ContainsKey((int)type) || !m_PickupAmounts.ContainsKey((int)type))
        {
            return;
        }

        cPickupData pickupData = m_Pickups[(int)type];

        if (!m_PickupDestinations.ContainsKey((int)pickupDestination))
        {
            // we cant spawn the pickup without a destination so lets skip out
            return;
        }

        Vector3 destPosition = m_PickupDestinations[(int)pickupDestination].m_Transform.position;

        // count pickups so we can distrubute any extra value to the first N pickups
        // if it doesnt go down exactly it will just mean a few pickups will have +1 extra
        int maxSpawn = Mathf.Min(pickupData.m_MaxSpawn, nAmount);
        int nPickupAmount = nAmount / maxSpawn;
        int nExtraPickups = nAmount % maxSpawn;
        Sprite overwriteSprite = pickupData.m_OverwriteSprite;

        // Pickups are staggered. Pickup i starts at fExtraDelay + i * m_DelayPerPickup.
        float fDelay = fExtraDelay;
        // Only the first pickup is flagged, which lets the effects-only-on-first and
        // sound-only-on-first options fire once per spawn.
        bool bFirst = true;
        sourcePosition.z = m_fPickupZPosition;
        destPosition.z = m_fPickupZPosition;

        int idx;
        for (idx = 0; idx < maxSpawn; ++idx)
        {
            cPickup pickup = GetAvailablePickup(pickupData);
            pickup.Spawn(sourcePosition, destPosition, fDelay, pickupData.m_ExplodeTime, pickupData.m_WaitTime, (idx < nExtraPickups) ? nPickupAmount + 1 : nPickupAmount, bWorld, bFirst);
            pickup.OverwriteImage(overwriteSprite);
            pickup.m_PickupDestination = pickupDestination;

            fDelay += pickupData.m_DelayPerPickup;
            bFirst = false;
        }

        // keep track of any spawned pickups so we can clean them up if needed
        // e.g. quit to main menu
        int nNewAmount = m_PickupAmounts[(int)type] + nAmount;
        m_PickupAmounts[(int)type] = nNewAmount;
    }

    //This forces all pickups to be killed and removed from play
    public void KillAll()
    {
        int nAmount = m_AllPickups.Length;

        for (int idx = 0; idx < nAmount; ++idx)
        {
            cPickupData pickupData = m_AllPickups[idx];

            int nPickups = pickupData.m_Instances.Count;
            for (int idx2 = 0; idx2 < nPickups; ++idx2)
            {
                if (pickupData.m_Instances[idx2].m_State != cPickup.eState.DEAD)
                {
                    pickupData.m_Instances[idx2].Kill(false);
                }
            }
        }
    }

    public void PickupKilled(ePickupDestination pickupDestination, ePickupType type, int nAmount, bool bFirst)
    {
        if (m_Pickups.ContainsKey((int)type))
        {
            cPickupData pickupData = m_Pickups[(int)type];

            if (m_PickupDestinations.ContainsKey((int)pickupDestination))
            {
                // Effects play for every pickup unless m_EffectsOnlyOnFirst is set, in which case
                // they play only for the first.
                if (!pickupData.m_EffectsOnlyOnFirst || bFirst)
                {
                    m_PickupDestinations[(int)pickupDestination].DoEffects(nAmount);
                }
            }

            if (pickupData.m_PickupSound != cAudioManager.eSound.NOT_SET)
            {
                if (!pickupData.m_SoundOnlyOnFirst || bFirst)
                {
                    Main.AudioManager.TryPlaySound(pickupData.m_PickupSound);
                }
            }

            if (m_PickupAmounts.ContainsKey((int)type))
            {
                int nNewAmount = m_PickupAmounts[(int)type] - nAmount;
                // The counter is clamped at zero in case it was cleared or reduced while pickups
                // were still flying.
                m_PickupAmounts[(int)type] = Mathf.Max(nNewAmount, 0);
            }

            if (m_PickupDestinations.ContainsKey((int)pickupDestination))
            {
                m_PickupDestinations[(int)pickupDestination].PickupKilled(nAmount);
            }
        }
    }

    /// <summary>
    /// Scans from the cursor to the end, then wraps from 0 to the cursor. The pool grows by one
    /// only when no instance is DEAD.
    /// </summary>
    cPickup GetAvailablePickup(cPickupData pickupData)
    {
        //We will try and grab the next pickup in the array starting from the last one we found
        //to improve speed
        int nTotal = pickupData.m_Instances.Count;
        int idx;
        for (idx = pickupData.m_nInstanceIndex; idx < nTotal; ++idx)
        {
            if (pickupData.m_Instances[idx].m_State == cPickup.eState.DEAD)
            {
                // The cursor moves past the found instance, so consecutive spawns do not rescan
                // the same slots.
                pickupData.m_nInstanceIndex = idx + 1;
                return pickupData.m_Instances[idx];
            }
        }
        
        //If we didn't find one, but started from near the end, we will do a quick search from the beginning to the last 
        //tested index
        for(idx = 0; idx < pickupData.m_nInstanceIndex; ++idx)
        {
            if (pickupData.m_Instances[idx].m_State == cPickup.eState.DEAD)
            {
                pickupData.m_nInstanceIndex = idx + 1;
                return pickupData.m_Instances[idx];
            }
        }

        Debug.LogWarning("Having to instantiate a new " + pickupData.m_PickupType + " pickup. Maybe up the m_StartingCapacity for it?");
        //Otherwise we will need to grow our capacity and add another pickup to the sprite-sheet
        cPickup newPickup   = Instantiate(pickupData.m_PickupPrefab);
        newPickup.Init(pickupData);
        newPickup.m_RectTransform.SetParent(m_ParentTransform, false);
        newPickup.m_RectTransform.localPosition = Vector3.zero;
        newPickup.m_PickupType = pickupData.m_PickupType;
        pickupData.m_Instances.Add(newPickup);

        return newPickup;
    }

    //Will turn the world location into a screen location so we can treat them the same later
    Vector3 CalculateSourcePosition(Vector3 source)
    {
        // Viewport 0..1 is mapped to canvas units centred on zero. Example: on a 1080x1920 canvas,
        // (0.5, 0.25) becomes (540, 480) and then (0, -480). The z value is dropped and set later
        // by SpawnPickup.
        Vector3 screenPositionNormalized = Main.CameraManager.m_MainCamera.WorldToViewportPoint(source);

        Rect CanvasRect = m_CanvasRectTransform.rect;
        Vector2 screenPosition = new Vector2(screenPositionNormalized.x * CanvasRect.width, screenPositionNormalized.y * CanvasRect.height);
        screenPosition.x = screenPosition.x - 0.5f * (CanvasRect.width);
        screenPosition.y = screenPosition.y - 0.5f * (CanvasRect.height);

        return (Vector3)screenPosition;
    }

    public void OnLowMemory()
    {
        int nAmount = m_AllPickups.Length;

        for (int idx = 0; idx < nAmount; ++idx)
        {
            cPickupData pickupData = m_AllPickups[idx];

            int nPickups = pickupData.m_Instances.Count;
            for (int idx2 = 0; idx2 < nPickups; ++idx2)
            {
                // Stops as soon as the pool is back down to m_StartingCapacity. Any DEAD instance
                // up to that point may be removed, not only grown ones.
                if(nPickups > pickupData.m_StartingCapacity)
                {
                    if (pickupData.m_Instances[idx2].m_State == cPickup.eState.DEAD)
                    {
                        pickupData.m_Instances[idx2].WillBeDestroyed(); //Deregister events first
                        Destroy(pickupData.m_Instances[idx2].gameObject);
                        pickupData.m_Instances.RemoveAt(idx2);
                        --nPickups;
                        // Steps back so the element that shifted into this slot is checked too.
                        --idx2;
                    }
                }else{
                	break;
                }
            }
            // The list may have shrunk. The wrap-around loop in GetAvailablePickup indexes up to
            // this cursor, so it must not exceed Count.
            pickupData.m_nInstanceIndex = Mathf.Min(pickupData.m_nInstanceIndex, pickupData.m_Instances.Count);
        }
    }
}
