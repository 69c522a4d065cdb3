/*
 * Gives the game one MonoBehaviour for Android platform services: network reachability, version
 * info read from an XML asset, persistent and per-app identifiers, native alerts, notification
 * permission checks, share sheets and screenshots. Awake registers the instance in Main, reads the
 * version XML and starts a 3-second reachability poll that fires the static OnReachabilityChanged
 * event. Native alerts share state: ShowNativeAlert records the message type and a showing flag,
 * and onNativeAlertCallback reads that type to decide what the pressed button does and then clears
 * the flag. Most Java work goes through RalsaTro_AndroidJava, and several iOS-style features here
 * are empty bodies or return fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using UnityEngine;

using I2.Loc;
using ElneRex;

namespace ElneRex
{
	public class RalsaTro : MonoBehaviour
	{
		/// <summary>
		/// Starts as an empty lambda, so invoking it with no subscribers never hits a null
		/// delegate. The bool is true when the previous state was offline.
		/// </summary>
		public static Action<RalsaTro.eOnlineStatus, bool> OnReachabilityChanged = ( a, b ) => { };

		/// <summary>
		/// The integer values matter: onReachabilityChanged casts the number sent by native code
		/// straight to this enum, so "1" becomes WIFI and "2" becomes 3G.
		/// </summary>
		public enum eOnlineStatus
		{
			ONLINE_STATUS_NONE = 0,
			ONLINE_STATUS_WIFI = 1,
			ONLINE_STATUS_3G = 2,
		};

		RalsaTro.eOnlineStatus m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_NONE;

		[Tooltip( "If you want to use I2 transalation, tick this. It'll be automatically turned off if I2 isn't deined in the player Scripting Define Symbols" )]
		public bool m_UseI2Transalation = true;
		public TextAsset m_VersionXML;
		int m_P4Version;
		string m_BundleVersion = string.Empty;
		eNativeMessageType m_LastNativeMessageType;
		bool m_CanAccessOSSettings;

		[Serializable]
		public class cCoreSpotlightSetup
		{
			[TermsPopup( "" )]
			public string m_Title;
			[TermsPopup( "" )]
			public string[] m_AlternateNames;
			[TermsPopup( "" )]
			public string m_description;
			[TermsPopup( "" )]
			public string[] m_Keywords;
			[Tooltip( "If using a custom image, it needs to be copied into the xcode project. Default is AppIcon76x76 which will use the App Icon " )]
			public string m_Image = "AppIcon76x76";
		}
		/// <summary>
		/// Serialized setup for search terms; on this platform SpotlightRegisterSearchTerms has an
		/// empty body, so nothing reads it here.
		/// </summary>
		public RalsaTro.cCoreSpotlightSetup[] m_CoreSpotlightSetup;

		public string m_iOS_AppID = "000000000";

		void _EnableUserNotification( bool bRegisterForRemoteNotifications )
		{
		}

		/// <summary>
		/// Looks up the Android notification service and asks areNotificationsEnabled. When
		/// notifications are off and respondToNoPermissions is true, it shows the go-to-settings
		/// alert. Java exceptions from either call are swallowed, so any failure means no alert.
		/// </summary>
		void _CheckUserNotificationPermissions( bool respondToNoPermissions )
		{
			AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
			
			try
			{
				AndroidJavaObject notificationManager = activity.Call<AndroidJavaObject>( "getSystemService", "notification" );
				
				bool enabled = notificationManager.Call<bool>( "areNotificationsEnabled" );
				if( enabled == false )
				{
					if( respondToNoPermissions == true )
						onDontHaveUserNotificationPermissions( string.Empty );
				}
			}
			catch( AndroidJavaException ) 
			{
			}
		}

		bool _CanOpenSettings()
		{
			// ON ANDROID - you can ALWAYS open the apps notification settings
			return true;
		}

		/// <summary>
		/// Starts an activity for the generic "android.settings.SETTINGS" intent action. It is
		/// called from onNativeAlertCallback when the user picks the second button of a
		/// GO_TO_SETTINGS alert.
		/// </summary>
		void _OpenSettings()
		{
			try
			{
				AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
				
				AndroidJavaObject intent = new AndroidJavaObject( "android.content.Intent", "android.settings.SETTINGS");
				
				activity.Call( "startActivity", intent);
			}
			catch( AndroidJavaException e ) 
			{
				Debug.LogException( e, this );
			}
		}

		void _ShowNativeAlert( string title, string message, string cancelButton )
		{
			RalsaTro_AndroidJava.ShowNativeAlert( title, message, cancelButton, null );
		}
		void _ShowNativeAlertTwoButtons( string title, string message, string cancelButton, string otherButton )
		{
			RalsaTro_AndroidJava.ShowNativeAlert( title, message, cancelButton, otherButton );
		}
		void _ShowShareSheet( string title, string subject, byte[] encodedImage, string url )
		{
			RalsaTro_AndroidJava.ShowShareSheet( title, subject, encodedImage, url );
		}
		bool _IsFacebookAppInstalled()
		{
			AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
			
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>( "getPackageManager" );
			
			// A non-null launch intent for the package is taken to mean the app is installed.
			// _IsAppInstalled below does the same for any package name.
			AndroidJavaObject componentObj = RalsaTro_AndroidJava.CallNullableMethod( packageManager, "getLaunchIntentForPackage", "com.facebook.katana" );
			
			return componentObj != null;
		}
		bool _IsAppInstalled( string packageName )
		{
			AndroidJavaObject activity = RalsaTro_AndroidJava.GetCurrentActivity();
			
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>( "getPackageManager" );
			
			AndroidJavaObject componentObj = RalsaTro_AndroidJava.CallNullableMethod( packageManager, "getLaunchIntentForPackage", packageName );
			
			return componentObj != null;
		}

		/// <summary>
		/// Order matters: the instance must be in Main.RalsaTro before other scripts use it, and
		/// the version XML is parsed here so GetBundleVersion and GetP4Version are ready early. The
		/// first reachability check runs 3 seconds after Awake and then repeats every 3 seconds.
		/// </summary>
		void Awake()
		{
			Main.RalsaTro = this;
			m_CanAccessOSSettings = _CanOpenSettings();
			
			//! this is read here, then saved in the RalsaTro object for accessing later momeent! Yes, weird.
			this.ReadVersionXML();
			
			SpotlightRegisterSearchTerms();
			InvokeRepeating( "UnityReachabilityCheck", 3.0f, 3.0f );
		}

		public static void TimestampLog( string message )
		{
			RalsaTro_AndroidJava.TimestampLog( "RalsaTro", message );
		}

		public string APP_IN_STORE_URL
		{
			get { return URLBuilder.GetAppInStoreURL( this ); }
		}

		/// <summary>
		/// Returns the same URL as APP_IN_STORE_URL.
		/// </summary>
		public string RATE_APP_URL
		{
			get { return URLBuilder.GetAppInStoreURL( this ); }
		}
		
		public string SHARE_APP_URL
		{
			get { return URLBuilder.GetShareAppURL( this ); }
		}

		/// <summary>
		/// Starts at the enum default. For Unity's NetworkReachability that is NotReachable, so the
		/// first poll on a connected device counts as a change and a first start.
		/// </summary>
		NetworkReachability m_AppReachability;
		/// <summary>
		/// Runs only through InvokeRepeating. It fires OnReachabilityChanged only when Unity's
		/// reachability differs from the last poll. Example: NotReachable to
		/// ReachableViaLocalAreaNetwork sets WIFI and passes firstStart true; a later switch to
		/// carrier data sets 3G with firstStart false.
		/// </summary>
		void UnityReachabilityCheck()
		{
			if( Application.internetReachability != m_AppReachability )
			{
				bool firstStart = false;
				if( m_AppReachability == NetworkReachability.NotReachable )
					firstStart = true;

				m_AppReachability = Application.internetReachability;

				switch( m_AppReachability )
				{
					case NetworkReachability.ReachableViaCarrierDataNetwork:
					{
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_3G;
					}
					break;
					case NetworkReachability.ReachableViaLocalAreaNetwork:
					{
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_WIFI;
					}
					break;
					default:
					{
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_NONE;
					}
					break;
				}

				OnReachabilityChanged( m_OnlineStatus, firstStart );
			}
		}

		/// <summary>
		/// Expects a root &lt;Version&gt; element. Any child that is missing or does not parse
		/// leaves its part at 0, because int.TryParse writes 0 on failure. Example: Major 2, Minor
		/// 5, Build 0, TestFlight 3 gives "2.5 (3)"; with Build 4 it gives "2.5.4 (3)". A missing
		/// root node leaves m_BundleVersion unchanged.
		/// </summary>
		public void ReadVersionXML()
		{
			if( m_VersionXML != null )
			{
				XmlDocument document = new XmlDocument();
				// Clearing the resolver stops LoadXml from fetching external DTDs or entities
				// referenced by the asset text.
				document.XmlResolver = null;
				document.LoadXml( m_VersionXML.text );

				XmlNode node = document.SelectSingleNode( "Version" );
				if( node != null )
				{
					XmlNode subNode;

					if( (subNode = node.SelectSingleNode( "P4" )) != null )
					{
						int.TryParse( subNode.InnerText, out m_P4Version );
					}

					int[] parts = new int[ 4 ];
					if( (subNode = node.SelectSingleNode( "StringVersionMajor" )) != null )
					{
						int.TryParse( subNode.InnerText, out parts[ 0 ] );
					}
					if( (subNode = node.SelectSingleNode( "StringVersionMinor" )) != null )
					{
						int.TryParse( subNode.InnerText, out parts[ 1 ] );
					}
					if( (subNode = node.SelectSingleNode( "StringVersionBuild" )) != null )
					{
						int.TryParse( subNode.InnerText, out parts[ 2 ] );
					}
					if( (subNode = node.SelectSingleNode( "TestFlightVersion" )) != null )
					{
						int.TryParse( subNode.InnerText, out parts[ 3 ] );
					}

					string format;
					if( parts[ 2 ] == 0 )
						format = "{0}.{1} ({3})";
					else
						format = "{0}.{1}.{2} ({3})";

					m_BundleVersion = string.Format( format, parts[ 0 ], parts[ 1 ],  parts[ 2 ], parts[ 3 ] );
				}
			}
			else
			{
				Debug.LogError( "Unable to read Versions XML! Ensure this is assigned in the RalsaTro component" );
			}
		}

		public void EnableScreenEdgeProtection( bool enable )
		{
		}

		public bool RequestNativeAppReview()
		{
			bool bReviewingAllowed = false;
			return bReviewingAllowed;
		}

		/// <summary>
		/// Returns the Java default TimeZone ID, such as "Europe/London". The "Unknown" default is
		/// only returned if the Java calls finish without setting tz.
		/// </summary>
		public string GetNativeTimeZone()
		{
			string tz = "Unknown";
			using( AndroidJavaClass javaClass = new AndroidJavaClass( "java.util.TimeZone" ) )
			{
				AndroidJavaObject localTimeZone = javaClass.CallStatic<AndroidJavaObject>( "getDefault" );
				tz = localTimeZone.Call<string>( "getID" );
			}
			return tz;
		}

		public string GetAppID()
		{
			return m_iOS_AppID;
		}

		/// <summary>
		/// Cache for GetUniqueGameID only; GetUniqueID does not touch it.
		/// </summary>
		static string m_UniqueGameID = string.Empty;
		/// <summary>
		/// Reads the first line of fauid.txt under persistentDataPath and parses it as a GUID,
		/// returning it in "D" form. An empty or unparsable file is deleted, a new GUID is
		/// generated, and because the file is now gone it gets written. If opening or reading
		/// throws instead, the file stays. A fresh GUID is then returned on every call but not
		/// saved, since the file still exists.
		/// </summary>
		public static string GetUniqueID()
		{
			string elneRexUidPath = Application.persistentDataPath + "/fauid.txt";
			string uniqueIdentifierString = null;

			if( File.Exists( elneRexUidPath ) )
			{
				StreamReader uidFile = null;
				bool isCorruptedFile = false;

				try
				{
					uidFile = File.OpenText( elneRexUidPath );
					string fileLine = uidFile.ReadLine();

					if( fileLine == null )
					{
						isCorruptedFile = true;
					}
					else
					{
						try
						{
							// Try and parse the string as a GUID object
							Guid uidLocalFile_ = new Guid( fileLine );
							
							// If this line is hit - the GUID has been successfully parsed
							// Set the file line as the UID
							uniqueIdentifierString = uidLocalFile_.ToString( "D" );
						}
						catch( SystemException )
						{
							// This was a corrupt UID file..
							// Handled by the next if statement
							isCorruptedFile = true;
						}
					}
				}
				catch( SystemException )
				{
					// This was a terminal error - unlikely unless the file doesn't exist or permissions are wrong
				}
				finally
				{
					if( uidFile != null )
						uidFile.Close();
				}

				if( isCorruptedFile )
				{
					try
					{
						File.Delete( elneRexUidPath );
					}
					catch( SystemException )
					{
						// Silently fail ;)
					}
				}
			}

			// If we don't have a proper uid - generate one
			if( uniqueIdentifierString == null )
			{
				// "D" gives the 36-character hyphenated form, the same format used for GUIDs read
				// back from the file.
				uniqueIdentifierString = Guid.NewGuid().ToString("D");
			}

			// If the file doesn't exist - save a new uid string ;)
			if( File.Exists( elneRexUidPath ) == false )
			{
				StreamWriter uidFile = null;

				try
				{
					uidFile = File.CreateText( elneRexUidPath );
					uidFile.WriteLine( uniqueIdentifierString );
				}
				catch( SystemException )
				{
					// Terminal Error again..
				}
				finally
				{
					if( uidFile != null )
						uidFile.Close();
				}
			}

			// Have a UID - Play the game
			return uniqueIdentifierString;
		}

		
		/// <summary>
		/// Builds a per-app value once and caches it statically. The seed comes only from the CRC32
		/// of the ASCII bytes of Application.identifier, so it does not vary by device. Each of the
		/// 32 bytes is bits 5 to 12 of one generator output. The Base64 result of 32 bytes is 44
		/// characters long.
		/// </summary>
		public static string GetUniqueGameID()
		{
			if( String.IsNullOrEmpty( m_UniqueGameID ) )
			{
				string bundle = Application.identifier;
				
				// CRC32 this id, so we get the same number each time ( of type uint )
				Crc32 id_crc = new Crc32();
				// The checksum is cast to int, so values above int.MaxValue wrap to negative
				// seeds.
				int id_crc_seed = (int)id_crc.ComputeChecksum( System.Text.Encoding.ASCII.GetBytes( bundle ) );

				// Seed a random number generator with this id (crc32)
				cRandomNumberGenerator randNum = new cRandomNumberGenerator( id_crc_seed );
				byte[] randomBytes = new byte[ 32 ];
				for( int i = 0; i < 32; ++i )
				{
					randomBytes[ i ] = (byte)( ( randNum.Random( ) >> 5 ) & 0xff );
				}
				m_UniqueGameID = Convert.ToBase64String( randomBytes );
			}

			return m_UniqueGameID;
		}
		
		public static void OpenElneRexOnAppStore()
		{
			URLBuilder.ShowMoreGames( );
		}

		public bool IsOnline()
		{
			return ( m_OnlineStatus != eOnlineStatus.ONLINE_STATUS_NONE );
		}
		public RalsaTro.eOnlineStatus GetOnlineStatus()
		{
			return m_OnlineStatus;
		}

		/// <summary>
		/// Set by both ShowNativeAlert overloads and cleared only in onNativeAlertCallback.
		/// </summary>
		bool m_ShowingNativeMessage = false;


		public bool IsShowingNativeMessage()
		{
			return m_ShowingNativeMessage;
		}

		public enum eNativeMessageType
		{
			NATIVE_MESSAGE_STANDARD = 0,
			NATIVE_MESSAGE_GO_TO_SETTINGS,
			NATIVE_MESSAGE_FORCE_UPDATE_VERSION,
			NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION,
			NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE,
		};

		public RalsaTro.eNativeMessageType GetLastShownNativeMessage()
		{
			return m_LastNativeMessageType;
		}

		public int GetIOSMajorVersionNumber()
		{
			// Takes the first run of digits in a dotted number that ends the OS string. Example:
			// "OS 14.2.1" yields 14. If the string ends with any other character, there is no
			// match and the method returns -1.
			Match match = Regex.Match( SystemInfo.operatingSystem, "(\\d+)(\\.\\d+)*$");
			int result;
			if (match.Success && int.TryParse( match.Groups[ 1 ].Value, out result ))
			{
				return result;
			}
			return -1;
		}

		void UpdateBundleVersion()
		{
			// IOS bundle ver#, is handled by ReadVersionXML
		}

		public string GetBundleVersion()
		{
			return m_BundleVersion;
		}

		public int GetP4Version()
		{
			return m_P4Version;
		}
		

		//! UserNotificationService
		//!
		public void RegisterUserNotificationService( bool bRespondToNoPermissions )
		{
			// Call registerForRemoteNotifications and then delay x frames 
			// as notificationType only changes when user's change their permissions and bring app to foreground AFTER full app load

			_EnableUserNotification( true );
			
			StartCoroutine( CheckNotificationPermissions_Delay( bRespondToNoPermissions ) );
		}

		/// <summary>
		/// Waits about 4 seconds of scaled time before checking. Time.deltaTime is scaled, so with
		/// Time.timeScale at 0 the timer never advances and the check never runs.
		/// </summary>
		IEnumerator CheckNotificationPermissions_Delay( bool bRespondToNoPermissions )
		{
			float timer = 0.0f;
			while( timer < 4.0f )
			{
				timer += Time.deltaTime;
				yield return null;
			}
			_CheckUserNotificationPermissions( bRespondToNoPermissions );

			yield return null;
		}

		public bool IsOtherAudioPlaying()
		{
			return false;
		}

		public void SaveTextureToCameraRoll( Texture2D texture )
		{
		}

		/// <summary>
		/// The guard allows a new suggest-update alert unless one of that same type is already
		/// showing; an alert of another type does not block it. Button 1 ("OK") opens the store in
		/// onNativeAlertCallback.
		/// </summary>
		public void ShowVersionUpdate()
		{
			string title = "New Version";
			string message = "A new version is available. Update now?";
			string cancel = "Not Now";
			string confirm = "OK";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_NEW_VERSION_01", out title );
				LocalizationManager.TryGetTranslation( "System/SYS_NEW_VERSION_03", out message );
				LocalizationManager.TryGetTranslation( "System/SYS_NOTNOW_01", out cancel );
				LocalizationManager.TryGetTranslation( "System/SYS_OK_01", out confirm );
			}
			
			if( IsShowingNativeMessage() == false || GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION )
				ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION, title, message, cancel, confirm );
		}

		/// <summary>
		/// Uses the single-button overload. onNativeAlertCallback opens the store on any parsed
		/// button press for this type.
		/// </summary>
		public void ShowVersionForceUpdate()
		{
			string title = "New Version";
			string message = "A new version is available. Update now?";
			string confirm = "OK";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_NEW_VERSION_01", out title );
				LocalizationManager.TryGetTranslation( "System/SYS_NEW_VERSION_02", out message );
				LocalizationManager.TryGetTranslation( "System/SYS_OK_01", out confirm );
			}
			
			if( IsShowingNativeMessage() == false || GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION )
				ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION, title, message, confirm );
		}

		/// <summary>
		/// The type is recorded before the native call, so the callback can tell which alert was
		/// answered. The showing flag stays set until onNativeAlertCallback runs.
		/// </summary>
		public void ShowNativeAlert( eNativeMessageType messageType, string title, string message, string cancelButton )
		{
			m_LastNativeMessageType = messageType;
			
			_ShowNativeAlert( title, message, cancelButton );
			
			m_ShowingNativeMessage = true;
		}
		public void ShowNativeAlert( eNativeMessageType messageType, string title, string message, string cancelButton, string otherButton  )
		{
			m_LastNativeMessageType = messageType;
			
			_ShowNativeAlertTwoButtons( title, message, cancelButton, otherButton );
			
			m_ShowingNativeMessage = true;
		}

		public void SpotlightRegisterSearchTerms()
		{
		}

		public void ClearNotificationBadges()
		{
		}

		public bool IsReplayKitAvailable()
		{
			return false;
		}

		
		public bool IsReplayKitRecording()
		{
			return false;
		}

		/// <summary>
		/// IsReplayKitAvailable always returns false here, so this method does nothing on this
		/// platform.
		/// </summary>
		public void ToggleReplayKit( bool useMicrophone )
		{
			if( IsReplayKitAvailable() == true )
			{
				if( IsReplayKitRecording() == true )
				{
					ReplayKitStopRecording();
				}
				else
				{
					ReplayKitStartRecording( useMicrophone );
				}
			}
		}

		public void ReplayKitStartRecording( bool useMicrophone )
		{
		}

		
		public void ReplayKitStopRecording()
		{
		}


		
		bool m_HasCheckedForFacebookAppInstalled = false;
		bool m_FacebookAppInstalled = false;
		
		/// <summary>
		/// Caches the package-manager lookup after the first call. Pass forceRefresh to query
		/// again, for example after the user may have installed or removed the app.
		/// </summary>
		public bool IsFacebookAppInstalled( bool forceRefresh = false )
		{
			if( m_HasCheckedForFacebookAppInstalled == false || forceRefresh == true )
			{
				m_FacebookAppInstalled = _IsFacebookAppInstalled();
				m_HasCheckedForFacebookAppInstalled = true;
			}
			return m_FacebookAppInstalled;
		}

		
		/// <summary>
		/// Unlike IsFacebookAppInstalled, this is not cached and queries the package manager on
		/// every call.
		/// </summary>
		public bool IsAppInstalled( string ID )
		{
			return _IsAppInstalled( ID );
		}
		
		//!
		//! Native Callback
		//!
		public void onGetBundleVersion( string data )
		{
			m_BundleVersion = data;
		}
		//!
		//! Native Callback
		//!
		public void onReachabilityChanged( string data )
		{
			if( data.Length > 0 )
			{
				int networkStatus = 0;
				if(int.TryParse(data, out networkStatus))
				{
					bool firstStart = false;
					if( m_OnlineStatus == eOnlineStatus.ONLINE_STATUS_NONE )
						firstStart = true;

					m_OnlineStatus = (eOnlineStatus)networkStatus;

					OnReachabilityChanged( m_OnlineStatus, firstStart );
				}
			}
		}
		//!
		//! Native Callback
		//!
		public void onSafeAreaChanged( string data )
		{
			string[] values = data.Split( new string[]{ "," }, StringSplitOptions.None );
			if( values.Length == 4 )
			{
				float left = Convert.ToSingle( values[ 0 ] );
				float top = Convert.ToSingle( values[ 1 ] );
				float right = Convert.ToSingle( values[ 2 ] );
				float bottom = Convert.ToSingle( values[ 3 ] );

				cUIManager.SetSafeAreas( left, top, right, bottom );
			}
		}
		//!
		//! Native Callback
		//!
		public void onRateMeClosed( string data )
		{
			if( Main.RateMeManager )
			{
				Main.RateMeManager.RefreshGift( );
			}
		}
		//!
		//! Native Callback
		//!
		public void onNotificationsAuthorised( string data )
		{
		}
		//!
		//! Native Callback
		//!
		public void onDontHaveUserNotificationPermissions( string data )
		{
			//titles
			string title = "Notifications";
			string message = "To ensure you receive notifications, open Settings - Sound & notification - App notifications and set Block all for [GameName] to the OFF position.";
			string cancel = "Not Now";
			string confirm = "Settings";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_NOTIF_01", out title );
				LocalizationManager.TryGetTranslation( "System/SYS_NOTIF_02_GP", out message );
				LocalizationManager.TryGetTranslation( "System/SYS_NOTNOW_01", out cancel );
				LocalizationManager.TryGetTranslation( "System/SYS_SETTINGS_01", out confirm );
			}
			
			message = message.Replace( "[GameName]", I2.Loc.ScriptLocalization.App_Name );
			
			ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, title, message, cancel, confirm );
		}



		public void onImageSaveSuccess( string data )
		{
			Debug.Log( "Image Save Succeeded" );
		}
		public void onImageSaveFailed( string data )
		{
			Debug.Log( "Image Save Failed" );
			
			string title = "Error";
			string body = "The wallpaper could not be saved to your camera roll. Please check your settings to ensure [GameName] has permission to save to your photos and you have enough free space.";
			string cancel = "Cancel";
			string confirm = "Settings";
			string ok = "OK";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_ERR_01", out title );
				LocalizationManager.TryGetTranslation( "System/SYS_WALL_SAVE_ERR_01", out body );
				LocalizationManager.TryGetTranslation( "System/SYS_CANCEL_01", out cancel );
				LocalizationManager.TryGetTranslation( "System/SYS_SETTINGS_01", out confirm );
				LocalizationManager.TryGetTranslation( "System/SYS_OK_01", out ok );
			}
			
			body = body.Replace( "[GameName]", I2.Loc.ScriptLocalization.App_Name );
			
			// _CanOpenSettings returns true on this platform, so the two-button settings alert is
			// the branch taken and the "OK" text is only used by the else branch.
			if( m_CanAccessOSSettings == true )
				ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, title, body, cancel, confirm );
			else
				ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, body, ok ); 
		}

		//
		// Native Callback
		//
		public void onNativeAlertCallback( string data )
		{
			int option = -1;
			if( int.TryParse(data, out option))
			{
				Debug.Log( "Button pressed = " + option );

				switch( m_LastNativeMessageType )
				{
					case eNativeMessageType.NATIVE_MESSAGE_STANDARD:
					break;
					case eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS:
					{
						if( option == 1 ) // Open Settings
							_OpenSettings();
					}
					break;
					case eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION:
					{
						Application.OpenURL( this.APP_IN_STORE_URL );
					}
					break;
					case eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION:
					{
						if( option == 1 ) // Open App Store
							Application.OpenURL( this.APP_IN_STORE_URL );
					}
					break;
					case eNativeMessageType.NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE:
					break;
				}
			}
			else
			{
				Debug.Log( "Can't determine the button press" );
			}
			
			m_ShowingNativeMessage = false;
		}

		//! ReplayKit - Callbacks
		public void onReplayKitBecameAvailable()
		{
			Debug.Log( "ReplayKit is available on this platform" );
		}

		public void onReplayKitBecameUnvailable()
		{
			Debug.Log( "ReplayKit is not available right now" );
		}

		public void onReplayKitStoppedWithError()
		{
			Debug.Log( "ReplayKit has crashed..." );
			ShowReplayKitError();
		}
		
		public void onReplayKitStarted( string data )
		{
			Debug.Log( "ReplayKit started recording" );
		}
		
		public void onReplayKitStartError( string data )
		{
			Debug.Log( "ReplayKit could not start recording" );
		}
		
		public void onReplayKitStopped( string data )
		{
			Debug.Log( "ReplayKit stopped recording" );
		}

		public void onReplayKitStopError( string data )
		{
			Debug.Log( "ReplayKit could not stop recording" );
			ShowReplayKitError();
		}
		
		/// <summary>
		/// Only the message and button text are translated; the title stays "ReplayKit" whether or
		/// not I2 is used.
		/// </summary>
		public void ShowReplayKitError()
		{
			string title = "ReplayKit";
			string error = "An error occured with ReplayKit.";
			string ok = "OK";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_RK_ERR_02", out error );
				LocalizationManager.TryGetTranslation( "System/SYS_OK_01", out ok );
			}
			
			ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, error, ok );
		}
		
		public void ShowReplayKitUnavailable()
		{
			string title = "ReplayKit";
			string unavailable = "ReplayKit is currently unavailable.";
			string ok = "OK";
			
			if( m_UseI2Transalation == true )
			{
				LocalizationManager.TryGetTranslation( "System/SYS_RK_ERR_01", out unavailable );
				LocalizationManager.TryGetTranslation( "System/SYS_OK_01", out ok );
			}
			
			ShowNativeAlert( eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, unavailable, ok );
		}
		
		Texture2D m_ScreenshotTexture;
		/// <summary>
		/// Keeps one texture and reallocates it only when the screen size changes, destroying the
		/// old one first. Every call overwrites the same instance, so a caller that keeps the
		/// returned texture will see later captures. ReadPixels copies from the currently active
		/// render target.
		/// </summary>
		public Texture2D TakeScreenshot( )
		{
			int width = Screen.width;
			int height = Screen.height;

			// NOTE : we dont really need a new texture2D, we can create one and use it across different session and just fill it
			// But i wanted this method to always return the actual screenshot image i was viewing at the time ;)
			if( m_ScreenshotTexture == null || m_ScreenshotTexture.width != width || m_ScreenshotTexture.height != height )
			{
				if( m_ScreenshotTexture != null )
					UnityEngine.Object.Destroy( m_ScreenshotTexture );

				m_ScreenshotTexture = new Texture2D( width, height, TextureFormat.RGB24, false );
			}

			m_ScreenshotTexture.ReadPixels( new Rect( 0, 0, width, height ), 0, 0 );
			m_ScreenshotTexture.Apply( );

			return m_ScreenshotTexture;
		}

		/// <summary>
		/// Returns the last capture, or null if TakeScreenshot has not run yet.
		/// </summary>
		public Texture2D GetScreenshot( )
		{
			return m_ScreenshotTexture;
		}
	    
		/// <summary>
		/// EncodeToPNG needs a readable texture, such as one returned by TakeScreenshot. The PNG
		/// bytes are passed on as they are to the Java share helper.
		/// </summary>
		public void ShowShareSheet( string title, string subject, Texture2D texture, string url )
		{
			byte[] encodedImage = texture.EncodeToPNG();
			_ShowShareSheet( title, subject, encodedImage, url );
		}
	}
}
