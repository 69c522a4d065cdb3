using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

namespace ElneRex.ZendeNor
{
    /// <summary>
    /// The component to hold varoius leaderboard display setups for different use-cases
    /// </summary>
	public class cLeaderboardDisplay : MonoBehaviour 
    {
        #region MEMBERS
        /// <summary>
        /// The object the leaderboard items are added to. If not set, this game object is used
        /// </summary>
        public GameObject m_AddItemsToObject;
        protected Transform m_AddItemsToObjectTransform;
        protected RectTransform m_RectTransform;
        protected ScrollRect m_ScrollRect;

        /// <summary>
        /// The normal height of each of the leaderboard items
        /// </summary>
        public float m_ItemHeight = 100;

        /// <summary>
        /// The normal width of each of the leaderboard items
        /// </summary>
        public float m_ItemWidth = 100;
        /// <summary>
        /// How many leaderboard entries should be created on start? Getting this value right will improve performance.
        /// </summary>
        [Tooltip ("How many leaderboard entries should be created on start? Getting this value right will improve performance.")]
        public int m_InitialPoolSize = 20;
        /// <summary>
        /// The vertical or horizontal scroll types
        /// </summary>
        public eLeaderboardScrollType m_ScrollType = eLeaderboardScrollType.SCROLL_VERTICAL;

        /// <summary>
        /// Keep track of all of the items added via the same avatar template gameobject
        /// </summary>
        protected Dictionary<GameObject, cAvatarDisplay> m_LeaderboardItems = new Dictionary<GameObject, cAvatarDisplay>();

        /// <summary>
        /// The item template that gets the template values from
        /// </summary>
        public GameObject m_ItemTemplate;

        /// <summary>
        /// The name used to submit scores to and pull scores from
        /// </summary>
        public string m_LeaderboardName = "Main";

        /// <summary>
        /// The order in which the lookups are done for the entries to display
        /// </summary>
        [Tooltip ("Should be listed in order of preference")]
        public List<eSocialType> m_SocialTypes = new List<eSocialType>();

        /// <summary>
        /// Flag to say whether or not we should use the Unity layout components to position the leaderboard items
        /// </summary>
        [Tooltip ("Try and use the Unity layout components (Recommended)")]
        public bool m_UseAutoLayout = false;        
        /// <summary>
        /// The position of the first item.
        /// </summary>
        public float m_FirstItemPos = 0f;
        /// <summary>
        /// Flag to say whether we want to refresh if we are enabled.
        /// </summary>
        public bool m_RefreshOnEnable = true;
        /// <summary>
        /// Used for the scroll to position functinoality. When we refresh, should we scroll to my position?
        /// </summary>
        public bool m_ScrollToMyPosition = true;
        /// <summary>
        /// The speed that we scroll to my position if we decided to
        /// </summary>
        public float m_ScrollTime = 1f;
        /// <summary>
        /// The display type (All Time / Weekly)
        /// </summary>
        public eLeaderboardDisplayType m_DisplayType = eLeaderboardDisplayType.ALL_TIME_HIGHSCORES;


        /// <summary>
        /// The history index for the displaying of the history to be looked up by the social player manager to access the correct score
        /// </summary>
        public int m_HistoryIndex = 0;
        /// <summary>
        /// Request the leaderboard scores from the native social service on refresh
        /// </summary>
        public bool m_UpdateFromDatabaseOnRefresh = true;
        /// <summary>
        /// The number of active items
        /// </summary>
        protected int m_NumActiveItems = 0;
        /// <summary>
        /// When scrolling to our item, the timer for how long we have been doing it
        /// </summary>
        private float m_ScrollTimer = 0f;
        /// <summary>
        /// A flag to say whether or not we are currently scrolling. This can change through other various events
        /// </summary>
        private bool m_IsScrolling = false;
        /// <summary>
        /// The normalised scroll position that we are scrolling to
        /// </summary>
        private float m_NormalisedScrollPos = 0f;


        /// <summary>
        /// Display to say we are refreshing the leaderboard
        /// </summary>
        public GameObject m_RefreshingDisplay;

        /// <summary>
        /// The amount of time between the checks to see if anyong is busy updating. We don't want to do all these calls every frame. This will save a lot of processing time
        /// </summary>
        [Tooltip ("This is the time between the initial requests to check if the services are logged in and if they are busy. These shouldn't be too frequent as the calls can be expensive")]
        public float m_TimeBetweenInitialRefreshRequests = 1.5f;
        /// <summary>
        /// Do we need to poll to check for busy comands from a service and then refresh when it has completed?
        /// </summary>
        protected bool m_RefreshQueued = false;
        /// <summary>
        /// The number of seconds since the request to check for diallog states
        /// </summary>
        protected float m_InitalRefreshRequestTimer = 0f;


        /// <summary>
        /// Tje incentive to show that will login you with facebook
        /// </summary>
        public GameObject m_FacebookLoginIncentiveDisplay;
        /// <summary>
        /// Tje incentive to show that will login you with game centre   
        /// </summary>
        public GameObject m_GameCenterLoginIncentiveDisplay;
        /// <summary>
        /// Position you want the incentive to show (if used). Note this IS 0 based, so 0 would be the first item, 1 would be the second etc
        /// </summary>
        [Tooltip ("Position you want the incentive to show (if used). Note this IS 0 based, so 0 would be the first item, 1 would be the second etc")]
        public int m_FacebookLoginIncentivePosition = 1;
        /// <summary>
        /// Position you want the incentive to show (if used). Note this IS 0 based, so 0 would be the first item, 1 would be the second etc
        /// </summary>
        public int m_GameCenterLoginIncentivePosition = 1;
        /// <summary>
        /// The number of refreshes since we were activated. This is so we only do certain things once
        /// </summary>
        protected int m_RefreshCount = 0;
        /// <summary>
        /// Whether or not we thought we were logged into Facebook at the last refresh
        /// </summary>
        protected bool m_FBLoggedIn = false;

        /// <summary>
        /// Invoked on every enable, after the items are reset and before any refresh is requested.
        /// </summary>
        public UnityEvent m_BeforeEnable;
        /// <summary>
        /// The unity events for after the list is refreshed for the first time since being enabled.
        /// </summary>
        public UnityEvent m_AfterRefresh;

        /// <summary>
        /// Store where we finished in the table
        /// </summary>
        protected int m_MyPosition;

        #endregion MEMBERS

        #region MONODEVELOP METHODS
        // Use this for initialization
        void Awake ()
        {
            // An empty list only logs a warning here. PopulateLeaderboard reads m_SocialTypes[0]
            // whenever a player is shown, so the list must have an entry by then.
            if (m_SocialTypes.Count == 0)
            {
                Debug.LogWarning ("Leaderboard " + gameObject.name + " must have a list of social types to use");
            }

            // Called for its side effect: it caches m_AddItemsToObjectTransform, which
            // AddNewAvatarItem needs when m_AddItemsToObject is set.
            GetItemParent ();
            
            // Pre-fills the pool. RefreshLeaderboard grows the pool later but never shrinks it.
            for ( int i = 0; i < m_InitialPoolSize; ++i )
            {
                AddNewAvatarItem();
            }
        }

        void OnEnable()
        {
            // Resetting the count makes m_AfterRefresh fire again on the first refresh after each
            // enable.
            m_RefreshCount = 0;
            
            SetScrollRect ();
            
            ResetLeaderboardItems ();
            
            ShowRefreshDisplay (true);
            ShowFacebookLoginIncentive (false);
            ShowGameCenterLoginIncentive (false);
            
            m_BeforeEnable.Invoke ();

            if (m_RefreshOnEnable == true)
            {
                RequestRefresh (true);
            }
            
            m_FBLoggedIn = false;
        }

        void OnDisable()
        {
            m_RefreshCount = 0;
            // A refresh still pending here is dropped. OnEnable queues a new one only when
            // m_RefreshOnEnable is set.
            m_RefreshQueued = false;
        }

        void Update()
        {
            if (m_RefreshQueued == true)
            {
                // While a refresh is queued, the services are polled once per
                // m_TimeBetweenInitialRefreshRequests seconds rather than every frame. With 1.5
                // the checks run at 1.5 s, 3 s and so on until none is waiting.
                m_InitalRefreshRequestTimer += Time.deltaTime;

                if (m_InitalRefreshRequestTimer >= m_TimeBetweenInitialRefreshRequests)
                {
                    // The timer is reset before the check, so a service that is still busy gets a
                    // full interval before the next check.
                    m_InitalRefreshRequestTimer = 0f;

                    bool dirty = false;
                    foreach (eSocialType socialType in m_SocialTypes)
                    {
                        // One waiting service is enough to postpone the whole refresh.
                        if (Main.SocialPlayerManager.WaitingForServiceRefresh(socialType))
                        {
                            dirty = true;
                            break;
                        }   
                    }

                    if (dirty == false)
                    {
                        // Update the leaderboard and show it
                        ShowRefreshDisplay(false);
                        RefreshLeaderboard();

                        // The queue is cleared only after a refresh has actually run.
                        m_RefreshQueued = false;
                    }   
                }
            }

            // Scroll to the top or bottom of the list
            if (m_IsScrolling == true && m_ScrollToMyPosition == true)
            {
                // Increment the scroll timer
                m_ScrollTimer += Time.deltaTime;

                // Cap
                if (m_ScrollTimer > m_ScrollTime)
                {
                    // Capping keeps the lerp factor at or below 1, so the last frame lands exactly
                    // on the target.
                    m_ScrollTimer = m_ScrollTime;
                }
                
                // Lerp to the position
    			if (m_ScrollType == eLeaderboardScrollType.SCROLL_HORIZONTAL)
    			{
    				// The horizontal scroll starts at the left (0) and moves toward the target.
    				m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(0f, m_NormalisedScrollPos, (m_ScrollTimer / m_ScrollTime));
    			}
    			else if (m_ScrollType == eLeaderboardScrollType.SCROLL_VERTICAL)
    			{
    				// In a ScrollRect, a vertical value of 1 is the top, so the offset is
    				// subtracted. Example: a target of 0.25 moves the value from 1 to 0.75.
    				m_ScrollRect.verticalNormalizedPosition = 1f - Mathf.Lerp(0f, m_NormalisedScrollPos, (m_ScrollTimer / m_ScrollTime));
    			}

                // Reached the end?
                if (m_ScrollTimer >= m_ScrollTime)
                {
                    // m_ScrollTime is the divisor of the lerp factor, so it is expected to be
                    // above zero.
                    m_IsScrolling = false;
                }
            }
        }

        #endregion MONODEVELOP METHODS

        #region LEADERBOARD METHODS

        /// <summary>
        /// Gets the social types.
        /// </summary>
        /// <returns>The social types.</returns>
        public List<eSocialType> GetSocialTypes()
        {
            return m_SocialTypes;
        }

        /// <summary>
        /// Sets the index of the history.
        /// </summary>
        /// <param name="historyIndex">History index.</param>
        public void SetHistoryIndex(int historyIndex)
        {
            m_HistoryIndex = historyIndex;
        }


        /// <summary>
        /// used to determine what the leaderboard is doing padding wise -all in horizontal or all in vertical must be scroll boxes
        /// </summary>
        /// <returns><c>true</c>, if scroll box was ised, <c>false</c> otherwise.</returns>
        public bool IsScrollBox()
        {
            // Always true, so the scroll-rect lookup and manual positioning paths are the ones
            // that run.
            return true;
        }

        /// <summary>
        /// Refresh the leaderboard
        /// </summary>
        /// <param name="force">If set to <c>true</c> force.</param>
        public virtual void RequestRefresh(bool force = false)
        {
            // This only hides the current list and queues the work. Update fills the list once no
            // service is waiting.
            ResetLeaderboardItems ();

            ShowFacebookLoginIncentive (false);
            ShowGameCenterLoginIncentive (false);

            ShowRefreshDisplay (true);

            if (force == true)
            {
                // Setting the timer at the threshold makes the next Update check right away.
                // Without force, the timer keeps whatever time it had already built up.
                m_InitalRefreshRequestTimer = m_TimeBetweenInitialRefreshRequests;
            }

            m_RefreshQueued = true;

            if (m_UpdateFromDatabaseOnRefresh == true)
            {
                cNativeSocialLeaderboard leaderboard = cNativeSocial.Agent.GetLeaderboardWithName(m_LeaderboardName, false, cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL);
                // When the agent does not know the leaderboard, no scores are requested, but the
                // queued refresh still runs.
                if ( leaderboard != null )
                {
                    cNativeSocial.Agent.GetLeaderboardScores(leaderboard);
                }
            }
        }

        /// <summary>
        /// Gets the item parent.
        /// </summary>
        /// <returns>The item parent.</returns>
        public GameObject GetItemParent()
        {
            // Caches the parent transform as a side effect. Positioning and the incentives rely on
            // it.
            if (m_AddItemsToObject == null)
            {
                m_AddItemsToObjectTransform = transform;
                return gameObject;     
            } 

            m_AddItemsToObjectTransform = m_AddItemsToObject.transform;

            return m_AddItemsToObject;
        }

        /// <summary>
        /// Sets the RectTransform.
        /// </summary>
        public void SetRectTransform()
        {
            m_RectTransform = GetItemParent ().GetComponent<RectTransform>();
            if (m_RectTransform == null)
            {
                Debug.LogError ("Can not find Rect Transform on " + GetItemParent ().gameObject.name);
            }
        }

        /// <summary>
        /// Sets the scroll rect.
        /// </summary>
        public void SetScrollRect()
        {
            if (IsScrollBox ())
            {
                // If there is a scroll rect on one of the children, get it and cache it
                if (m_ScrollRect == null)
                {
                    // Looked up once and kept. GetComponentInChildren also searches this object.
                    // The scroll step in Update dereferences m_ScrollRect, so one must exist when
                    // m_ScrollToMyPosition is set.
                    m_ScrollRect = GetComponentInChildren<ScrollRect> ();
                }
            }
        }

        /// <summary>
        /// Adds the new avatar item.
        /// </summary>
        protected void AddNewAvatarItem()
        {
            // Check for template values
            if (m_ItemTemplate == null)
            {
                Debug.Log ("Item Template is null. You must have an avatar item template");
                return;
            }

            RectTransform rectTransform;

            // Create the new component from the template
            GameObject newItem = Instantiate (m_ItemTemplate);

            // Change the name to be leaderboard_item_INDEX
            newItem.name = "leaderboard_item_" + m_LeaderboardItems.Count;
            
            // Set the parent
            if (m_AddItemsToObject == null)
            {
                newItem.transform.SetParent (gameObject.transform, false);
            } 
            else
            {
                newItem.transform.SetParent (m_AddItemsToObjectTransform, false);
            }

            // Reset the position
            rectTransform = newItem.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
            // The localPosition set next overrides this, so the item ends up at its parent's
            // origin.
            rectTransform.position = new Vector3 (0.0f, 0.0f, 0.0f);
            rectTransform.localPosition = new Vector3 (0.0f, 0.0f, 0.0f);

            // Turn off until needed & Store the component in the list
            cAvatarDisplay avatarDisplayComponent = newItem.GetComponent<cAvatarDisplay>();
            // A template without cAvatarDisplay still gets an instance parented, but that instance
            // is never tracked and never counts toward the pool.
            if (avatarDisplayComponent != null)
            {
                m_LeaderboardItems.Add (newItem, avatarDisplayComponent);
                avatarDisplayComponent.SetVisible(false);
            }
        }

        /// <summary>
        /// Refreshs the leaderboard.
        /// </summary>
        protected virtual void RefreshLeaderboard()
        {
            if (Main.SocialPlayerManager != null)
            {
                // Sort the scores
                if (m_DisplayType == eLeaderboardDisplayType.ALL_TIME_HIGHSCORES)
                {
                    // Ties are ordered with ME_FIRST.
                    Main.SocialPlayerManager.SortListByAllTimeHighScore(m_LeaderboardName, cSocialPlayerManager.eEqualResult.ME_FIRST);
                }
                else
                {
                    // Any display type other than all-time sorts by score at m_HistoryIndex.
                    Main.SocialPlayerManager.SortListByScore(m_LeaderboardName, m_HistoryIndex, cSocialPlayerManager.eEqualResult.ME_FIRST);
                }

                int numDisplayItemsNeeded = Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService( m_SocialTypes.ToArray() );
                int numPoolItems = m_LeaderboardItems.Count;

                // Grows the pool to the needed size. Example: 20 pooled and 23 needed adds 3
                // items.
                if (numDisplayItemsNeeded > numPoolItems)
                {
                    int numDiff = numDisplayItemsNeeded - numPoolItems;
                    for (int i = 0; i < numDiff; ++i)
                    {
                        AddNewAvatarItem();
                    }
                }

                // Everything is reset first, so pool items beyond the new count stay hidden.
                ResetLeaderboardItems();
                PopulateLeaderboard(numDisplayItemsNeeded);

                // The incentives are placed after population because their slot is found by
                // counting the active children.
                ShowFacebookLoginIncentive (true);
                ShowGameCenterLoginIncentive (true);

                // Runs after the incentives are placed, so they are laid out in line with the
                // items.
                PositionLeaderboardItems();

                // We must do this last, aftet all other is done
                AfterRefresh ();
                
                if (m_ScrollToMyPosition == true)
                {
                    // Uses m_MyPosition as set by PopulateLeaderboard just above.
                    ScrollToMyPosition (numDisplayItemsNeeded);
                }
            }
            else
            {
                ResetLeaderboardItems();
            }
            
        }

        

        
        /// <summary>
        /// The routines we need to do after the refresh process is complete
        /// </summary>
        protected void AfterRefresh ()
        {
            m_RefreshCount++;

            // Fires only on the first refresh since the object was enabled.
            if (m_RefreshCount == 1)
            {
                m_AfterRefresh.Invoke ();    
            }
        }

        /// <summary>
        /// Resets all leaderboard items and turn them off
        /// </summary>
        protected void ResetLeaderboardItems()
        {
            foreach (KeyValuePair<GameObject, cAvatarDisplay> item in m_LeaderboardItems)
            {
                item.Value.ResetToDefault();
                item.Value.SetVisible(false);
            }
        }

        /// <summary>
        /// Shows the refresh display.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        protected void ShowRefreshDisplay(bool show)
        {
            if ( m_RefreshingDisplay != null )
            {
                m_RefreshingDisplay.SetActive( show );
            }
        }

        /// <summary>
        /// Shows the facebook login incentive.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        protected void ShowFacebookLoginIncentive(bool show)
        {
            if ( m_FacebookLoginIncentiveDisplay != null )
            {
                // Passing false always hides the display. Passing true shows it only while
                // Facebook is not connected. Otherwise the display keeps its current state, which
                // the earlier hide calls leave off.
                if (show == false || (show == true && Main.SocialPlayerManager.IsConnetedToFacebook()==false))
                {
                    // Show the display
                    m_FacebookLoginIncentiveDisplay.SetActive(show);

                    if (show == true)
                    {
                        // Position the display in the list
                        int numActiveItems = 0;
                        int childCount = m_AddItemsToObjectTransform.childCount;
                        bool found = false;

                        // If the pos is 0, this will always go here
                        if (m_FacebookLoginIncentivePosition == 0)
                        {
                            m_FacebookLoginIncentiveDisplay.transform.SetAsFirstSibling();
                            found = true;
                        }

                        // Loop through each child to get the active items
                        for (int i = 0; i < childCount; ++i)
                        {
                            GameObject child = m_AddItemsToObjectTransform.GetChild(i).gameObject;
                            if (child.activeSelf == true)
                            {
                                ++numActiveItems;

                                // Is this the position?
                                if (numActiveItems == m_FacebookLoginIncentivePosition)
                                {
                                    found = true;
                                    // Index i + 1 places the display directly after child i.
                                    m_FacebookLoginIncentiveDisplay.transform.SetSiblingIndex(i + 1);
                                    break;
                                }
                            }
                        }

                        // Revert to last position
                        if (found == false)
                        {
                            m_FacebookLoginIncentiveDisplay.transform.SetAsLastSibling();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the game center login incentive.
        /// </summary>
        /// <param name="show">If set to <c>true</c> show.</param>
        protected void ShowGameCenterLoginIncentive(bool show)
        {
            if ( m_GameCenterLoginIncentiveDisplay != null )
            {
                // Same rules as the Facebook incentive, tested against SOCIAL_NATIVE.
                if (show == false || (show == true && Main.SocialPlayerManager.IsConnectedToSocialService(eSocialType.SOCIAL_NATIVE)==false))
                {
                    // Show the display
                    m_GameCenterLoginIncentiveDisplay.SetActive(show);

                    if (show == true)
                    {
                        // Position the display in the list
                        int numActiveItems = 0;
                        int childCount = m_AddItemsToObjectTransform.childCount;
                        bool found = false;

                        // If the pos is 0, this will always go here
                        if (m_GameCenterLoginIncentivePosition == 0)
                        {
                            m_GameCenterLoginIncentiveDisplay.transform.SetAsFirstSibling();
                            found = true;
                        }

                        // Loop through each child to get the active items
                        for (int i = 0; i < childCount; ++i)
                        {
                            GameObject child = m_AddItemsToObjectTransform.GetChild(i).gameObject;
                            if (child.activeSelf == true)
                            {
                                numActiveItems++;

                                // Is this the position?
                                if (numActiveItems == m_GameCenterLoginIncentivePosition)
                                {
                                    found = true;
                                    m_GameCenterLoginIncentiveDisplay.transform.SetSiblingIndex(i + 1);
                                    break;
                                }
                            }
                        }

                        // Revert to last position
                        if (found == false)
                        {
                            m_GameCenterLoginIncentiveDisplay.transform.SetAsLastSibling();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of active children in the items object transform.
        /// </summary>
        /// <returns>The number of active children.</returns>
        protected int GetNumberOfActiveChildren()
        {
            int numActive = 0;

            int count = m_AddItemsToObjectTransform.childCount;
            for (int i = 0; i < count; ++i)
            {
                GameObject child = m_AddItemsToObjectTransform.GetChild (i).gameObject;
                if (child.activeSelf == true)
                {
                    ++numActive;
                }
            }

            return numActive;
        }

        /// <summary>
        /// Populates the leaderboard.
        /// </summary>
        /// <param name="numDisplayItemsNeeded">Number display items needed.</param>
        protected virtual void PopulateLeaderboard(int numDisplayItemsNeeded)
        {
            m_NumActiveItems = 0;
            int previousNumNeeded = 0;

            foreach (KeyValuePair<GameObject, cAvatarDisplay> item in m_LeaderboardItems)
            {
                // previousNumNeeded is the 0-based rank. Pool items past numDisplayItemsNeeded
                // stay hidden.
                if (previousNumNeeded < numDisplayItemsNeeded)
                {
                    cSocialPlayer player = Main.SocialPlayerManager.GetPlayerAtIndexForSocialService(previousNumNeeded, m_SocialTypes.ToArray() );
                    // Falls back to the first listed type. The preferred type is the first
                    // connected one that is not SOCIAL_SELF.
                    eSocialType socialType = m_SocialTypes[0];

                    foreach (eSocialType type in m_SocialTypes)
                    {
                        if ((player.IsConnectedToSocialService(type) == true) && (type != eSocialType.SOCIAL_SELF))
                        {
                            socialType = type;
                            break;
                        }
                    }

                    item.Value.SetVisible(true);
                    // The rank shown is 1-based.
                    item.Value.ChangeSocialPlayer(player, socialType, previousNumNeeded + 1, m_DisplayType, m_LeaderboardName, m_HistoryIndex);
                    m_NumActiveItems++;

                    // Check if this is me
                    if (player == Main.SocialPlayerManager.GetMe())
                    {
                        // m_MyPosition is 0-based. It keeps its previous value when the local
                        // player is not in the list.
                        m_MyPosition = previousNumNeeded;
                    }
                }

                previousNumNeeded++;
            }
        }

        /// <summary>
        /// Positions the leaderboard items.
        /// </summary>
        public virtual void PositionLeaderboardItems()
        {
            if (m_UseAutoLayout == true)
            {
                // do nothing
            }
            else
            {
                if (IsScrollBox())
                {
                    if ( m_AddItemsToObjectTransform == null) GetItemParent();
                    if ( m_RectTransform == null ) SetRectTransform();

                    int childCount = m_AddItemsToObjectTransform.childCount;

                    // Spread out vertically
                    if (m_ScrollType == eLeaderboardScrollType.SCROLL_VERTICAL)
                    {
                        // Resize the component
                        float height = m_ItemHeight * m_NumActiveItems;
                        // Example: 5 active items of height 100 with m_FirstItemPos 20 give a
                        // height of 500 + 20 + 20 = 540.
                        m_RectTransform.sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, height + m_FirstItemPos + m_FirstItemPos); // twice the pos to leave a space at the bottom
                           
                        // Stretched vertical anchors (span 1) add no offset. Point anchors (span
                        // 0) move the first item down by half an item height. Example: 20 - 50 =
                        // -30.
                        float yPos = m_FirstItemPos - (1f - Mathf.Abs(m_RectTransform.anchorMax.y - m_RectTransform.anchorMin.y)) * (m_ItemHeight * 0.5f);

                        Vector3 pos = new Vector3(0, yPos, 0);

                        // Position the items
                        for (int i = 0; i < childCount; ++i)
                        {
                            Transform child = m_AddItemsToObjectTransform.GetChild(i).transform;
                            child.localPosition = pos;
                            child.localScale = new Vector3(1, 1, 1);

                            // Take away item height
                            pos.y -= m_ItemHeight;
                        }
                    }
                    // Spread out horizontally
                    else if (m_ScrollType == eLeaderboardScrollType.SCROLL_HORIZONTAL)
                    {
                        // Resize the component
                        float width = m_ItemWidth * m_NumActiveItems;
                        // Example: 5 items of width 100 with m_FirstItemPos 20 give a width of
                        // 520.
                        m_RectTransform.sizeDelta = new Vector2(width + m_FirstItemPos, m_RectTransform.sizeDelta.y);

                        // xpos starts from 0
                        float xPos = 0f;

                        Vector3 pos = new Vector3(xPos, 0, 0);
                        
                        // Position the items
                        for (int i = 0; i < childCount; ++i)
                        {
                            Transform child = m_AddItemsToObjectTransform.GetChild(i).transform;
                            child.localPosition = pos;
                            child.localScale = new Vector3(1, 1, 1);
                            
                            // Add item width
                            pos.x += m_ItemWidth;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls to my position.
        /// </summary>
        /// <param name="numDisplayItemsNeeded">Number display items needed.</param>
        public void ScrollToMyPosition(int numDisplayItemsNeeded)
        {
            ScrollToPosition(numDisplayItemsNeeded, m_MyPosition);
        }

        /// <summary>
        /// Sets up the parameters for scrolling to a specific leaderboard position
        /// </summary>
        /// <param name="numDisplayItemsNeeded">Number display items needed.</param>
        /// <param name="leaderboardItemPosition">Leaderboard item position.</param>
        public virtual void ScrollToPosition(int numDisplayItemsNeeded, int leaderboardItemPosition)
        {
            m_NormalisedScrollPos = 0f;

            // The target is rank divided by the number of entries. Example: rank 5 of 20 gives
            // 0.25. Rank 0 or an empty list stays at 0, which is the top or the left.
            if (leaderboardItemPosition > 0 && numDisplayItemsNeeded > 0)
            {
                m_NormalisedScrollPos = (float)leaderboardItemPosition / (float)numDisplayItemsNeeded;
            }

            // The last entry always scrolls fully to the end. This includes the single-entry case,
            // where rank 0 gives 1.
            if (leaderboardItemPosition == numDisplayItemsNeeded - 1)
            {
                m_NormalisedScrollPos = 1f;
            }

            m_IsScrolling = true;

            // Restarting the timer lets a new target interrupt a scroll that is still running.
            m_ScrollTimer = 0f;
        }

        #endregion LEADERBOARD METHODS

        #region ENUMERATORS
        /// <summary>
        /// Scroll Type
        /// </summary>
        public enum eLeaderboardScrollType
        {
            /// <summary>
            /// Scroll the leaderboard from top to bottom
            /// </summary>
            SCROLL_VERTICAL,
            /// <summary>
            /// Scroll the leaderboard from left to right
            /// </summary>
            SCROLL_HORIZONTAL
        }

        /// <summary>
        /// WEEKLY_SCORES, like any value other than ALL_TIME_HIGHSCORES, sorts by the score at
        /// m_HistoryIndex.
        /// </summary>
        public enum eLeaderboardDisplayType
        {
            ALL_TIME_HIGHSCORES,
            WEEKLY_SCORES
        }
        #endregion ENUMERATORS
    }
}
