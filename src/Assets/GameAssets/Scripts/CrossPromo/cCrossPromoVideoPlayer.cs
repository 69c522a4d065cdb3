/*
 * Plays a rotating sequence of cross-promotion videos on the attached VideoPlayer and opens the
 * store page for the video currently showing. UpdateCatalog rebuilds the available list from the
 * remote catalog. It drops the running app and titles reported as installed, keeps only items that
 * share a tag with the location component, and sorts by priority. It runs on enable, on resume and
 * after a successful asset download. PlayNextVideo advances the shared m_iCurrentVideoIndex,
 * resolves the video file and starts playback, while OnLoopPointReached counts loops down and
 * calls PlayNextVideo again once they run out. The button, store URL and game-name lookups all
 * read that same index, and each wraps it back to 0 if it has fallen out of range.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;
using ElneRex;
using ElneRex.RemoteData;

[RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(cCrossPromoVideoLocations))]
public class cCrossPromoVideoPlayer : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of every UpdateCatalog, after sorting; it starts as an empty lambda so
    /// Invoke needs no null check.
    /// </summary>
    public static Action OnCatalogUpdated = () => { };
    /// <summary>
    /// Raised each time PlayNextVideo drops an entry whose video file could not be resolved, so
    /// listeners can re-read the list.
    /// </summary>
    public static Action OnAvailableItemRemoved = () => { };

    private VideoPlayer m_VideoPlayer;

    private cCrossPromoVideoLocations m_LocationInfo;

    private List<cRemoteCrossPromoData.sCatalogItem> m_CatalogItems = new List<cRemoteCrossPromoData.sCatalogItem>();
    /// <summary>
    /// Subset of m_CatalogItems that may be shown here, sorted ascending by m_iPriority; entries
    /// can also be removed during playback when their asset is missing.
    /// </summary>
    private List<cRemoteCrossPromoData.sCatalogItem> m_AvailableVideos = new List<cRemoteCrossPromoData.sCatalogItem>();

    /// <summary>
    /// Index into m_AvailableVideos of the video showing or last shown, shared by playback, the
    /// button and the game-name lookup.
    /// </summary>
    private int m_iCurrentVideoIndex;
    /// <summary>
    /// While true, the next PlayNextVideo plays the current index instead of stepping past it.
    /// </summary>
    private bool m_bFirstVideoPlay = true;
    /// <summary>
    /// Loops still to play for the current video, counted down in OnLoopPointReached; m_iLoopCount
    /// keeps the starting value so it can be passed on to the next video.
    /// </summary>
    private int m_iLoopsLeft;
    private int m_iLoopCount;
    /// <summary>
    /// Set by UpdateCatalog so that the next PlayNextVideo restarts from index 0 with first-play
    /// behaviour, because the list has been rebuilt.
    /// </summary>
    private bool m_bResetOnNextVideo = false;
    /// <summary>
    /// True from a started playback until StopVideos; it gates the automatic advance and the
    /// restart on resume.
    /// </summary>
    private bool m_bShouldBePlayingVideo = false;

    private string m_GameName = string.Empty;

    private void Awake()
    {
        Main.CrossPromoVideoPlayer = this;
        m_VideoPlayer = GetComponent<VideoPlayer>();
        // These subscriptions are removed again in OnDestroy; loopPointReached drives the loop
        // countdown.
        m_VideoPlayer.loopPointReached += OnLoopPointReached;
        m_LocationInfo = GetComponent<cCrossPromoVideoLocations>();

        cRemoteCrossPromoData.OnFinishedDownloadingAssets += OnFinishedDownloadingAssets;
    }

    private void OnEnable()
    {
        // Rebuilding on every enable lets the list reflect apps installed while the object was
        // inactive.
        UpdateCatalog();
    }

    private void OnDestroy()
    {
        m_VideoPlayer.loopPointReached -= OnLoopPointReached;
        cRemoteCrossPromoData.OnFinishedDownloadingAssets -= OnFinishedDownloadingAssets;
    }

    public string GetActiveCatalogGameName()
    {
        if (m_AvailableVideos.Count > 0)
        {
            // Guards against an index left past the end after items were removed; an empty list
            // returns the empty string instead.
            if (m_iCurrentVideoIndex < 0 || m_iCurrentVideoIndex >= m_AvailableVideos.Count)
            {
                m_iCurrentVideoIndex = 0;
            }

            return m_AvailableVideos[m_iCurrentVideoIndex].m_GameName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Called by the VideoPlayer each time the clip reaches its end. Example with loopCount 3: the
    /// clip starts looping; after the first end m_iLoopsLeft is 2. After the second end it is 1 and
    /// looping is switched off, so the clip plays once more and stops. After the third end it is 0
    /// and the next video starts if playback is still wanted. With loopCount 0 the countdown never
    /// runs and the clip loops indefinitely.
    /// </summary>
    private void OnLoopPointReached(VideoPlayer vp)
    {
        if (m_iLoopsLeft > 0)
        {
            m_iLoopsLeft--;

            if ((m_iLoopsLeft == 0) && (m_bShouldBePlayingVideo))
            {
                PlayNextVideo(m_iLoopCount);
            }
            else if (m_iLoopsLeft == 1)
            {
                m_VideoPlayer.isLooping = false;
            }
        }
    }

    /// <summary>
    /// Callers must ensure m_AvailableVideos is not empty; OnButtonPressed checks this first. The
    /// link is built from m_AndroidBundleID on any platform.
    /// </summary>
    private string GetStoreURL()
    {
        if (m_iCurrentVideoIndex < 0 || m_iCurrentVideoIndex >= m_AvailableVideos.Count)
        {
            m_iCurrentVideoIndex = 0;
        }

        string bundleID = m_AvailableVideos[m_iCurrentVideoIndex].m_AndroidBundleID;

        string appStoreURL = URLBuilder.GetAppInStoreURL(bundleID);

        DebugExtensions.LogCrossPromo("GetStoreURL() - " + appStoreURL);
        return appStoreURL;
    }

    /// <summary>
    /// On resume the catalog is rebuilt, since apps may have been installed while paused, and a
    /// wanted video is paused and played again so that playback carries on.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            UpdateCatalog();

            if (m_bShouldBePlayingVideo)
            {
                m_VideoPlayer.Pause();
                m_VideoPlayer.Play();
            }
        }
    }

    public void UpdateCatalog()
    {
        // Returns early when no cross-promo data exists yet, leaving the previous list intact.
        if (Main.RemoteDataManager.m_CrossPromoData == null)
            return;

        DebugExtensions.LogCrossPromo("UpdateCatalog()");

        // Refills m_CatalogItems in place through the ref parameter.
        Main.RemoteDataManager.m_CrossPromoData.GetCatalogItems(ref m_CatalogItems);

        m_AvailableVideos.Clear();

        for (int i=0; i<m_CatalogItems.Count; i++)
        {
            bool appAlreadyInstalled = false;

            // On iOS an item is skipped if it is this app, and marked installed if
            // Main.RalsaTro.IsAppInstalled reports any of its URL schemes; on other platforms both
            // checks use the Android bundle ID.
            if (Application.platform == RuntimePlatform.IPhonePlayer) {
                if (Application.identifier == m_CatalogItems [i].m_iosBundleID) {
                    DebugExtensions.LogCrossPromo ("This video is for this game!: " + m_CatalogItems [i].m_Video);
                    continue;
                }
            
                for (int j = 0; j < m_CatalogItems [i].m_URLSchemes.Count; j++) {
                    if (Main.RalsaTro.IsAppInstalled (m_CatalogItems [i].m_URLSchemes [j])) {
                        appAlreadyInstalled = true;
                        DebugExtensions.LogCrossPromo ("Game already installed : " + m_CatalogItems [i].m_iosBundleID);
                        break;
                    }
                }

            }

            else {
            if(Application.identifier == m_CatalogItems[i].m_AndroidBundleID)
            {
                DebugExtensions.LogCrossPromo("This video is for this game!: " + m_CatalogItems[i].m_Video);
                continue;
            }

            if(Main.RalsaTro.IsAppInstalled(m_CatalogItems[i].m_AndroidBundleID))
            {
                appAlreadyInstalled = true;
                DebugExtensions.LogCrossPromo("Game already installed : " + m_CatalogItems[i].m_AndroidBundleID);
                 }        
            }

            // An item is kept when at least one of this object's remote tags matches; break stops
            // it from being added twice when several tags match. With no remote tags, nothing
            // becomes available.
            if (!appAlreadyInstalled)
            {
                for (int j = 0; j < m_LocationInfo.m_RemoteTags.Count; j++)
                {
					if(m_CatalogItems[i].DoesTagExist(m_LocationInfo.m_RemoteTags[j]))
                    {
                        m_AvailableVideos.Add(m_CatalogItems[i]);
                        DebugExtensions.LogCrossPromo("Available video : " + m_CatalogItems[i].m_Video);
                        break;
                    }
                }
            }
        }

        // Reset after the rebuild because old indices refer to the previous list.
        m_iCurrentVideoIndex = 0;
        m_bResetOnNextVideo = true;

        // Lower m_iPriority values come first; List.Sort is not stable, so items with equal
        // priority may come in any order.
        m_AvailableVideos.Sort((x, y) => x.m_iPriority.CompareTo(y.m_iPriority));

        OnCatalogUpdated.Invoke();
    }

    public void OnButtonPressed()
    {
        // Logs the press for the current video and location, then opens its store page; nothing
        // happens while no video is available.
        if (m_AvailableVideos.Count > 0)
        {
            if (m_iCurrentVideoIndex < 0 || m_iCurrentVideoIndex >= m_AvailableVideos.Count)
            {
                m_iCurrentVideoIndex = 0;
            }

            Main.AnalyticsManager.LogCrossPromoVideoPressed(m_AvailableVideos[m_iCurrentVideoIndex].m_Video, m_LocationInfo.m_LastActiveLocation);

            Application.OpenURL(GetStoreURL());
        }
    }

    public void StopVideos()
    {
        if (m_VideoPlayer != null)
        {
            // Clearing this flag stops the loop handler from starting the next video and the
            // resume handler from restarting playback.
            m_bShouldBePlayingVideo = false;
            m_VideoPlayer.Stop();
        }
    }

    public void StopVideos(string location)
    {
        // Stops only if the given location is the one last made active, so a location that is no
        // longer active cannot stop a video started for another.
        if (m_LocationInfo.m_LastActiveLocation == location)
        {
            DebugExtensions.LogCrossPromo("Stopping Video player at location: " + location);
            StopVideos();
        }
    }

    public void PlayNextVideo(int loopCount)
    {
        // Needs a non-empty list; otherwise it returns without touching playback state.
        if (m_AvailableVideos.Count <= 0)
            return;

        // After a catalog rebuild, the first call plays index 0 rather than stepping on to index
        // 1.
        if (m_bResetOnNextVideo)
        {
            m_bFirstVideoPlay = true;
            m_iCurrentVideoIndex = 0;
            m_bResetOnNextVideo = false;
        }

        // The first play after a reset shows the current index; later calls step forward and wrap,
        // so with 3 videos the index runs 0, 1, 2, 0.
        if (m_bFirstVideoPlay)
        {
            m_bFirstVideoPlay = false;
        }
        else
        {
            m_iCurrentVideoIndex++;
            if (m_iCurrentVideoIndex >= m_AvailableVideos.Count)
            {
                m_iCurrentVideoIndex = 0;
            }
        }
        // Both the countdown and its start value take loopCount, so OnLoopPointReached can hand
        // the same count to the next video.
        m_iLoopsLeft = m_iLoopCount = loopCount;

        if (m_VideoPlayer != null)
        {
            cRemoteCrossPromoData remoteXPro = Main.RemoteDataManager.GetComponent<cRemoteCrossPromoData>();
            
            bool bIsEmbeddedAsset = false;
            // A null path means the asset cannot be found; bIsEmbeddedAsset is filled in but not
            // read here.
            string strFilePath = remoteXPro.GetAssetPath(m_AvailableVideos[m_iCurrentVideoIndex].m_Video, ref bIsEmbeddedAsset);
            if (strFilePath == null)
            {
                DebugExtensions.LogCrossPromo("Asset was null!");

                // The entry is removed and the index stepped back, so that the increment in the
                // recursive call lands on the item that slid into this slot. If the last item was
                // removed, it wraps to 0. Each retry shrinks the list, so the recursion stops at a
                // playable item or at the Count check.
                m_AvailableVideos.RemoveAt(m_iCurrentVideoIndex);
                OnAvailableItemRemoved.Invoke();

                // the next video has moved into this slot
                m_iCurrentVideoIndex--;
                PlayNextVideo(loopCount);
                return;
            }
            else if (!strFilePath.Contains("Embedded") || (Application.platform != RuntimePlatform.Android))
            {
                // On Android, paths containing "Embedded" skip this check and go straight to the
                // player; every other path must exist on disk.
                if (!System.IO.File.Exists(strFilePath))
                {
                    DebugExtensions.LogCrossPromo("File: " + strFilePath + " doesnt exist!");

                    m_AvailableVideos.RemoveAt(m_iCurrentVideoIndex);
                    OnAvailableItemRemoved.Invoke();

                    // the next video has moved into this slot
                    m_iCurrentVideoIndex--;
                    PlayNextVideo(loopCount);
                    return;
                }
            }


            m_GameName = m_AvailableVideos[m_iCurrentVideoIndex].m_GameName;

            // The clip loops unless this is its last pass; OnLoopPointReached turns looping off
            // when one pass remains.
            m_VideoPlayer.isLooping = (m_iLoopsLeft == 1) ? false : true;

            m_VideoPlayer.url = strFilePath;
            m_VideoPlayer.Play();

            m_bShouldBePlayingVideo = true;

            DebugExtensions.LogCrossPromo("Playing Video player at location: " + m_LocationInfo.m_LastActiveLocation);

            // Analytics records every video start, including automatic advances.
            Main.AnalyticsManager.LogCrossPromoVideoShown(m_AvailableVideos[m_iCurrentVideoIndex].m_Video, m_LocationInfo.m_LastActiveLocation);
        }
    }

    public Texture GetVideoTexture()
    {
        // Gives null unless the player is currently playing.
        return (m_VideoPlayer.isPlaying) ? m_VideoPlayer.texture : null;
    }

    public cCrossPromoVideoLocations.cXProLocationInfo GetLocationInfo(string location)
    {
        return m_LocationInfo.GetLocationInfo(location);
    }

    public void SetLastActiveLocation(string location)
    {
        m_LocationInfo.m_LastActiveLocation = location;
    }

    public string GetLastActiveLocation()
    {
        return m_LocationInfo.m_LastActiveLocation;
    }

    public void OnFinishedDownloadingAssets(bool success)
    {
        // Only a successful download triggers a rebuild; a failure keeps the current list.
        if(success)
            UpdateCatalog();
    }

    public bool CanShowAds()
    {
        // True when at least one video is available, except that locations flagged
        // m_bDisabledOnNoAds report false once Main.NoAds.Owned is set.
        bool bHadAvailableXPromo = (m_AvailableVideos.Count > 0);

        if (bHadAvailableXPromo && m_LocationInfo.m_bDisabledOnNoAds)
        {
            if (Main.NoAds.Owned)
            {
                DebugExtensions.LogCrossPromo("No ads owned");
                bHadAvailableXPromo = false;
            }
        }

        return bHadAvailableXPromo;
    }
}
