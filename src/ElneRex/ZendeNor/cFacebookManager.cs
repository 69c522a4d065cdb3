namespace ElneRex.ZendeNor
{
	using System.Collections.Generic;
	using System.Collections;
	using System.Text;
	using Facebook.Unity;
	using Facebook.MiniJSON;
	using Facebook.Unity.Mobile;

	using UnityEngine;
	using UnityEngine.Networking;
	
	using Soomla.Profile;
	
	using ElneRex.ZendeNor.IxraBex;

	#pragma warning disable 1591
	public class cFacebookManager : MonoBehaviour
	#pragma warning restore 1591
	{
		#region Delegates
		/// <summary>Delegate for OnManualFBLoginCall. Triggered a frame before the login is fired</summary>
		public static System.Action OnManualFBLoginCall = delegate() { };
		/// <summary>Delegate for OnFBInitComplete</summary>
		public static System.Action OnFBInitComplete = delegate () { };
		/// <summary>Delegate for OnFBLoginSuccess</summary>
		public static System.Action OnFBLoginSuccess = delegate () { };
		/// <summary>Delegate for OnFBLoginCancelled. (cancelled by the user)</summary>
		public static System.Action OnFBLoginCancelled = delegate () { };
		/// <summary>Delegate for OnFBFirstEverLoginSuccess</summary>
		public static System.Action OnFBFirstEverLoginSuccess = delegate () { };
		/// <summary>Delegate for OnFBLoginFailed</summary>
		public static System.Action OnFBLoginFailed = delegate () { };
		/// <summary>Delegate for OnFBLogout</summary>
		public static System.Action OnFBLogout = delegate () { };
		/// <summary>Delegate for OnShareStorySuccess</summary>
		public static System.Action OnShareStorySuccess = delegate () { };
		/// <summary>Delegate for OnShareStoryFailed</summary>
		public static System.Action OnShareStoryFailed = delegate () { };
		/// <summary>Delegate for OnAppRequestSent</summary>
		public static System.Action OnAppRequestSent = delegate () { };
		/// <summary>Delegate for OnAppRequestCancelled (i.e. not sent)</summary>
		public static System.Action OnAppRequestCancelled = delegate () { };
		/// <summary>Delegate for OnFacebookConflictOccured</summary>
		public static System.Action OnFBConflictOccured = delegate () { };
		/// <summary>Delegate for OnFBConflictContinue</summary>
		public static System.Action OnFBConflictContinue = delegate () { };
		/// <summary>Delegate for OnFBConflictCancel</summary>
		public static System.Action OnFBConflictCancel = delegate () { };
		/// <summary>Delegate for a downloaded a list of priv.InvitableFriends</summary>
		public static System.Action OnFBInviteListDownloaded = delegate () { };
		/// <summary>Delegate for trying to obtain a list of priv.InvitableFriends but failed</summary>
		public static System.Action OnFBInviteListDownloadFailed = delegate () { };
		/// <summary>Delegate for inviting friends through the native interface but failed</summary>
		public static System.Action OnFBInviteFailed = delegate () { };
		/// <summary>Delegate for calling the Graph to like and end point and receiving a successful response.</summary>
		public static System.Action OnFBGraphLikeSuccessful = delegate () { };
		/// <summary>Delegate for calling the Graph to like and end point and receiving a cancelled response.</summary>
		public static System.Action OnFBGraphLikeCancelled = delegate () { };
		/// <summary>Delegate for calling the Graph to like and end point and receiving a failed response.</summary>
		public static System.Action OnFBGraphLikeFailed = delegate () { };
		#endregion
		
		// Member Properties
		private bool				m_IsInitialised			= false;
		private	string				m_LastResponse			= string.Empty;
		private eFacebookState		m_State					= eFacebookState.STATE_NOT_LOGGED_IN;
		
		// Toggle Editor properties
		private bool				m_UseSoomlaProfileComponent;
		
		// ------------------------------------------------------------
		// FACEBOOK GRAPH
		// ------------------------------------------------------------

		/// <summary>If you want to force a graph version, specify the number here (e.g. v2.3), otherwise leave blank</summary>
		[Header("Facebook Graph")]
		[Tooltip("If you want to force a graph version, specify the number here (e.g. v2.3), otherwise leave blank")]
		public string				m_ForceGraphVersion		= string.Empty;
		
		// ------------------------------------------------------------
		// FACEBOOK PERMISSIONS
		// ------------------------------------------------------------

		/// <summary>Should be kept as simple as possible and have Read permissions only</summary>
		[Header("Facebook Permissions")]
		[Tooltip("Should be kept as simple as possible and have Read permissions only")]
		public List<string>			m_BasicPermissions		= new List<string>() {"public_profile", "user_friends"};
		
		// ------------------------------------------------------------
		// FRIENDS
		// ------------------------------------------------------------

		/// <summary>How many friends should be fetched by default. Note that if the game is a pre-Graph 2.0 game then you may need to set this high (5000) as you can no longer just return friends who are playing (this is filtered later)</summary>
		[Header("Friend Limits")]
		[Tooltip("How many friends should be fetched by default. Note that if the game is a pre-Graph 2.0 game then you may need to set this high (5000) as you can no longer just return friends who are playing (this is filtered later)")]
		public int					m_MaxNumFriends			= 50;
		
		// ------------------------------------------------------------
		// AVATARS
		// ------------------------------------------------------------
		
		/// <summary>Width of the avatar</summary>
		[Header("Avatar Setup")]
		public int					m_AvatarWidth			= 128;
		
		/// <summary>Height of the avatar</summary>
		public int					m_AvatarHeight			= 128;
		
		// ------------------------------------------------------------
		// DATABASE
		// ------------------------------------------------------------

		/// <summary>Enable for the DB to be used - use this ONLY for sending the Player's ID to your central storage</summary>
		[Header("Database Sync")]
		public bool					m_UseDatabase					= true;
		
		/// <summary>Enable for User IDs to be tracked and handled on login/logout</summary>
		public bool                 m_TrackUserIdsAndProcessConflicts = true;
		
		/// <summary>Let the system request a list of priv.Invitable Friends list automatically</summary>
		[Header("Invites")]
		[Tooltip("This will download a list of non-app users who can be invited to play. Note that this is only available if there is a FB canvas presence for the game")]
		public bool                 m_DownloadInvitableFriends		= true;
		public int					m_NumInvitableFriendsToGet		= 50;
		
		/// <summary>If using SDK 7.1.0 onwards and have the Facebook app installed, the App Invites system will be used which references this URL. May need to create this here: https://developers.facebook.com/quickstarts/?platform=app-links-host</summary>
		[Tooltip("If using SDK 7.1.0 onwards and have the Facebook app installed, the App Invites system will be used which references this URL. May need to create this here: https://developers.facebook.com/quickstarts/?platform=app-links-host")]
		public string               m_InviteAppLink					= string.Empty;
		
		/// <summary>If using SDK 7.1.0 onwards and have the Facebook app installed, the App Invites system will be used which references this File. Just enter the file name and extension, not the path (this is setup below)</summary>
		[Tooltip("If using SDK 7.1.0 onwards and have the Facebook app installed, the App Invites system will be used which references this File. Just enter the file name and extension, not the path (this is setup below)")]
		public string               m_InvitePreviewImageLinkFile    = string.Empty;
		/// <summary>Use the path from remotedatamanager, this will use the CDN if available and allows the file to be updated on FB side</summary>
		[Tooltip("Tick this if you want to use the path generated by the remotedatamanager (recommended as this will use the CDN and can be updated). This will automatically look in the 'external/fbstories/img' folder or as otherwise defined")]
		public bool                 m_UseRemoteDataDownloadPath     = true;
		
		/// <summary>Custom path for the invite preview image, used only when the remote data download path is not used</summary>
		[Tooltip("If you want to use your own path rather than the remote data path then enter it here. Note this will be ignored is he use remote data download path box is ticked")]
		public string               m_CustomDataDownloadPath        = string.Empty;
		
		// private
		private List<string>		m_GivenPermissions = new List<string>();
		
		// Soomla check
		private bool                m_CheckLoginFromSoomlaInit  = false;
		private float               m_LoginFromSoomlaMaxTime    = 10.0f;
		private float               m_LoginFromSoomlaTimer      = 0.0f;

		// Login Rewards
		/// <summary>This is a seperate component. cFBLoginReward class can be overridden to be customised per game. Attach as a seperate component to this game object. Note that this is a little outdated and you may be better off writing a custom class per game and listening for the OnLoginSuccess event from the Action delegates</summary>
		[Header("Login Rewards")]
		[Tooltip("This is a seperate component. cFBLoginReward class can be overridden to be customised per game. Attach as a seperate component to this game object. Note that this is a little outdated and you may be better off writing a custom class per game and listening for the OnLoginSuccess event from the Action delegates")]
		public cFBLoginRewards		m_FBLoginRewards;
		
		private bool				m_QueueGiveLoginRewards;
		private bool				m_FirstTimeLogin;
		
		// Sharing
		private cFBSharing          m_SharingStories;
		
		private const string        m_FBFirstTimeKey		     = "FB_Logged_In_Before";
		private const string        m_FBLastKnownUserIDKey	     = "FB_Last_Known_User_ID";
		
		// Invites
		private List<cFBInvitableFriends>	m_InvitableFriends			= new List<cFBInvitableFriends>();
		private eInvitableFriendsStatus		m_InvitableFriendStatus		= eInvitableFriendsStatus.IDLE;
		private eInvitableFriendAvatarStatus m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.IDLE;
		
		// Likes
		private FacebookDelegate<IGraphResult>	m_LikeCallback;

		#region Inner Classes
		/// <summary>Helper Classo for the similarly named priv.InvitableFriends and the DeleteInvitableFriendWithID()</summary>
		[System.Serializable]
		public class cFBInvitableFriends
		{
			// Avatar
			/// <summary>The avatar. Careful what you do with this one as it may break the associated functionality further down the line</summary>
			public Texture2D		m_Avatar;
			/// <summary>Dirty flag. If this gets reset to false elsewhere, check other methods because this may break the avatar downloading further down the line</summary>
			public bool				m_AvatarDirty;
			
			/// <summary>The ID of the invitable friend. This is FB id, not social id</summary>
			public string			m_Id			= string.Empty;
			/// <summary>The name of the friend</summary>
			public string			m_Name			= string.Empty;
			/// <summary>URL of the image. (Cached from when first downloaded?)</summary>
			public string			m_ImageUrl		= string.Empty;
			
			/// <summary>Constructor for each invitable friend</summary>
			/// <param name="id">Player ID (FB, not social id)</param>
			/// <param name="name">name</param>
			/// <param name="imageUrl">URL of the image</param>
			public cFBInvitableFriends(string id, string name, string imageUrl)
			{
				this.m_Id = id;
				this.m_Name = name;
				this.m_ImageUrl = imageUrl;
			
				this.m_Avatar = null;
				this.m_AvatarDirty = false;
			}
			
			/// <summary>GetAvatar from FB</summary>
			/// <returns><c>true</c>, if avatar was ready, <c>false</c> otherwise.</returns>
			/// <param name="socialType">Social type (FB).</param>
			/// <param name="avatar">Reference to load the avatar into</param>
			public bool GetAvatar(eSocialType socialType, ref Texture2D avatar)
			{
				// This returns false when the service is not connected, or when the avatar is
				// missing and there is no default texture. In those cases the avatar reference is
				// left unchanged.
				if(Main.SocialPlayerManager.IsConnectedToSocialService(socialType))
				{
					if(this.m_Avatar == null)
					{
						if(Main.SocialPlayerManager.HasDefaultTexture())
						{
							avatar = Main.SocialPlayerManager.GetDefaultTexture();
							return true;
						}
						
						return false;
					}
					else
					{
						avatar = this.m_Avatar;
					}
					
					return true;
				}
				
				return false;
			}
		};

		// private
		private delegate void LoadPictureCallback(Texture texture, cSocialPlayerData playerData);
		private delegate void LoadInvitableFriendPictureCallback(Texture texture, cFBInvitableFriends invitableFriend);
		#endregion

		/// <summary>Conflict</summary>
		public enum eFacebookConflictState
		{
			STATE_NO_CONFLICT = 0,
			STATE_WAITING_FOR_USER_CHOICE,
			STATE_ACCEPT_REMOTE_CONFLICT,
			STATE_ACCEPT_REMOTE_CONFLICT_FIRST_DEVICE_LOGIN,
			STATE_CANCELED_CONFLICT
		};
		private eFacebookConflictState m_FBConflictState = eFacebookConflictState.STATE_NO_CONFLICT;

		public enum eInvitableFriendsStatus
		{
			IDLE = 0,
			REQUESTED,
			DOWNLOADING,
			DOWNLOADED
		};
		public enum eInvitableFriendAvatarStatus
		{
			IDLE = 0,
			REQUESTED,
			DOWNLOADING
		};

		/// <summary>
		/// The numeric values must stay in ascending order, because IsLoggedIn compares states with
		/// &lt; and &gt;. BUSY sits above LOGGED_IN, so it survives a login check but is reset once
		/// the SDK reports logged out.
		/// </summary>
		public enum eFacebookState
		{
			STATE_NOT_LOGGED_IN = 0,
			STATE_LOGGING_IN = 100,
			STATE_LOGGED_IN = 200,
			STATE_BUSY = 300
		};
		
		/// <summary>When doing an App Request we can filter the results to App Users only or Non App Users only</summary>
		public enum eAppRequestFilter
		{
			NONE = 0,
			APP_USERS_ONLY,
			NON_APP_USERS_ONLY,
		};

		#region Setup methods
		private void Awake ()
		{
			Main.FacebookManager = this;
		}
		private void Start()
		{
			// Get PlayerPrefs ready
			if(!PlayerPrefs.HasKey(m_FBFirstTimeKey))
			{
				// 0 means no login has completed on this device. FBLoginCallback_Success sets it
				// to 1.
				PlayerPrefs.SetInt(m_FBFirstTimeKey, 0);
			}

			// Set ref if it's null
			if(m_FBLoginRewards == null)
			{
				m_FBLoginRewards = GetComponent<cFBLoginRewards>();
			}
			if(m_SharingStories == null)
			{
				m_SharingStories = GetComponent<cFBSharing>();
			}

			// Start up
			if(!this.m_UseSoomlaProfileComponent)
			{
				this.CallFBInit();
			}
			
			// With the FB app installed the native invite system is used instead of the list
			if(Main.RalsaTro.IsFacebookAppInstalled())
			{
				m_DownloadInvitableFriends = false;
			}
			
		}
		
		private void Update()
		{
			// Login checking
			if(m_CheckLoginFromSoomlaInit)
			{
				m_LoginFromSoomlaTimer += Time.deltaTime;
				if(m_LoginFromSoomlaTimer < m_LoginFromSoomlaMaxTime)
				{
					if(FB.IsLoggedIn)
					{
						m_CheckLoginFromSoomlaInit = false;
						this.CallGetMeAndFriends();
					}
				}
				else
				{
					m_CheckLoginFromSoomlaInit = false;
				}
			}
			
			// Login Reward Processing
			if(m_QueueGiveLoginRewards)
			{
				if(IsLoggedIn() == false)
				{
					m_QueueGiveLoginRewards = false;
				}
				else if (Main.SocialPlayerManager.IsWaitingForServiceRefresh(eSocialType.SOCIAL_FACEBOOK)==false)
				{
					if(m_FBLoginRewards != null)
					{
						if(m_FBLoginRewards.ShouldRequestRewards())
						{
							m_FBLoginRewards.GiveReward(m_FirstTimeLogin);
						}
					
						// ALWAYS CALL!
						if(m_FBLoginRewards.HaveRewardsBeenProcessed())
						{
							m_QueueGiveLoginRewards = false;
						}
					}
				}
			}
			
			// Manage Status of Invitable Friends List Downloading
			if(m_DownloadInvitableFriends)
			{
				// Calling this every frame while REQUESTED is fine, because
				// GetInvitableFriendsList switches the status to DOWNLOADING straight away. The
				// request therefore goes out only once.
				if(m_InvitableFriendStatus == eInvitableFriendsStatus.REQUESTED)
				{
					GetInvitableFriendsList(false, m_NumInvitableFriendsToGet);
				}
				// Avatars are fetched one friend at a time. The status becomes DOWNLOADING while a
				// request is in flight, and the avatar callback sets it back to REQUESTED, so the
				// next frame moves on to the next friend whose m_Avatar is still null. The scan
				// only ends when every entry has a non-null m_Avatar.
				if(m_InvitableFriendsAvatarStatus == eInvitableFriendAvatarStatus.REQUESTED)
				{
					int numInvites = m_InvitableFriends.Count;
					if(numInvites == 0)
					{
						m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.IDLE;
					}
					
					bool foundInvite = false;
					for(int i = 0; i < numInvites; i++)
					{
						if(m_InvitableFriends[i].m_Avatar == null)
						{
							m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.DOWNLOADING;
							foundInvite = true;
							GetAvatar(m_InvitableFriends[i]);
							break;
						}
					}
					if(foundInvite == false)
					{
						m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.IDLE;
					}
				}
			}
		}
		#endregion

		#region Conflict management
		/// <summary>Determines whether tehere was a conflict on login.</summary>
		/// <returns><c>true</c> if this instance is waiting for conflict resolution; otherwise, <c>false</c>.</returns>
		public bool IsWaitingForConflictResolution()
		{
			// With conflict tracking disabled, all four queries return false whatever
			// m_FBConflictState holds.
			if(!m_TrackUserIdsAndProcessConflicts) return false;
			return m_FBConflictState == eFacebookConflictState.STATE_WAITING_FOR_USER_CHOICE;
		}

		/// <summary>Determines whether the system should accept conflicting external data. This is the <c>continue</c> option in the conflicts menu</summary>
		/// <returns><c>true</c> if this instance should accept remote conflict; otherwise, <c>false</c>.</returns>
		public bool ShouldConflictAcceptRemoteData()
		{
			if(!m_TrackUserIdsAndProcessConflicts) return false;
			return m_FBConflictState == eFacebookConflictState.STATE_ACCEPT_REMOTE_CONFLICT;
		}
		
		/// <summary>Determines whether the system should accept conflicting external data on the first device log in (straight after installing the app)</summary>
		/// <returns><c>true</c> if this instance should accept remote conflict first device login; otherwise, <c>false</c>.</returns>
		public bool ShouldConflictAcceptRemoteFirstDeviceLogin()
		{
			if(!m_TrackUserIdsAndProcessConflicts) return false;
			return m_FBConflictState == eFacebookConflictState.STATE_ACCEPT_REMOTE_CONFLICT_FIRST_DEVICE_LOGIN;
		}
		
		/// <summary>Determines whether there was a conflict the player cancelled</summary>
		/// <returns><c>true</c> if this instance conflict was cancelled; otherwise, <c>false</c>.</returns>
		public bool ConflictWasCancelled()
		{
			if(!m_TrackUserIdsAndProcessConflicts) return false;
			return m_FBConflictState == eFacebookConflictState.STATE_CANCELED_CONFLICT;
		}
		#endregion

		#region Facebook Core
		private void BuildAPICall(ref string apiCall)
		{
			// The version is put in front as its own path segment. For example, "v2.3" with
			// "/me/permissions" gives "/v2.3/me/permissions", so the setting must not contain
			// slashes.
			if(!string.IsNullOrEmpty(m_ForceGraphVersion))
			{
				apiCall = "/" + m_ForceGraphVersion + apiCall;
			}
		}
		
		/// <summary>Is the player logged in?</summary>
		/// <returns></returns>
		public bool IsLoggedIn()
		{
			// This check also brings m_State in line with the SDK. NOT_LOGGED_IN and LOGGING_IN
			// are raised to LOGGED_IN once the SDK is logged in. While the SDK is logged out,
			// LOGGED_IN and BUSY drop to NOT_LOGGED_IN, but LOGGING_IN is kept, so a login still
			// in progress is not cleared.
			if(FB.IsLoggedIn)
			{
				if(m_State < eFacebookState.STATE_LOGGED_IN)
				{
					m_State = eFacebookState.STATE_LOGGED_IN;
				}
			}
			else
			{
				if(m_State > eFacebookState.STATE_LOGGING_IN)
				{
					m_State = eFacebookState.STATE_NOT_LOGGED_IN;
				}
			}
			
			return FB.IsLoggedIn;
		}

		/// <summary>Determines whether this instance is logging in the player. To be used instead of attempting log in multiple times.</summary>
		/// <returns><c>true</c> if this instance is logging in; otherwise, <c>false</c>.</returns>
		public bool IsLoggingIn()
		{
			return m_State == eFacebookState.STATE_LOGGING_IN;
		}
		
		private void CallFBInit()
		{
			if(!m_IsInitialised)
			{
				FB.Init(this.OnInitComplete, this.OnHideUnity, null);
			}
		}
		private bool m_HasLoggedActivation = false;
		/// <summary>OnInit complete. Checks to see if we're logged in and if so, gets info and friends</summary>
		public void OnInitComplete()
		{
			m_IsInitialised = true;
			// ActivateApp is logged once per component instance, even if init completes more than
			// once.
			if(!m_HasLoggedActivation)
			{
				FB.ActivateApp();
				this.m_HasLoggedActivation = true;
			}
			if(FB.IsLoggedIn)
			{
				this.CallGetMeAndFriends();
				ProcessLoginRewards();
			}
			else
			{
				// The SDK was not logged in at init, so Update watches for a session to appear.
				m_LoginFromSoomlaTimer = 0.0f;
				m_CheckLoginFromSoomlaInit = true;
			}
			
			// Trigger Manager level delegate
			OnFBInitComplete();
		}
		private void OnHideUnity(bool isGameShown)
		{
			
		}
		
		/// <summary>Call Login request, if login is successful the FBLoginCallback_Success() below will be called</summary>
		public void CallFBLogin()
		{
			// Trigger Manager level delegate
			OnManualFBLoginCall();
			
			// Nothing here prevents a second login while one is running. Callers should check
			// IsLoggingIn first. OnManualFBLoginCall fires before the state changes.
			m_State = eFacebookState.STATE_LOGGING_IN;
			FB.LogInWithReadPermissions(m_BasicPermissions, LoginCallback);
		}
		private string BuildPermissionRequestString()
		{
			string permissions = string.Empty;
			foreach(string perm in m_BasicPermissions)
			{
				if(permissions.Length > 0)
				{
					permissions += ",";
				}
				permissions += perm;
			}

			return permissions;
		}
		private void BuildGivenPermissionList(string response, bool clearFirst)
		{
			if(clearFirst)
			{
				m_GivenPermissions.Clear();
			}
			
			Dictionary<string, object> dict = Json.Deserialize(response) as Dictionary<string, object>;
			if(dict == null || !dict.ContainsKey("data"))
			{
				return;
			}
			
			// The response is expected as {"data":[{"permission":...}, ...]}. If "data" is missing
			// or the JSON does not parse, the method returns early, leaving the list cleared when
			// clearFirst is true. A non-list "data" value throws InvalidCastException.
			List<object> dataList =  (List<object>)( dict["data"] );
			foreach(IDictionary value in dataList)
			{
				m_GivenPermissions.Add((string)value["permission"]);
			}
		}
		private void LoginCallback(ILoginResult result)
		{
			if(result.Error != null)
			{
				FBLoginCallback_Failed(result.Error);
			}
			else
			{
				if(FB.IsLoggedIn && !result.Cancelled)
				{
					// Due to a bug in the SEP 2016 SDK we now get our permissions manually
					string apiCall = "/me/permissions";
					this.BuildAPICall(ref apiCall);
					
					// The permissions request is asynchronous, and FBLoginCallback_Success runs
					// before it returns. Until then m_GivenPermissions may be empty, so an
					// immediate CallLikeRequest would ask for publish permission again.
					FB.API(apiCall, HttpMethod.GET, (IGraphResult response) =>
					{
						this.BuildGivenPermissionList(response.RawResult, true);
					});
					
					FBLoginCallback_Success();
				}
				else
				{
					FBLoginCallback_Cancelled();
				}
			}
		}

		/// <summary>Triggered when a login attempt fails</summary>
		/// <param name="error">Error code / message</param>
		public void FBLoginCallback_Failed(string error)
		{
			m_LastResponse = "Error Response:\n" + error;
			
			m_State = eFacebookState.STATE_NOT_LOGGED_IN;

			// Trigger Manager level hooks
			OnFBLoginFailed();
		}

		/// <summary>What happens when a login request is cancelled (i.e. by the user)</summary>
		public void FBLoginCallback_Cancelled()
		{
			m_LastResponse = "Login cancelled by Player";
			
			m_State = eFacebookState.STATE_NOT_LOGGED_IN;

			// Trigger Manager level hooks
			OnFBLoginCancelled();
		}

		/// <summary>What happens when the Login attempt is successful</summary>
		public void FBLoginCallback_Success()
		{
			m_LastResponse = "Login was successful!";
			
			m_State = eFacebookState.STATE_LOGGED_IN;
			
			if(m_TrackUserIdsAndProcessConflicts)
			{
				if(PlayerPrefs.HasKey(m_FBLastKnownUserIDKey))
				{
					string lastKnownID = PlayerPrefs.GetString(m_FBLastKnownUserIDKey);
					// A stored ID that matches, or is empty, means the same account, so there is
					// no conflict. A different ID waits for the player's choice. Its ID is not
					// stored here; it is stored only if the player picks Continue.
					if((string.Compare(lastKnownID, AccessToken.CurrentAccessToken.UserId)==0) || string.IsNullOrEmpty(lastKnownID))
					{
						ResetConflictState();
					}
					else
					{
						// The state is set before the delegate fires, so handlers already see
						// IsWaitingForConflictResolution return true.
						m_FBConflictState = eFacebookConflictState.STATE_WAITING_FOR_USER_CHOICE;
						OnFBConflictOccured();
					}
				}
				else
				{
					// If no ID was ever stored, this is the first login on this device. Remote
					// data is accepted and the ID is stored immediately.
					this.m_FBConflictState = eFacebookConflictState.STATE_ACCEPT_REMOTE_CONFLICT_FIRST_DEVICE_LOGIN;
					SetLastKnownFBUserID();
				}
			}
			else
			{
				ResetConflictState();
			}
			
			// These are reset before CallGetMeAndFriends, because its callback is what sets the
			// invitable list back to REQUESTED.
			m_InvitableFriendStatus	= eInvitableFriendsStatus.IDLE;
			m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.IDLE;
			
			this.CallGetMeAndFriends();
			
			// Start creates this key with 0, so the first successful login on a device sets it to
			// 1. OnFBFirstEverLoginSuccess then fires once, before OnFBLoginSuccess.
			if(PlayerPrefs.GetInt(m_FBFirstTimeKey)==0)
			{
				PlayerPrefs.SetInt(m_FBFirstTimeKey, 1);
				
				// Trigger Manager level hooks
				OnFBFirstEverLoginSuccess();
			}
			
			PlayerPrefs.Save();

			// Trigger Manager level hooks
			OnFBLoginSuccess();
		}

		/// <summary>Get the last reponse form FB.</summary>
		/// <returns>The last response.</returns>
		public string GetLastResponse()
		{
			return m_LastResponse;
		}
		#endregion

		#region Action Events for the Conflict Popup
		/// <summary>Called from the UI if the conflict window Continue button is pressed</summary>
		public void PlayerConflict_Continue()
		{
			// The ID is saved and OnFBConflictContinue is raised before the state changes.
			// Handlers of that delegate still see STATE_WAITING_FOR_USER_CHOICE.
			SetLastKnownFBUserID();
			OnFBConflictContinue();
			m_FBConflictState = eFacebookConflictState.STATE_ACCEPT_REMOTE_CONFLICT;
		}
		
		/// <summary>Called form UI if the conflict window Cancel button is pressed</summary>
		public void PlayerConflict_Cancel()
		{
			// Logout runs first, so OnFBLogout fires before the state becomes CANCELED and
			// OnFBConflictCancel fires.
			CallFBLogout();
			m_FBConflictState = eFacebookConflictState.STATE_CANCELED_CONFLICT;
			OnFBConflictCancel();
		}
		
		public void SetLastKnownFBUserID()
		{
			PlayerPrefs.SetString(m_FBLastKnownUserIDKey, AccessToken.CurrentAccessToken.UserId);
			PlayerPrefs.Save();
		}
		
		public void ResetConflictState()
		{
			m_FBConflictState = eFacebookConflictState.STATE_NO_CONFLICT;
		}
		#endregion

		#region Logout
		/// <summary>Call for the player to logout of Facebook</summary>
		public void CallFBLogout()
		{
			if(m_UseSoomlaProfileComponent)
			{
				Soomla.Profile.SoomlaProfile.Logout(Soomla.Profile.Provider.FACEBOOK);
			}
			else
			{
				FB.LogOut();
				// FB.LogOut is checked synchronously, and the callback runs here only if the SDK
				// already reports logged out. On the Soomla path, FBLogoutCallback is not called
				// from this method.
				if(FB.IsLoggedIn == false)
				{
					FBLogoutCallback();
				}
			}
		}
		
		/// <summary>Called when playe has logged out</summary>
		public void FBLogoutCallback()
		{
			// Need to reset FB State:
			m_State = eFacebookState.STATE_NOT_LOGGED_IN;
			
			if(m_UseDatabase)
			{
			}
			
			// Remove Facebook Social Players from list
			if(Main.SocialPlayerManager!=null)
			{
				Main.SocialPlayerManager.RemoveAllSocialPlayersWithService(eSocialType.SOCIAL_FACEBOOK);
			}
			
			// m_InvitableFriends keeps its entries after logout. GetNumberOfInvitableFriends still
			// reports 0, because the status is no longer DOWNLOADED.
			this.m_InvitableFriendStatus	= eInvitableFriendsStatus.IDLE;
			this.m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.IDLE;

			// Trigger Manager level hooks
			OnFBLogout();
		}
		#endregion

		#region Login Rewards
		/// <summary>Sets the new reward count so that the Login Rewards know how much to grant</summary>
		/// <param name="rewardCount">Reward count.</param>
		public void SetRewardCount(int rewardCount)
		{
			if(m_FBLoginRewards != null)
			{
				m_FBLoginRewards.SetRewardCount(rewardCount);
			}
		}
		
		/// <summary>Sees whether there is a Login Reward component and if so processes the rewards.</summary>
		public void ProcessLoginRewards()
		{
			if(m_FBLoginRewards != null)
			{
				m_QueueGiveLoginRewards = true;
				SetFirstTimeLogin(false);
			}
		}
		
		/// <summary>Sees if this is the player's first time logging in.</summary>
		/// <param name="status">First time login = true, not = false.</param>
		public void SetFirstTimeLogin(bool status)
		{
			m_FirstTimeLogin = status;
		}
		#endregion

		#region Avatar Downloading
		/// <summary>Gets the avatar icon of the player and stores it in the player data once downloaded</summary>
		/// <param name="playerData">Player Data of the player</param>
		public void GetAvatar(cSocialPlayerData playerData)
		{
			LoadPictureAPI(cFacebookUtil.GetPictureURL(playerData.ID, m_AvatarWidth, m_AvatarHeight), playerData, GetAvatarCallback);
		}
		
		/// <summary>Gets the avatar icon of the invitable friend and stores it once downloaded</summary>
		/// <param name="invitableFriend">The invitable friend</param>
		public void GetAvatar(cFBInvitableFriends invitableFriend)
		{
			LoadPictureURL(invitableFriend.m_ImageUrl, invitableFriend, GetInvitableFriendAvatarCallback);
		}

		/// <summary>Gets the social players.</summary>
		private void CallGetMeAndFriends()
		{
			if(FB.IsLoggedIn)
			{
				StringBuilder sb = new StringBuilder();
				// With m_MaxNumFriends = 50, the path is
				// "/me?fields=id,first_name,last_name,picture,friends.limit(50).fields(id,first_name,last_name,picture,installed)".
				sb.Append("/me?fields=id,first_name,last_name,picture,friends.limit(");
				sb.Append(m_MaxNumFriends.ToString());
				sb.Append(").fields(id,first_name,last_name,picture,installed)");
				string apiCall = sb.ToString();
				this.BuildAPICall(ref apiCall);
				FB.API(apiCall, HttpMethod.GET, GetMeAndFriendsCallback);
			}
		}
		
		private void GetMeAndFriendsCallback(IGraphResult result)
		{
			cFacebookUtil.Log("APICallback");
			
			if(result.Error != null)
			{
				cFacebookUtil.LogError(result.Error);
			}
			else
			{
				this.DoDatabaseLogin();

				// First get own info
				Dictionary<string, string> playerProfile = cFacebookUtil.DeserializeJSONProfile(result.RawResult);
				List<object> friendList = cFacebookUtil.DeserializeJSONFriends(result.RawResult);
				
				// The player's own profile is added with true and each friend with false. Avatars
				// are refreshed only after all players are in the list.
				Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_FACEBOOK, playerProfile, true);
				int friendListCount = friendList.Count;
				for(int i = 0; i < friendListCount; i++)
				{
					Dictionary<string, string> friend = cFacebookUtil.GetFriendAtIndex(friendList, i);
					Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_FACEBOOK, friend, false);
				}
				Main.SocialPlayerManager.RefreshAllAvatarsForSocialService(eSocialType.SOCIAL_FACEBOOK, false);
				
				// The invitable download is only queued here. Update starts it on the next frame.
				if(m_DownloadInvitableFriends && (m_NumInvitableFriendsToGet > 0))
				{
					m_InvitableFriendStatus	= eInvitableFriendsStatus.REQUESTED;
				}
			}
		}

		private void GetAvatarCallback(Texture texture, cSocialPlayerData playerData)
		{
			// Avatar was loaded so call the Manager's Callback
			cFacebookUtil.Log("GetAvatarCallback");
			
			// The avatar hasn't loaded yet so request it again
			if(texture == null)
			{
				this.LoadPictureAPI(cFacebookUtil.GetPictureURL(playerData.ID, m_AvatarWidth, m_AvatarHeight), playerData, GetAvatarCallback);
				return;
			}

			// Set the player data texture because it was downloaded
			playerData.Avatar = (Texture2D)texture;
			
			if(playerData.Avatar == null)
			{
				playerData.Avatar = Main.SocialPlayerManager.GetDefaultTexture();
			}
			else if((playerData.Avatar.width == 8) && (playerData.Avatar.height == 8))
			{
				playerData.Avatar = Main.SocialPlayerManager.GetDefaultTexture();
			}
		}
		
		private void GetInvitableFriendAvatarCallback(Texture texture, cFBInvitableFriends invitableFriend)
		{
			// Avatar was loaded so call the Manager's Callback
			cFacebookUtil.Log("GetInvitableFriendAvatarCallback");
			
			// A null friend still sets REQUESTED, so the Update scan carries on with the next
			// entry.
			if(invitableFriend == null)
			{
				m_InvitableFriendsAvatarStatus	= eInvitableFriendAvatarStatus.REQUESTED;
				return;
			}
			
			// The avatar hasn't loaded yet so request it again
			if(texture == null)
			{
				this.LoadPictureURL(invitableFriend.m_ImageUrl, invitableFriend, GetInvitableFriendAvatarCallback);
				return;
			}
			
			// Set the player data texture
			invitableFriend.m_Avatar = (Texture2D)texture;
			// The dirty flag tells readers a new texture has arrived. The Update scan itself
			// relies on m_Avatar being non-null, not on this flag.
			invitableFriend.m_AvatarDirty = true;

			if(invitableFriend.m_Avatar == null)
			{
				invitableFriend.m_Avatar = Main.SocialPlayerManager.GetDefaultTexture();
			}
			else if((invitableFriend.m_Avatar.width == 8) && (invitableFriend.m_Avatar.height == 8))
			{
				invitableFriend.m_Avatar = Main.SocialPlayerManager.GetDefaultTexture();
			}

			m_InvitableFriendsAvatarStatus	= eInvitableFriendAvatarStatus.REQUESTED;
		}
		
		private IEnumerator LoadPictureEnumerator(string url, cSocialPlayerData playerData, LoadPictureCallback callback)
		{
			// The WWW is disposed after the callback returns, so the callback must take what it
			// needs from it synchronously.
			using(WWW www = new WWW(url))
			{
				yield return www;
				callback(www.texture, playerData);
			}
		}
		private IEnumerator LoadPictureEnumerator(string url, cFBInvitableFriends invitableFriend, LoadInvitableFriendPictureCallback callback)
		{
			using(WWW www = new WWW(url))
			{
				yield return www;
				callback(www.texture, invitableFriend);
			}
		}
		private void LoadPictureAPI(string url, cSocialPlayerData playerData, LoadPictureCallback callback)
		{
			// This is a two-step fetch. The Graph call returns JSON holding the picture URL, and
			// that URL is then downloaded. On a Graph error, only the error is logged and the
			// callback is never called.
			FB.API(url, HttpMethod.GET, (IGraphResult result) =>
			{
				if(result.Error != null)
				{
					cFacebookUtil.LogError(result.Error);
				}
				else
				{
					string pictureUrl = cFacebookUtil.DeserializePictureURLString(result.RawResult);
					StartCoroutine(this.LoadPictureEnumerator(pictureUrl, playerData, callback));
				}
			});
		}
		private void LoadPictureAPI(string url, cFBInvitableFriends invitableFriend, LoadInvitableFriendPictureCallback callback)
		{
			FB.API(url, HttpMethod.GET, (IGraphResult result) =>
			{
				if(result.Error != null)
				{
					cFacebookUtil.LogError(result.Error);
					callback(null, invitableFriend);
				}
				else
				{
					StartCoroutine(this.LoadPictureEnumerator(url, invitableFriend, callback));
				}
			});
		}
		private void LoadPictureURL(string url, cSocialPlayerData playerData, LoadPictureCallback callback)
		{
			StartCoroutine(this.LoadPictureEnumerator(url, playerData, callback));
		}
		private void LoadPictureURL(string url, cFBInvitableFriends invitableFriend, LoadInvitableFriendPictureCallback callback)
		{
			StartCoroutine(this.LoadPictureEnumerator(url, invitableFriend, callback));
		}
		#endregion
		
		#region Custom API Request
		/// <summary>Built-in method for making custom API requests.</summary>
		/// <param name="apiCall">The URL endpoint i.e. /me, "/me/??="</param>
		/// <param name="callback">What to do when a response from the Facebook servers has been received. Should start with (IGraphResult response)</param>
		public void CallCustomAPIRequest(string apiCall, FacebookDelegate<IGraphResult> callback)
		{
			this.BuildAPICall(ref apiCall);
			FB.API(apiCall, HttpMethod.GET, callback);
		}
		#endregion
		
		#region Object Graph (Likes)
		/// <summary>The easy version of FB.API for calling an object graph "like".</summary>
		/// <param name="objectToLike">The OpenGraphObject ID you wish to "like"</param>
		public void CallLikeRequest(string objectToLike)
		{
			CallLikeRequest(objectToLike, CallLikeRequestCallback);
		}
		/// <summary>Advanced version of FB.API for calling an object graph "like".</summary>
		/// <param name="objectToLike">The OpenGraphObject ID you wish to "like"</param>
		/// <param name="callback">Callback to trigger once the Facebook servers have responded. Can be null.</param>
		public void CallLikeRequest(string objectToLike, FacebookDelegate<IGraphResult> callback)
		{
			// Any object ID left from an earlier attempt is removed first, so a permission grant
			// cannot like a stale object.
			if(PlayerPrefs.HasKey("tmp_objectIDToLike"))
			{
				PlayerPrefs.DeleteKey("tmp_objectIDToLike");
			}
			
			// Without publish_actions, the object ID goes to PlayerPrefs and the callback to
			// m_LikeCallback. Publish permission is then requested, and the login callback calls
			// this method again. Only one pending like is held; a newer call overwrites both.
			if(!m_GivenPermissions.Contains("publish_actions"))
			{
				PlayerPrefs.SetString("tmp_objectIDToLike", objectToLike);
				m_LikeCallback = callback;
				List<string> publishPermissions = new List<string>(1);
				publishPermissions.Add("publish_actions");
				FB.LogInWithPublishPermissions(publishPermissions,LoginWithWritePermissionsForObjectLikeCallback);
			}
			else
			{
				// The empty-ID check only happens once permission is present. An empty ID still
				// triggers the permission request.
				if(string.IsNullOrEmpty(objectToLike)) return;
				
				string apiCall = "/me/og.likes";

				this.BuildAPICall(ref apiCall);

				WWWForm form = new WWWForm();
				form.AddField("object", objectToLike);
				FB.API(apiCall, HttpMethod.POST, callback, form);
			}
		}

		/// <summary>This callback is triggered when we attempt to call a "like" on an object graph but don't have published_actions on the user</summary>
		/// <param name="result">Result.</param>
		private void LoginWithWritePermissionsForObjectLikeCallback(ILoginResult result)
		{
			// On error, cancel or no session, m_LikeCallback is never invoked, so no like delegate
			// fires for that request.
			if(result.Error != null)
			{
				Debug.Log("Write Permissions Request Error: " + result.Error);
			}
			else
			{
				if(FB.IsLoggedIn && !result.Cancelled)
				{
					string apiCall = "/me/permissions";
					this.BuildAPICall(ref apiCall);
					
					// The permission list is refreshed before the retry, so the second
					// CallLikeRequest takes the POST branch if the grant succeeded.
					FB.API(apiCall, HttpMethod.GET, (IGraphResult response) =>
				       	{
					        // Build the give permissions list
							this.BuildGivenPermissionList(response.RawResult, true);
							
							string objectToLike = PlayerPrefs.GetString("tmp_objectIDToLike", string.Empty);
							this.CallLikeRequest(objectToLike, m_LikeCallback);
						});
				}
				else
				{
					Debug.Log("Write Permissions Error: Not logged in");
				}
			}
		}

		/// <summary>Just send the graph results to manager level hooks</summary>
		/// <param name="result">Result.</param>
		private void CallLikeRequestCallback(IGraphResult result)
		{
			if(result.Error == null)
			{
				if(result.Cancelled)
				{
					OnFBGraphLikeCancelled();
				}
				else
				{
					OnFBGraphLikeSuccessful();
				}
			}
			else
			{
				OnFBGraphLikeFailed();
			}
		}
		
		/// <summary>Calls an API to check if the player has already "liked" the Object ID</summary>
		/// <param name="objectIDToLike">The OpenGraphObject ID you wish to check has already been "liked".</param>
		/// <param name="callback">Callback to run once the response has been received from Facebook servers</param>
		public void CallCheckIfObjectLiked(string objectIDToLike, FacebookDelegate<IGraphResult> callback)
		{
			StringBuilder sb = new StringBuilder();
			// For example, ID "123" gives "/me/likes/123", or "/v2.3/me/likes/123" when a graph
			// version is forced.
			sb.Append("/me/likes/");
			sb.Append(objectIDToLike);
			string apiCall = sb.ToString();
			
			this.BuildAPICall(ref apiCall);
			FB.API(apiCall, HttpMethod.GET, callback);
		}
		
		/// <summary>Callback for the apiCall when checking to see if a FB Object Graph has been "liked", not currently used.</summary>
		/// <param name="result">Result.</param>
		private void CheckIfObjectLikedCallback(IGraphResult result)
		{
			if(result.Error != null)
			{
				if(result.Cancelled)
				{
				}
			}
		}
		#endregion
		
		#region App Requests
		/// <summary>Deletes an App Request based on the request ID.</summary>
		/// <param name="requestId">Request identifier.</param>
		public void DeleteAppRequest(string requestId)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("/");
			sb.Append(requestId);
			string apiCall = sb.ToString();

			this.BuildAPICall(ref apiCall);
			// The result is discarded, so a failed delete is not reported.
			FB.API(apiCall, HttpMethod.DELETE, null);
		}
		#endregion
		
		#region Database methods
		private void DoDatabaseLogin()
		{
			if(m_UseDatabase)
			{
			}
		}
		#endregion
		
		#region Sharing
		/// <summary>Shares a cFBStory. Print the JSON form FB to the console to determine what to replace</summary>
		/// <returns><c>true</c>, if story was shared, <c>false</c> otherwise.</returns>
		/// <param name="storyID">The unique ID of the story used for track analtyics on FB server side. Useful for debugging</param>
		/// <param name="replaceSource">Replace source. Hold the name of the variable in the JSON you are trying to replace - use the get/set methods of the cFBStory to change what appears in the story from within Unity</param>
		/// <param name="replaceWith">Replace with. What to replace it with</param>
		/// <param name="imageKey">URL to the image used as a reference to use e.g "?token=3"</param>
		public bool ShareStory(string storyID, string replaceSource, string replaceWith, string imageKey, string toPlayerID="")
		{
			// The return value means the share was handed to cFBSharing, not that it succeeded.
			// The outcome arrives through ShareStoryCallback.
			if(m_SharingStories != null)
			{
				m_SharingStories.ShareStory(storyID, replaceSource, replaceWith, imageKey, toPlayerID);
				return true;
			}
			
			return false;
		}
		
		/// <summary>Shares a story, replaceDict replaces values in the JSON object send to Facebook. Check FB docs for correct replaceDict</summary>
		/// <param name="storyID">The unique ID of the story used for track analtyics on FB server side. Useful for debugging</param>
		/// <param name="replaceDict">Replace dictionary of changes made in the JSON send to Facebook. Check FB Docs for correct replaceDictionary prior to deploying. Some values, such as og:url or el.041:image are not allowed changes and will throw an error from FB servers.</param>
		/// <param name="imageKey">URL to the image used as a reference to use e.g "?token=3"</param>
		public bool ShareStory(string storyID, ref Dictionary<string, string> replaceDict, string imageKey, string toPlayerID="")
		{
			if(m_SharingStories != null)
			{
				m_SharingStories.ShareStory(storyID, ref replaceDict, imageKey, toPlayerID);
				return true;
			}
			
			return false;
		}
		
		/// <summary>Shares the story call back. DONT CALL!</summary>
		/// <param name="response">Response.</param>
		public void ShareStoryCallback(IShareResult response)
		{
			if(response.Error != null)
			{
				OnShareStoryFailed();
			}
			else
			{
				OnShareStorySuccess();
			}
		}
		#endregion
		
		#region App Requests
		/// <summary>Logic determines whether to use the Invite System (true) or just to open up the store listing</summary>
		/// <returns><c>true</c> if this instance use new invite system; otherwise, <c>false</c>.</returns>
		public bool UseNewInviteSystem()
		{
			return Main.RalsaTro.IsFacebookAppInstalled();
		}
		
		/// <summary>When opening the invite interface this determines whether to open the send list with before login. If not then we will want to call the login rauest first (the invite list will then appear after successful login)</summary>
		/// <returns><c>true</c>, if can invite friends without being logged in was caned, <c>false</c> otherwise.</returns>
		public bool CanInviteFriendsWithoutBeingLoggedIn()
		{
			return UseNewInviteSystem();
		}
		
		/// <summary>Invites the friends using the FB interface.</summary>
		public void InviteFriendsViaFBNativeInterface()
		{
			if(string.IsNullOrEmpty(this.m_InviteAppLink) || string.IsNullOrEmpty(this.m_InvitePreviewImageLinkFile))
			{
				Debug.LogError("Trying to present the Invite System without specifying the applink and / or the preview image");
				return;
			}

			// System.Uri throws UriFormatException unless the setting is an absolute URI.
			System.Uri appLinkUrl = new System.Uri(this.m_InviteAppLink);
			
			StringBuilder sb = new StringBuilder();
			// The folder and file name are joined directly, so the folder path must end with a
			// separator. For example, ".../img/" + "invite.png".
			if(this.m_UseRemoteDataDownloadPath)
			{
				sb.Append(Main.RemoteDataManager.GetComponentPathFBStories());
				sb.Append(this.m_InvitePreviewImageLinkFile);
			}
			else
			{
				sb.Append(m_CustomDataDownloadPath);
				sb.Append(this.m_InvitePreviewImageLinkFile);
			}
			

			System.Uri previewImageUrl = new System.Uri(sb.ToString());
			
			FB.Mobile.AppInvite(appLinkUrl, previewImageUrl, InviteFriendsViaFBNativeInterfaceCallback);
		}
		
		/// <summary>Callback when calling the native invite interface</summary>
		/// <param name="result">Result.</param>
		private void InviteFriendsViaFBNativeInterfaceCallback(IAppInviteResult result)
		{
			// Only failure is reported; no delegate fires on success.
			if(result.Error != null)
			{
				OnFBInviteFailed();
			}
		}
		
		// Priv.InvitableFriends list
		/// <summary>Determines whether the system has got a list of priv.InvitableFriends</summary>
		/// <returns><c>true</c> if this instance has got list of invitable friends; otherwise, <c>false</c>.</returns>
		public bool HasGotListOfInvitableFriends()
		{
			return m_InvitableFriendStatus == eInvitableFriendsStatus.DOWNLOADED;
		}
		
		/// <summary>Determines whether this instance is downloading invitable priv.FriendsFriends from FB.</summary>
		/// <returns><c>true</c> if this instance is downloading invitable friends; otherwise, <c>false</c>.</returns>
		public bool IsDownloadingInvitableFriends()
		{
			return m_InvitableFriendStatus == eInvitableFriendsStatus.DOWNLOADING || m_InvitableFriendStatus == eInvitableFriendsStatus.REQUESTED;
		}
		
		/// <summary>Gets the number of priv.InvitableFriends we have in our List</summary>
		/// <returns>The number of invitable friends.</returns>
		public int GetNumberOfInvitableFriends()
		{
			// When the Facebook app is installed, this returns 1 rather than a real count, so the
			// invite option shows for the native interface.
			if(CanInviteFriendsWithoutBeingLoggedIn())
			{
				return 1;
			}
			
			if(m_InvitableFriendStatus != eInvitableFriendsStatus.DOWNLOADED)
			{
				return 0;
			}
			
			return m_InvitableFriends.Count;
		}
		
		/// <summary>Gets the invitable friends list from FB servers.</summary>
		/// <param name="force">Force the call even if we already have a list available</param>
		/// <param name="limit">Limit the number that Facebook returns</param>
		public void GetInvitableFriendsList(bool force = false, int limit = 100)
		{
			// Without force, this only proceeds from REQUESTED. Any other state, including a
			// download already in flight, is ignored.
			if( (m_InvitableFriendStatus != eInvitableFriendsStatus.REQUESTED) && (force==false) ) return;

			// The list is cleared and the avatar status reset before the request is sent. This
			// stops Update from fetching avatars for entries that are about to be replaced.
			m_InvitableFriends.Clear();
			// Set the status to downloading
			m_InvitableFriendStatus = eInvitableFriendsStatus.DOWNLOADING;
			m_InvitableFriendsAvatarStatus =eInvitableFriendAvatarStatus.IDLE;
			
			StringBuilder sb = new StringBuilder();
			sb.Append("/me?fields=invitable_friends.limit(");
			sb.Append(limit.ToString());
			sb.Append(")");
			
			string apiCall = sb.ToString();

			this.BuildAPICall(ref apiCall);
			FB.API(apiCall, HttpMethod.GET, this.InvitableFriendsCallBack);
		}
		
		/// <summary>Gets the priv.InvitableFriends based on the index in the priv.InvitableFriends list</summary>
		/// <returns>The priv.InvitableFriends by index.</returns>
		/// <param name="index">Index in the priv.InvitableFriends list</param>
		public cFBInvitableFriends GetInvitableFriendByIndex(int index)
		{
			// Out-of-range indices return null rather than throwing.
			if(index < 0 || index >= m_InvitableFriends.Count) return null;
			
			return m_InvitableFriends[index];
		}
		
		/// <summary>Gets the priv.InvitableFriends by the inviteID (the player's ID).</summary>
		/// <returns>The priv.InvitableFriends by index.</returns>
		/// <param name="inviteID">Invite I.</param>
		public cFBInvitableFriends GetInvitableFriendByInviteID(string inviteID)
		{
			int numInvites = m_InvitableFriends.Count;
			for(int i = 0; i < numInvites; i++)
			{
				if(m_InvitableFriends[i]==null) continue;
				
				// string.Compare is culture-sensitive. The first matching entry is returned and
				// null entries are skipped.
				if(string.Compare(m_InvitableFriends[i].m_Id, inviteID)==0)
				{
					return m_InvitableFriends[i];
				}
			}
			
			return null;
		}
		
		/// <summary>Gets the index of the priv.InvitableFriends with the given inviteID. Index [0], [1], [2], etc</summary>
		/// <returns>The index, or -1 if not found.</returns>
		/// <param name="inviteID">Invite I.</param>
		public int GetInvitableFriendIndex(string inviteID)
		{
			int numInvites = m_InvitableFriends.Count;
			for(int i = 0; i < numInvites; i++)
			{
				if(m_InvitableFriends[i]==null) continue;
				
				if(string.Compare(m_InvitableFriends[i].m_Id, inviteID)==0)
				{
					return i;
				}
			}
			
			return -1;
		}
		
		/// <summary>Deletes a priv.InvitableFriends object from the current list. Note that this doesn't refresh the list so will show up on next request to FB Servers</summary>
		/// <param name="inviteID">Invite id.</param>
		public void DeleteInvitableFriendWithID(string inviteID)
		{
			int index = this.GetInvitableFriendIndex(inviteID);
			if(index >= 0)
			{
				this.m_InvitableFriends.RemoveAt(index);
			}
		}
		
		private void InvitableFriendsCallBack(IGraphResult response)
		{
			if(string.IsNullOrEmpty(response.Error))
			{
				List<object> friends = cFacebookUtil.DeserializeJSONFriends(response.RawResult);
				int friendsCount = friends.Count;
				
				// Set capacity
				this.m_InvitableFriends.Capacity = friendsCount;
				
				for(int i = 0; i < friendsCount; i++)
				{
					Dictionary<string, string> friend = cFacebookUtil.GetInvitableFriendAtIndex(friends, i);
					if(friend != null)
					{
						// A missing "id", "name" or "image_url" key throws KeyNotFoundException.
						// Only that entry is skipped; the rest of the list is still parsed.
						try
						{
							string id = friend["id"];
							string name = friend["name"];
							string imgUrl = friend["image_url"];
							
							this.m_InvitableFriends.Add(new cFBInvitableFriends(id, name, imgUrl));
						}
						catch
						{
							Debug.Log("Error parsing element number " + i);
						}
					}
				}
				
				// DOWNLOADED is set before the delegate, so handlers see
				// HasGotListOfInvitableFriends as true. Avatar downloading is queued only after
				// the handlers run.
				m_InvitableFriendStatus = eInvitableFriendsStatus.DOWNLOADED;
				OnFBInviteListDownloaded();
				
				m_InvitableFriendsAvatarStatus = eInvitableFriendAvatarStatus.REQUESTED;
			}
			else
			{
				// The status returns to IDLE, not REQUESTED, so a failed download is not retried
				// automatically.
				m_InvitableFriendStatus = eInvitableFriendsStatus.IDLE;
				OnFBInviteListDownloadFailed();
			}
		}
		#endregion
		
		#region App Request To Play
		/// <summary>Sends the app request message. Can either send to all players or filter to certain types of player. Note that only these filters are compatible with recent SDKs otherwise the title and message must match.</summary>
		/// <param name="title">Title of the invite</param>
		/// <param name="message">Text content of the invite</param>
		/// <param name="data">Data you want to send to the recipient, can be handled in the OnComplete</param>
		/// <param name="filter">Filter it to either App Users only or Non App Users only</param>
		/// <param name="callback">What to do when the message has been sent. Optional, can be left null to trigger manager level hooks</param>
		public void SendAppRequest(string title, string message, string data = "", eAppRequestFilter filter = eAppRequestFilter.NONE, FacebookDelegate<IAppRequestResult> callback = null)
		{
			// Set the callback correctly
			if(callback == null)
			{
				callback = SendAppRequestCallBack;
			}
			
			// With NONE, no filter list is passed, so the dialog is not limited to app users or
			// non-users.
			if(IsLoggedIn())
			{
				// To Whom
				if(filter == eAppRequestFilter.NONE)
				{
					// Straight to FB as we are logged in
					FB.AppRequest(message, null, null, null, null, data, title, callback);
				}
				else if(filter == eAppRequestFilter.APP_USERS_ONLY)
				{
					List<object> filters = new List<object>();
					filters.Add("app_users");
					FB.AppRequest(message, null, filters, null, null, data, title, callback);
				}
				else if(filter == eAppRequestFilter.NON_APP_USERS_ONLY)
				{
					List<object> filters = new List<object>();
					filters.Add("app_non_users");
					FB.AppRequest(message, null, filters, null, null, data, title, callback);
				}
			}
			else
			{
				// We need to re-request as we are not logged in, don't forget you can now send invites to the app store from outside the game!
				CallFBLogin();
			}
		}
		
		/// <summary>Sends the app request message to particular players. This method requires a login to do.</summary>
		/// <param name="title">Title of the invite</param>
		/// <param name="message">Text content of the invite</param>
		/// <param name="toPlayers">List of players to send the invite to</param>
		/// <param name="data">Data you want to send to the recipient, can be handled in the OnComplete</param>
		public void SendAppRequest(string title, string message, string[] toPlayers, string data = "")
		{
			if(IsLoggedIn())
			{
				// If not logged in, a login is started instead and the request is not queued. The
				// caller must send it again after OnFBLoginSuccess. 1000 is the maximum number of
				// recipients.
				FB.AppRequest(message, toPlayers, null, null, 1000, data, title, SendAppRequestCallBack);
			}
			else
			{
				CallFBLogin();
			}
		}
		
		/// <summary>Sends the app request message to particular players. This method requires a login to do. Same as above but you can specify a callback</summary>
		/// <param name="title">Title of the invite</param>
		/// <param name="message">Text content of the invite</param>
		/// <param name="toPlayers">List of players to send the invite to</param>
		/// <param name="data">Data you want to send to the recipient, can be handled in the OnComplete</param>
		/// <param name="callback">Callback to trigger when message has been sent</param>
		public void SendAppRequest(string title, string message, string[] toPlayers, string data, FacebookDelegate<IAppRequestResult> callback)
		{
			if(IsLoggedIn())
			{
				FB.AppRequest(message, toPlayers, null, null, 1000, data, title, callback);
			}
			else
			{
				CallFBLogin();
			}
		}
		
		/// <summary>Sends an app invite request message. Use this method after you have obtain the list of friends from the GetInvitableFriendsList() method. Once the request has been sent then the friends id will be removed from the priv.InvitableFriends list</summary>
		/// <param name="title">Title of the invite</param>
		/// <param name="message">Text content of the invite</param>
		/// <param name="toPlayerInvoteTokens">To player ids (this is not their standard social player id, but an invite token id from the App Request objects)</param>
		/// <param name="data">Data you want to send to the recipient, can be handled in the OnComplete of the App Request</param>
		public void SendAppInviteRequest(string title, string message, string[] toPlayerInvoteTokens, string data = "")
		{
			if(IsLoggedIn())
			{
				FB.AppRequest(message, toPlayerInvoteTokens, null, null, 1000, data, title, SendAppInviteRequestCallBack);

				// Friends are removed from the local list as soon as the request is opened, before
				// its result arrives. They are gone even if the player cancels. Tokens are matched
				// against m_Id.
				for(int i = 0, isize = toPlayerInvoteTokens.Length; i < isize; i++)
				{
					DeleteInvitableFriendWithID(toPlayerInvoteTokens[i]);
				}
			}
			else
			{
				CallFBLogin();
			}
		}
		
		/// <summary>Default callback method after an app request has been sent. Triggers the manager level hooks</summary>
		/// <param name="response">Response.</param>
		private void SendAppRequestCallBack(IAppRequestResult response)
		{
			if(string.IsNullOrEmpty(response.Error))
			{
				OnAppRequestSent();
			}
			else
			{
				OnAppRequestCancelled();
			}
		}
		
		/// <summary>Sends the app invite request call back.</summary>
		/// <param name="response">Response.</param>
		public void SendAppInviteRequestCallBack(IAppRequestResult response)
		{
			if(string.IsNullOrEmpty(response.Error))
			{
				OnAppRequestSent();
			}
			else
			{
				OnAppRequestCancelled();
			}
		}
		#endregion
	}
}
