/*
 * Fetches a JSON index of CRC values from one of several download roots and hands each named entry
 * to the matching cRemoteData component on the same GameObject. Start adds the built-in config and
 * message components, checks that names are unique, initialises them and launches the
 * DoCRCDownload coroutine. Update starts it again when a timer runs out or when the state asks for
 * a retry, and ForceDownload shortens that timer. The root list, version thresholds and pending
 * message all live in PlayerPrefs, and ProcessKMinVMin checks the thresholds. Subscribers learn of
 * processed data through the static OnRemoteDataProcessed delegate.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace ElneRex.RemoteData
{
	public class cRemoteDataManager : MonoBehaviour
	{
		/// <summary>
		/// Update starts a new attempt every frame from STATE_DOWNLOAD_CRC_REQUEST. When the timer
		/// runs out it starts one only from STATE_NONE or STATE_DOWNLOADED_CRC, so
		/// STATE_DOWNLOAD_CRC_REQUESTED holds off both while a coroutine runs.
		/// </summary>
		private enum eState {
			STATE_NONE						= 0,
			STATE_DOWNLOAD_CRC_REQUEST		= 1,
			STATE_DOWNLOAD_CRC_REQUESTED	= 2,
			STATE_DOWNLOADED_CRC			= 3
		}

		/// <summary>
		/// These values are stored as ints in PlayerPrefs under m_ff_message_state_key, so their
		/// numbers must stay stable between builds.
		/// </summary>
		private enum eFFMessageState {
			STATE_NO_MESSAGE				= 0,
			STATE_GOT_NEW_MESSAGE			= 1,
			STATE_DISPLAYED_MESSAGE			= 2
		}

		private eState m_State = eState.STATE_NONE;

		/// <summary>
		/// The PlayerPrefs entry holds the root list as a JSON string array. SetDownloadRoot writes
		/// it and Awake reads it back.
		/// </summary>
		private const string m_PrefKey_CDNs = "main_cdns";
		/// <summary>
		/// This counts full passes through every root that ended in failure, and a success resets
		/// it to 0. With a limit of 1 and two roots: root 0 fails (count 0, retry), then root 1
		/// fails (count 0 at the check, so another retry, then the wrap makes it 1). Root 0 then
		/// fails again and the state drops to STATE_NONE until the timer runs out.
		/// </summary>
		private int m_FailureCount = 0;
		private const int m_FailureMaxLimit = 1;
		/// <summary>
		/// This indexes m_DownloadRoots. Failures advance it, and a success or a shorter new list
		/// sets it back to 0.
		/// </summary>
		private int m_CurrentDownloadRoot = 0;

		[Header("Basic Setup")]
		public string m_RemoteGameName = string.Empty;
		/// <summary>
		/// These are the fallback roots. Awake uses them when nothing usable is saved, and
		/// ProcessConfigJson uses them when the config has neither cdn nor urls.
		/// </summary>
		public string[] m_InitialDownloadRoots = new string[] { "dccdn.studio.example/DC", "www.studio.example/DC" };
		private List<string> m_DownloadRoots = new List<string>();

		public string m_RemotePlatformNameIPhone = "ios";
		public string m_RemotePlatformNameIPhone_Dev = "ios_dev";
		public string m_RemotePlatformNameGoogle = "google";
		public string m_RemotePlatformNameGoogle_Dev = "google_dev";
		public string m_RemotePlatformNameAmazon = "amazon";
		public string m_RemotePlatformNameAmazon_Dev = "amazon_dev";
		public string m_CrcFileName = "crc.json";

		[Header("VMin Rules")]
		[Tooltip("If this is set to true, the VMin message will show everytime you re-enter the app, if false then it's only when starting from fresh.")]
		public bool m_ShowVMinMessageWhenResuming = false;

		[Header("Execution Times")]
		[Tooltip("How long till this is run again")]
		public int m_NextRunTimeInSeconds = 600;
		public bool m_ReRunOnAppResume = true;
		[Tooltip("Resuming the app will force a new request. How long should we be waiting between force requests (in seconds)")]
		public float m_MinTimeBetweenForceRequests = 10.0f;
		/// <summary>
		/// A value of -1 means no forced request has happened yet, so the first ForceDownload is
		/// never throttled.
		/// </summary>
		private float m_LastForceTime = -1;
		/// <summary>
		/// This adds up Time.deltaTime. It is reset when a timed run starts and when each request
		/// completes, so the next period counts from the end of the download.
		/// </summary>
		private float m_Timer = 0.0f;

		[Header("In-Editor Debug")]
		[Tooltip ("If this is set to true then taking focus away from the editor will simulate the app going into and out of background (Editor only)")]
		public bool m_SimulateApplicationInBackgroundInEditor = false;

		[Header("Cache Avoidance")]
		public bool m_AddRandomSeedToAvoidCache = true;

		[Header ("Auto-Setup Options")]
		public bool m_AutomaticallyAddConfigAtRunTime = true;
		public bool m_AutomaticallyAddFFMessageAtRunTime = true;

		// Virtual Parameters
		private bool m_HasShownVMinMessage = false;

		// FF Message Save Keys
		private const string m_FFMessageCRCName = "ff_message";
		/// <summary>
		/// ProcessFFMessageXml and SetFFMessageShown write these PlayerPrefs keys, and the
		/// HasGot/Get methods read them.
		/// </summary>
		private string m_ff_message_title_key = "crc_ff_message_title_key";
		private string m_ff_message_url_key = "crc_ff_message_url_key";
		private string m_ff_message_message_key = "crc_ff_message_message_key";
		private string m_ff_message_id_key = "crc_ff_message_id_key";
		private string m_ff_message_state_key = "crc_ff_message_state_key";
		private string m_ff_message_shown_time_key = "crc_ff_message_shown_time_key";

		// Config Settings
		private string m_config_v_key = "crc_config_v_key";
		private string m_config_vmin_key = "crc_config_vmin_key";
		private string m_config_kmin_key = "crc_config_kmin_key";
		/// <summary>
		/// This name is looked up in the crcs index, and ProcessConfigJson also uses it as the
		/// top-level key of the config payload.
		/// </summary>
		private const string m_ConfigCRCName = "config";

		// Data Sources
		private Dictionary<string, cRemoteData> m_RemoteDataSources = new Dictionary<string, cRemoteData>();
		/// <summary>
		/// The running coroutine is kept here so StopCRCDownload can cancel it before another
		/// starts or when the roots change.
		/// </summary>
		private IEnumerator m_CurrentCoroutine;
		/// <summary>
		/// StartCRCDownload does nothing once this exceeds 10. Start and the timed run in Update
		/// set it back to 0.
		/// </summary>
		private int m_CRCAttempts = 0;

		// Cross Promo Data
		[HideInInspector] public cRemoteCrossPromoData m_CrossPromoData;

		// Delegates
		private static System.Action<cRemoteData, string> OnRemoteDataProcessed = (data, crcName) => { };

		/// <summary>
		/// Main.RemoteDataManager is set here, before any Start runs, so other components can call
		/// RegisterComponent from their own Start. Saved roots are loaded as a JSON list, with each
		/// element cast to string.
		/// </summary>
		void Awake()
		{
			Main.RemoteDataManager = this;
			m_DownloadRoots.Clear();
			if (PlayerPrefs.HasKey(m_PrefKey_CDNs))
			{
				string strCDNs = PlayerPrefs.GetString(m_PrefKey_CDNs);
				List<object> cdns = Json.Deserialize(strCDNs) as List<object>;
				if (cdns.Count > 0)
				{
					foreach (object cdn in cdns)
					{
						m_DownloadRoots.Add((string)cdn);
					}
				}
			}
			// This covers both a missing key and a saved empty array, so the list is never left
			// empty.
			if (m_DownloadRoots.Count == 0)
			{
				foreach (string root in m_InitialDownloadRoots)
				{
					m_DownloadRoots.Add(root);
				}
			}
		}

		/// <summary>
		/// On resume (pauseStatus false), the version check runs again against the stored
		/// thresholds before any new download is forced.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if (!pauseStatus)
			{
				ProcessKMinVMin();
				if (m_ReRunOnAppResume)
				{
					ForceDownload();
				}
			}
		}

		void Start() {

			// There are two tiers for the Remote Data System, the first is to request the main crc.json, which provides details of which remote
			// resources need to be downloaded (where each remote resource name has an associated CRC value to be checked against. The second tier requests these resources and saves them to the disk only if their associated data CRC's do not match. 

			if (m_AutomaticallyAddConfigAtRunTime)
			{
				// The built-in components are added before GetComponents below so the validation
				// loop collects them.
				cRemoteData configRemoteData = base.gameObject.AddComponent<cRemoteData>();
				configRemoteData.m_SaveAsFileName = "ffconf01.dat";
				configRemoteData.m_CRCName = m_ConfigCRCName;
				configRemoteData.m_FileType = cRemoteData.eFileType.JSON;
				OnRemoteDataProcessed += ProcessConfigJson;
			}

			if (m_AutomaticallyAddFFMessageAtRunTime)
			{
				// Defaults are written so the state and shown-time keys exist before the query
				// methods read them.
				if (!PlayerPrefs.HasKey(m_ff_message_state_key))
				{
					PlayerPrefs.SetInt(m_ff_message_state_key, (int)eFFMessageState.STATE_NO_MESSAGE);
				}

				if (!PlayerPrefs.HasKey(m_ff_message_shown_time_key))
				{
					PlayerPrefs.SetInt(m_ff_message_shown_time_key, -1);
				}

				cRemoteData ffMessageRemoteData = base.gameObject.AddComponent<cRemoteData>();
				ffMessageRemoteData.m_SaveAsFileName = "ffmessage01.dat";
				ffMessageRemoteData.m_CRCName = m_FFMessageCRCName;
				ffMessageRemoteData.m_FileType = cRemoteData.eFileType.XML;
				OnRemoteDataProcessed += ProcessFFMessageXml;
			}

			// Setup KMin Vmin and V with defaults if they don't exist
			SetupKminVminParams();

			// Gets all the remote data components
			cRemoteData[] remoteDataComponents = base.GetComponents<cRemoteData>();
			// Makes sure there are no duplicates
			List<string> remoteDataFileTrace = new List<string>();
			// The first component with a given name or save file wins. Later duplicates and empty
			// names are only logged and left out of m_RemoteDataSources, so they never get Init or
			// downloads.
			foreach(cRemoteData data in remoteDataComponents)
			{
				if (data.m_CRCName.Length == 0)
				{
					Debug.LogError ("Remote Data Name can not be empty");
				}
				else if (m_RemoteDataSources.ContainsKey (data.m_CRCName))
				{
					Debug.LogError ("Remote Data Names must be unique. At least two occurances of " + data.m_CRCName + " have been found");
				}
				else if (remoteDataFileTrace.Contains (data.m_SaveAsFileName))
				{
					Debug.LogError ("Remote Data Save Names must be unique. At least two occurances of " + data.m_SaveAsFileName + " have been found");
				}
				else
				{
					remoteDataFileTrace.Add(data.m_SaveAsFileName);
					m_RemoteDataSources.Add (data.m_CRCName, data);
				}
			}

			// Initialise all the other remote data components
			InitialiseRemoteDataComponents ();

			// Start the Download
			m_CRCAttempts = 0;
			// The force throttle is reset so the first resume after start can force a download.
			m_LastForceTime = -1;
			StartCRCDownload ();
		}

		/// <summary>
		/// Example with m_NextRunTimeInSeconds at 600: after 600 s in STATE_DOWNLOADED_CRC, a new
		/// attempt starts and the timer goes back to 0. If a request is still in flight, the timer
		/// keeps growing until the coroutine resets it.
		/// </summary>
		void Update()
		{
			if (m_NextRunTimeInSeconds > 0)
			{
				m_Timer += Time.deltaTime;
				if (m_Timer >= m_NextRunTimeInSeconds)
				{
					if (m_State == eState.STATE_DOWNLOADED_CRC || m_State == eState.STATE_NONE)
					{
						// Reset the Number of Attempts - we want to wait till the next time this runs to retry 
						m_CRCAttempts = 0;
						StartCRCDownload();
						m_Timer = 0;
					}
				}
			}

			switch (m_State)
			{
				// DoCRCDownload sets this state after a failure, and ProcessConfigJson sets it
				// when the roots change. StartCRCDownload moves the state on to REQUESTED when it
				// launches.
				case eState.STATE_DOWNLOAD_CRC_REQUEST:
					// Start the Download
					StartCRCDownload();
					break;
			}
		}

		#region SetDownloadState

		private void SetDownloadState(eState state)
		{
			if (state != m_State)
			{
				m_State = state;
			}
		}

		#endregion

		/// <summary>
		/// Setting the timer to the threshold makes the next Update start a run if the state allows
		/// it. With a 10 s gap, calls at 5 s and 12 s leave the second ignored (7 s apart), while a
		/// call at 16 s is accepted.
		/// </summary>
		public void ForceDownload() {
			if (m_LastForceTime == -1 || Time.time - m_LastForceTime > m_MinTimeBetweenForceRequests)
			{
				m_LastForceTime = Time.time;
				m_Timer = m_NextRunTimeInSeconds;
			}
		}

		/// <summary>
		/// Only components that passed validation in Start are initialised. The cross promo
		/// component is looked up lazily because it may be absent.
		/// </summary>
		private void InitialiseRemoteDataComponents() {
			foreach (KeyValuePair<string, cRemoteData> currentDataSource in m_RemoteDataSources) {
				currentDataSource.Value.Init();
			}

			// Cross Promo Data - This should only be in the main scene
			if (m_CrossPromoData == null) {
				m_CrossPromoData = GetComponent<cRemoteCrossPromoData>();
			}
			if (m_CrossPromoData != null) {
				m_CrossPromoData.Init();
			}
		}

		/// <summary>
		/// Returns null for a name that has no registered component.
		/// </summary>
		public cRemoteData GetRemoteDataSetWithName(string crcName) {
			if (m_RemoteDataSources.ContainsKey(crcName)) {
				return m_RemoteDataSources[crcName];
			}
			return null;
		}

		/// <summary>
		/// The callback is added first. If the named data was already processed, the callback is
		/// also called at once so a late subscriber still gets it. The same delegate instance must
		/// be passed to UnregisterComponent to remove it.
		/// </summary>
		public static void RegisterComponent(Action<cRemoteData, string> dataProcessedCallback, string crcName) {
			OnRemoteDataProcessed += dataProcessedCallback;
			if (Main.RemoteDataManager != null) {
				cRemoteData remoteData = Main.RemoteDataManager.GetRemoteDataSetWithName(crcName);
				if (remoteData != null && remoteData.m_HaveProcessedData) {
					dataProcessedCallback(remoteData, crcName);
				}
			}
		}

		public static void UnregisterComponent(Action<cRemoteData, string> dataProcessedCallback) {
			OnRemoteDataProcessed -= dataProcessedCallback;
		}

		/// <summary>
		/// Every subscriber receives each notification and must filter by crcName, as
		/// ProcessConfigJson and ProcessFFMessageXml do.
		/// </summary>
		public void NotifyRemoteDataProcessed(cRemoteData remoteData, string crcName) {
			OnRemoteDataProcessed(remoteData, crcName);
		}
		
		#region DoDownload

		/// <summary>
		/// Any running coroutine is stopped first so only one DoCRCDownload is active. Cross promo
		/// data is requested on every attempt that starts.
		/// </summary>
		private void StartCRCDownload()
		{
			if (m_CRCAttempts <= 10)
			{
				StopCRCDownload();

				m_CurrentCoroutine = DoCRCDownload();
				StartCoroutine(m_CurrentCoroutine);
				
				SetDownloadState(eState.STATE_DOWNLOAD_CRC_REQUESTED);

				// Cross Promo - This should only be in the main scene
				if (m_CrossPromoData == null) {
					m_CrossPromoData = GetComponent<cRemoteCrossPromoData>();
				}
				if (m_CrossPromoData != null) {
					m_CrossPromoData.RequestDownload();
				}
			}
		}

		private void StopCRCDownload()
		{
			if (m_CurrentCoroutine != null)
			{
				StopCoroutine(m_CurrentCoroutine);
				m_CurrentCoroutine = null;
			}
		}

		#endregion

		#region GetComponentPath

		public string GetCRCPath()
		{
			return GetComponentPath() + m_CrcFileName;
		}

		public string GetCRCCrossPromoPath()
		{
			return GetCrossPromoPath() + m_CrcFileName;
		}

		public string GetComponentPath()
		{
			// We use google for all platforms.
			return "https://" + GetDownloadRoot() + "/" + m_RemoteGameName + "/" + m_RemotePlatformNameGoogle + "/";
		}

		public string GetCrossPromoPath()
		{
			return "https://" + GetDownloadRoot() + "/res/CrossPromo/live/";
		}

		public string GetComponentPathFBStories()
		{
			return "https://" + GetDownloadRoot() + "/" + m_RemoteGameName + "/external/fbstories/img/";
		}

		/// <summary>
		/// Returns an empty string only when no roots are loaded.
		/// </summary>
		public string GetDownloadRoot()
		{
			if (m_DownloadRoots.Count > 0)
			{
				return m_DownloadRoots[m_CurrentDownloadRoot];
			}
			return string.Empty;
		}

		/// <summary>
		/// The list is replaced and the index clamped to it. The JSON form is persisted, and the
		/// method returns true only when no list was saved or the saved text differs. An empty
		/// array returns false and leaves the current list untouched, and passing the same roots
		/// again also returns false, so no restart happens.
		/// </summary>
		public bool SetDownloadRoot(string[] roots)
		{
			if (roots.Length > 0)
			{
				string rootsEncoded = Json.Serialize(roots);
				m_DownloadRoots.Clear();
				foreach (string root in roots)
				{
					m_DownloadRoots.Add(root);
				}
				if (m_CurrentDownloadRoot >= m_DownloadRoots.Count)
				{
					m_CurrentDownloadRoot = 0;
				}
				if (PlayerPrefs.HasKey(m_PrefKey_CDNs))
				{
					if (String.Compare(rootsEncoded, PlayerPrefs.GetString(m_PrefKey_CDNs)) != 0)
					{
						PlayerPrefs.SetString(m_PrefKey_CDNs, rootsEncoded);
						return true;
					}
				}
				else
				{
					PlayerPrefs.SetString(m_PrefKey_CDNs, rootsEncoded);
					return true;
				}
			}
			return false;
		}

		#endregion

		#region CRC Download - All the remote assets and their changes are contained in one big CRC file. If this has been changed ( or this is the first time the app has been run), then the assets will need requesting from a remote source

		/// <summary>
		/// Each run makes one request. A failure rotates to the next root and sets the state for a
		/// retry or a stop. A success feeds each CRC entry to its component one at a time, waiting
		/// while it downloads, then applies misc values.
		/// </summary>
		private IEnumerator DoCRCDownload()
		{
			if (m_CRCAttempts > 10)
			{
				// When this happens - we've reached the max number of attempts without success and we should just silently fail - not harrass the player
				// with constant retries, or bloat up phone memory with every single call that we are currently being ignored at this stage.
				SetDownloadState(eState.STATE_NONE);
				ProcessKMinVMin();
				yield break;
			}

			++m_CRCAttempts;

			// No URL, just stop here
			String url = GetCRCPath();
			if (url.Length == 0)
			{
				SetDownloadState(eState.STATE_NONE);
				yield break;
			}

			// The random query makes every request URL distinct so caches cannot serve a stale
			// index. Unity's int Range excludes its upper bound.
			if (m_AddRandomSeedToAvoidCache)
			{
				int randomSeed = UnityEngine.Random.Range(10000000, 999999999);
				string randomSeedString = "?rnd=" + randomSeed;
				url += randomSeedString;
			}

			// Request the crc.json file
			WWW request = new WWW(url);
			
			// Wait for download to complete
			yield return request;
			
			// reset the timer
			m_Timer = 0;

			// Check for errors in data downloading
			if (!request.isDone || !String.IsNullOrEmpty(request.error))
			{
				// Data Request Failed - we had some problems with the download.
				if (m_FailureCount < m_FailureMaxLimit)
				{
					SetDownloadState(eState.STATE_DOWNLOAD_CRC_REQUEST);
				}
				else
				{
					// Done Too Many Attempts - we need to silently fail from this point onwards.
					SetDownloadState(eState.STATE_NONE);
					ProcessKMinVMin();
				}

				// Wrapping past the last root counts one full failed pass. The state above was
				// chosen before this increment.
				++m_CurrentDownloadRoot;
				if (m_CurrentDownloadRoot >= m_DownloadRoots.Count)
				{
					m_CurrentDownloadRoot = 0;
					++m_FailureCount;
				}
				
				request.Dispose();
				yield break;
			}
			
			// The result is null when the body is not a JSON object, which is handled like a
			// download failure below.
			Dictionary<string, object> data = Json.Deserialize(request.text) as Dictionary<string, object>;
			request.Dispose();
			if (data != null)
			{
				// We have downloaded the CRC and have it in a usable format

				SetDownloadState(eState.STATE_DOWNLOADED_CRC);
				if (data.ContainsKey("crcs"))
				{
					// Get all our crcs 
					Dictionary<string, object> crcs = data["crcs"] as Dictionary<string, object>;
					if (crcs != null)
					{
						// Download CRC data
						bool downloadedCRC = false;
						// Config is downloaded and waited on first, plus one extra frame, so its
						// handler can change roots or thresholds before other entries run. If its
						// RequestDownload returns false, the loop below asks again.
						if (crcs.ContainsKey(m_ConfigCRCName))
						{
							cRemoteData remoteDataComponent = GetRemoteDataSetWithName(m_ConfigCRCName);
							if (remoteDataComponent != null)
							{
								// The unboxing cast needs each CRC value to be a boxed Int64,
								// which means an integer in the JSON.
								if (remoteDataComponent.RequestDownload(Convert.ToString((System.Int64)crcs[m_ConfigCRCName])))
								{
									downloadedCRC = true;
									while (remoteDataComponent.IsDownloading()) {
										yield return null;
									}
									yield return null;
								}
							}
						}
						// Entries are handled in sequence, each waiting for the previous download.
						// Names with no registered component are skipped.
						foreach (KeyValuePair<string, object> entry in crcs)
						{
							if (downloadedCRC && String.Compare(entry.Key, m_ConfigCRCName) == 0)
							{
								continue;
							}

							string crcName = entry.Key;
							string crcValue = Convert.ToString((System.Int64)entry.Value);
							cRemoteData remoteDataComponent = GetRemoteDataSetWithName(crcName);
							if (remoteDataComponent != null)
							{
								if (remoteDataComponent.RequestDownload(crcValue))
								{
									while (remoteDataComponent.IsDownloading()) {
										yield return null;
									}
								}
							}
						}
					}
				}

				// Parse Misc onfig Parameters
				if (data.ContainsKey("misc")) {
					Dictionary<string, object> configData = data["misc"] as Dictionary<string, object>;
					bool isDataProcessingRequired = false;
					if (configData != null && !m_AutomaticallyAddConfigAtRunTime) {
						if (configData.ContainsKey("v")) {
							isDataProcessingRequired = true;
							SetConfigParameter_V(Convert.ToInt32(configData["v"]));
						}
						if (configData.ContainsKey("vmin")) {
							isDataProcessingRequired = true;
							SetConfigParameter_VMin(Convert.ToInt32(configData["vmin"]));
						}
						if (configData.ContainsKey("kmin")) {
							isDataProcessingRequired = true;
							SetConfigParameter_KMin(Convert.ToInt32(configData["kmin"]));
						}
						if (isDataProcessingRequired) {
							ProcessKMinVMin();
						}
					}
				}

				// A usable index resets rotation to the first root and clears the failure count.
				m_FailureCount = 0;
				m_CurrentDownloadRoot = 0;
			}
			else
			{
				// Data Request Failed - we had some problems with the download.
				if (m_FailureCount < m_FailureMaxLimit)
				{
					SetDownloadState(eState.STATE_DOWNLOAD_CRC_REQUEST);
				}
				else
				{
					// Done Too Many Attempts - we need to silently fail from this point onwards.
					SetDownloadState(eState.STATE_NONE);
				}
				
				++m_CurrentDownloadRoot;
				if (m_CurrentDownloadRoot >= m_DownloadRoots.Count)
				{
					m_CurrentDownloadRoot = 0;
					++m_FailureCount;
				}
			}
			
			// The field is cleared so a later StopCRCDownload does not target a coroutine that has
			// finished.
			m_CurrentCoroutine = null;

			yield break;
		}

		#endregion

		#region KMin / Vmin / V

		/// <summary>
		/// The version from Main.RalsaTro is compared with the stored kmin (forced update) and v
		/// (optional update). A 0 on either side skips that check, and 0 is what
		/// SetupKminVminParams writes by default. Example: version 120 with kmin 125 forces an
		/// update. With kmin 0 and v 130, the soft prompt appears instead.
		/// </summary>
		public void ProcessKMinVMin()
		{
			if (Main.RalsaTro == null)
			{
				return;
			}

			int p4Version = Main.RalsaTro.GetP4Version();
			int p4VersionMin = PlayerPrefs.GetInt(m_config_kmin_key);
			int p4VersionTest = PlayerPrefs.GetInt(m_config_v_key);
			if (p4Version < p4VersionMin && p4Version != 0 && p4VersionMin != 0)
			{
					Main.RalsaTro.ShowVersionForceUpdate();
			}
			else if (p4Version < p4VersionTest && p4Version != 0 && p4VersionTest != 0)
			{
				// This reduces to m_ShowVMinMessageWhenResuming || !m_HasShownVMinMessage.
				if (m_ShowVMinMessageWhenResuming || (!m_HasShownVMinMessage && !m_ShowVMinMessageWhenResuming))
				{
					m_HasShownVMinMessage = true;
					Main.RalsaTro.ShowVersionUpdate();
				}
			}
		}

		#endregion

		#region FF Cross Message

		/// <summary>
		/// Reads MoreGames/GameNotification, with ID defaulting to 0. A message is stored only when
		/// no ID is saved or its ID is strictly larger, so sending the same message again does not
		/// reset a displayed state. An empty title or message is still stored but marked as no
		/// message.
		/// </summary>
		public void ProcessFFMessageXml(cRemoteData remoteData, string crcName) {

			if (String.Compare(m_FFMessageCRCName, crcName) == 0) {

				XmlNode ff = remoteData.GetNodeFromXML("MoreGames", null);
				if (ff == null) {
					return;
				}

				XmlNode gn = remoteData.GetNodeFromXML("GameNotification", ff);
				if (gn == null) {
					return;
				}

				int id = remoteData.GetIntFromXmlAttribute("ID", gn, 0);

				bool readyToSave = false;
				if (!PlayerPrefs.HasKey(m_ff_message_id_key)) {
					// We have no existing message, save this one regardless
					readyToSave = true;
				} else {
					int prevId = PlayerPrefs.GetInt(m_ff_message_id_key);
					if (id > prevId) {
						// If this is a 'newer' message then we should save this one regardless
						readyToSave = true;
					}
				}

				if (readyToSave) {
					string title = remoteData.GetStringFromXmlAttribute("Title", gn, string.Empty);
					string url = remoteData.GetStringFromXmlAttribute("URL", gn, string.Empty);
					string message = remoteData.GetStringFromXmlAttribute("Message", gn, string.Empty);
					PlayerPrefs.SetInt(m_ff_message_id_key, id);
					PlayerPrefs.SetString(m_ff_message_title_key, title);
					PlayerPrefs.SetString(m_ff_message_url_key, url);
					PlayerPrefs.SetString(m_ff_message_message_key, message);

					if (title == string.Empty || message == string.Empty) {
						// Either the title is empty or the message is empty, so we don't want to show it - nuke everything except the ID
						PlayerPrefs.SetInt(m_ff_message_state_key, (int)eFFMessageState.STATE_NO_MESSAGE);
					} else {
						// We have got a new message to display
						PlayerPrefs.SetInt(m_ff_message_state_key, (int)eFFMessageState.STATE_GOT_NEW_MESSAGE);
					}
				}
			}
		}

		/// <summary>
		/// True only in STATE_GOT_NEW_MESSAGE, which becomes false once SetFFMessageShown runs.
		/// </summary>
		public bool HasGotNewFFMessage() {
			if (!PlayerPrefs.HasKey(m_ff_message_state_key)) {
				return false;
			} else {
				return PlayerPrefs.GetInt(m_ff_message_state_key) == (int)eFFMessageState.STATE_GOT_NEW_MESSAGE;
			}
		}

		/// <summary>
		/// True for both a new message and one already displayed.
		/// </summary>
		public bool HasGotAnyFFMessage() {
			if (!PlayerPrefs.HasKey(m_ff_message_state_key)) {
				return false;
			} else {
				return PlayerPrefs.GetInt(m_ff_message_state_key) != (int)eFFMessageState.STATE_NO_MESSAGE;
			}
		}

		/// <summary>
		/// The timestamp is saved as whole seconds since the Unix epoch in an int. The state moves
		/// to displayed, so HasGotAnyFFMessage stays true.
		/// </summary>
		public void SetFFMessageShown() {
			System.DateTime time19700101 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int unixTimestamp = (int)(System.DateTime.UtcNow - time19700101).TotalSeconds;
			
			PlayerPrefs.SetInt(m_ff_message_state_key, (int)eFFMessageState.STATE_DISPLAYED_MESSAGE);
			PlayerPrefs.SetInt(m_ff_message_shown_time_key, unixTimestamp);
		}

		/// <summary>
		/// Returns -1 when the key is missing. Otherwise it returns the seconds between the stored
		/// timestamp and now.
		/// </summary>
		public int GetTimeSinceFFMessageShown() {
			if (!PlayerPrefs.HasKey(m_ff_message_shown_time_key)) {
				return -1;
			} else {
				int unixTimestamp = PlayerPrefs.GetInt(m_ff_message_shown_time_key);
				System.DateTime time19700101 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
				int currentUnixTimestamp = (int)(System.DateTime.UtcNow - time19700101).TotalSeconds;
				return currentUnixTimestamp - unixTimestamp;
			}
		}

		/// <summary>
		/// Any field with no stored key comes back as an empty string.
		/// </summary>
		public void GetFFMessageContents(out string title, out string message, out string url) {
			title = string.Empty;
			message = string.Empty;
			url = string.Empty;
			if (PlayerPrefs.HasKey(m_ff_message_title_key)) {
				title = PlayerPrefs.GetString(m_ff_message_title_key);
			}
			if (PlayerPrefs.HasKey(m_ff_message_message_key)) {
				message = PlayerPrefs.GetString(m_ff_message_message_key);
			}
			if (PlayerPrefs.HasKey(m_ff_message_url_key)) {
				url = PlayerPrefs.GetString(m_ff_message_url_key);
			}
		}

		#endregion

		/// <summary>
		/// Two payload shapes are accepted: {"config":{cdn or urls, misc}} or a top-level
		/// {"misc":{...}}. A non-empty cdn list takes priority over urls.root, and with neither the
		/// initial roots are used. If the roots changed, the running download is cancelled and the
		/// retry state makes Update restart against the new root.
		/// </summary>
		public void ProcessConfigJson(cRemoteData remoteData, string crcName) {

			if (String.Compare(m_ConfigCRCName, crcName) == 0) {

				Dictionary<string, object> dict = remoteData.ParseJsonString ();
				if (dict == null) {
					return;
				}
				if (dict.ContainsKey (m_ConfigCRCName)) {
					Dictionary<string, object> config = dict [m_ConfigCRCName] as Dictionary<string, object>;

					string[] urls = m_InitialDownloadRoots;
					if (config.ContainsKey ("cdn")) {
						List<object> cdns = config ["cdn"] as List<object>;
						int cdnCount = cdns.Count;
						if (cdnCount > 0) {
							urls = new string[cdnCount];
							int cdnIndex = 0;
							foreach (object cdn in cdns) {
								urls [cdnIndex] = (string)cdn;
								cdnIndex++;
							}
						}
					} else if (config.ContainsKey ("urls")) {
						Dictionary<string, object> urlsDict = config ["urls"] as Dictionary<string, object>;
						if (urlsDict.ContainsKey ("root")) {
							urls = new string[1];
							urls [0] = (string)urlsDict ["root"];
						}
					}
						
					if (SetDownloadRoot (urls)) {
						// If set then the url has changed, restart the download
						StopCRCDownload ();
						SetDownloadState (eState.STATE_DOWNLOAD_CRC_REQUEST);
					}

					if (config.ContainsKey ("misc")) {
						Dictionary<string, object> misc = config ["misc"] as Dictionary<string, object>;
						if (misc != null) {
							ParseConfigJson (misc);
						}
					}
				} else if (dict.ContainsKey ("misc")) {
					Dictionary<string, object> misc = dict ["misc"] as Dictionary<string, object>;
					if (misc != null) {
						ParseConfigJson (misc);
					}
				}
			}
		}

		/// <summary>
		/// Each key that is present is stored, and the version check always runs afterwards, even
		/// for a null dictionary.
		/// </summary>
		private void ParseConfigJson(Dictionary<string, object> dict) {
			if (dict != null) {
				if (dict.ContainsKey ("v")) {
					SetConfigParameter_V (Convert.ToInt32 (dict ["v"]));
				}
				if (dict.ContainsKey ("vmin")) {
					SetConfigParameter_VMin (Convert.ToInt32 (dict ["vmin"]));
				}
				if (dict.ContainsKey ("kmin")) {
					SetConfigParameter_KMin (Convert.ToInt32 (dict ["kmin"]));
				}
			}
			ProcessKMinVMin ();
		}

		#region Update Kmin / V / Vmin
		/// <summary>
		/// Missing thresholds are written as 0, which makes ProcessKMinVMin skip that comparison.
		/// </summary>
		private void SetupKminVminParams() {

			if (!PlayerPrefs.HasKey(m_config_v_key))
			{
				SetConfigParameter_V(0);
			}
			
			if (!PlayerPrefs.HasKey(m_config_vmin_key))
			{
				SetConfigParameter_VMin(0);
			}
			
			if (!PlayerPrefs.HasKey(m_config_kmin_key))
			{
				SetConfigParameter_KMin(0);
			}
		}

		public void SetConfigParameter_V(int value) {
			PlayerPrefs.SetInt(m_config_v_key, value);
		}

		public void SetConfigParameter_VMin(int value) {
			PlayerPrefs.SetInt(m_config_vmin_key, value);
		}

		public void SetConfigParameter_KMin(int value) {
			PlayerPrefs.SetInt(m_config_kmin_key, value);
		}
		#endregion
	}
}
