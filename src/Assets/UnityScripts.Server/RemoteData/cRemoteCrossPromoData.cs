/*
 * Keeps a local, encrypted manifest of cross-promotion assets and their CRC values, compares it
 * with a remote CRC list, downloads missing or changed assets one at a time, and reads the catalog
 * asset into item structs. When the base class reports that its data has or has not changed,
 * ProcessCRCJson drops manifest entries the remote list no longer names and queues every asset
 * whose stored CRC is absent or different. Update starts one DoAssetDownload coroutine whenever
 * the queue is non-empty and the status is IDLE. Each exit of the coroutine dequeues its asset and
 * restores IDLE, so assets are fetched strictly in sequence. JSON assets are keyed in the manifest
 * with an extra ".dat" suffix, while the remote list uses the bare name. With no saved manifest,
 * the manifest is seeded from an encrypted CRC list in streaming assets, and each seeded entry is
 * marked as embedded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.MiniJSON;
using UnityEngine.UI;
using ElneRex;

namespace ElneRex.RemoteData
{
  public class cRemoteCrossPromoData : cCrossPromoCRC
  {
    ///////////////////////
    //Current assets to download
    private struct sRemoteAsset
    {
      /// <summary>
      /// Name as it appears in the remote CRC list, so JSON assets carry no ".dat" suffix here.
      /// </summary>
      public string assetName;
      /// <summary>
      /// Expected CRC from the remote list, compared as a decimal string.
      /// </summary>
      public string crc;
      //values from manifest

      public sRemoteAsset(string strName, string strCrc)
      {
        assetName = strName;
        crc = strCrc;
      }
    }

    /// <summary>
    /// Download queue: element 0 is the one being fetched, and entries are removed by name once an
    /// attempt ends.
    /// </summary>
    private List<sRemoteAsset> m_AssetsToProcess = new List<sRemoteAsset>();

    ///////////////////////
    //Asset Manifest
    private Dictionary< string, Dictionary<string, string> > m_AssetManifest = new Dictionary<string, Dictionary<string, string> >();
    /// <summary>
    /// Empty until Awake builds the path; LoadManifest and SaveManifest both read and write this
    /// file.
    /// </summary>
    private string m_AssetManifestFile = string.Empty;

    //Current asset being downloaded
    private eDownloadStatus m_AssetDownloadStatus;

    public cRemoteCrossPromoData() {}

    /// <summary>
    /// The path is set first because LoadManifest, and the SaveManifest it may call, depend on it.
    /// </summary>
    void Awake()
    {
        m_AssetManifestFile = Application.persistentDataPath + "/CrossPromoData_manifest.dat";

        LoadManifest();
    }


    void Update()
    {
      // Only one download runs at a time; further queued assets wait for the status to return to
      // IDLE.
      if (m_AssetsToProcess.Count > 0)
      {
        // The status is switched to DOWNLOADING before the coroutine starts, so the next frame
        // cannot start a second download of the same asset.
        if (m_AssetDownloadStatus == eDownloadStatus.IDLE)
        {
          //Download it...
          m_AssetDownloadStatus = eDownloadStatus.DOWNLOADING;
          StartCoroutine(DoAssetDownload(m_AssetsToProcess[0].assetName, m_AssetsToProcess[0].crc));
        }
      }
    }

    ///////////////////////
    //  Implementation from base
    protected override void DataHasNotChanged()
    {
      // The CRCs are rechecked even when the data is unchanged, so an asset whose local copy is
      // missing or outdated is still queued.
      ProcessCRCJson();

      base.DataHasNotChanged();
    }

    /// <summary>
    /// Same processing as the unchanged case; only the base notification differs.
    /// </summary>
    protected override void DataHasChanged()
    {
      ProcessCRCJson();

      base.DataHasChanged();
    }

    /// <summary>
    /// The callbacks start as empty lambdas, so they can be invoked with no subscriber attached.
    /// </summary>
    public static Action<string, string, bool> OnAssetDataDownloaded = (assetName, text, bUpdateCatalog) => {};
    public static Action OnStartDownloadingAssets = () => {};
    public static Action<bool> OnFinishedDownloadingAssets = (success) => {};

    private void ProcessCRCJson()
    {
      // Without a "crcs" section, the whole manifest is cleared and saved, so every asset counts
      // as absent on the next check.
      Dictionary<string, object> dictionary = ParseJsonString();

      if (dictionary == null || !dictionary.ContainsKey("crcs"))
      {
        //Error?
        m_AssetManifest.Clear();
        SaveManifest();
        OnFinishedDownloadingAssets(false);
        return;
      }

      // The cast expects "crcs" to be a JSON object mapping asset names to CRC values.
      Dictionary<string, object> crcs = (Dictionary<string, object>)dictionary["crcs"];

      //Remove the entries whose names start with a dot
      crcs.RemoveAll(
        (adKey, adVal) =>
        {
          // A key beginning with a dot, such as ".hidden", is discarded before any comparison or
          // download.
          return adKey.ToString().StartsWith(".");
        });

      //Cleanup old assets
      List<string> keysToRemove = new List<string>();
      foreach( var kvp in m_AssetManifest )
      {
        string assetRemote = kvp.Key;
        // Manifest keys for JSON assets end in ".json.dat", but the remote list names them without
        // ".dat". For example, "Catalog.json.dat" is cut at its last dot to "Catalog.json" before
        // the lookup.
        if (assetRemote.Contains(".json.dat"))
        {
          // need to remove .dat if it exists
          int ji = assetRemote.LastIndexOf( "." );
          assetRemote = assetRemote.Remove( ji );
        }

        // Embedded entries are pruned too when the remote list no longer names them.
        if (!crcs.ContainsKey(assetRemote))
        {
          //Not needed anymore, the json file says it has been removed
          keysToRemove.Add( kvp.Key );
        }
      }

      // The manifest is only rewritten when something was actually removed.
      if (keysToRemove.Count > 0)
      {
        //Remove the assets from the CRC manifest
        for (int i = 0; i < keysToRemove.Count; ++i)
        {
          m_AssetManifest.Remove(keysToRemove[i]);
        }
        SaveManifest();
      }

      foreach (var kvp in crcs)
      {
        string expectedCrcValue = kvp.Value.ToString();

        //Get the asset path including (.dat) if it is a json
        // we need this for check the manifest for CRC
        string assetPath = kvp.Key;
        // Any key containing ".json" is mapped to its manifest form, so "Catalog.json" is looked
        // up as "Catalog.json.dat".
        if (assetPath.Contains(".json"))
        {
            assetPath += ".dat";
        }
        string actualValue = GetAssetCRCValue(assetPath);
        // An empty stored CRC means the asset is not in the manifest. Already queued entries are
        // not checked here, but removal by name after a download drops every copy.
        if (string.IsNullOrEmpty(actualValue) || string.Compare(actualValue, expectedCrcValue) != 0)
        {
          //Not downloaded yet, or CRC is different, do an update.
          m_AssetsToProcess.Add(new sRemoteAsset(kvp.Key, expectedCrcValue));
        }
      }

      // Only signals the start; Update picks the queued assets up on later frames.
      if (m_AssetsToProcess.Count > 0)
      {
        OnStartDownloadingAssets();
        //Download the first asset to process AssetsToProcess
      }
    }

    //  End Implementation from base
    ///////////////////////

    private string GetAssetCRCValue(string assetName)
    {
      // Returns an empty string when the asset is unknown, which ProcessCRCJson treats as needing
      // a download.
      Dictionary<string, string> assetData = null;
      if (m_AssetManifest.TryGetValue(assetName, out assetData))
      {
        // Every manifest entry is built by SetAsset, so the "crc" key is present.
        return assetData["crc"];
      }
      return string.Empty;
    }
    /// <summary>
    /// Replaces the whole entry for the name. LoadManifest passes false so the file is not
    /// rewritten once per loaded entry.
    /// </summary>
    private void SetAsset(string assetName, string assetData, string crcValue, bool bSave = true)
    {
      Dictionary<string, string> assetInfo = new Dictionary<string, string>();
      assetInfo["assetData"] = assetData;
      assetInfo["crc"] = crcValue;

      m_AssetManifest[assetName] = assetInfo;

      DebugExtensions.LogCrossPromo("SetAsset(" + assetName + ")");

      if (bSave)
      {
        SaveManifest();
      }
    }
    /// <summary>
    /// The name must be the manifest key, including ".dat" for JSON assets. When the name is
    /// unknown the method returns null and leaves bIsEmbedded untouched.
    /// </summary>
    public string GetAssetPath(string assetName, ref bool bIsEmbedded)
    {
      if (m_AssetManifest.ContainsKey(assetName))
      {
        var assetInfo = m_AssetManifest[assetName];
        string path = assetInfo["assetData"];
        // The "EmbeddedRemoteData_" prefix, added when seeding from the shipped CRC list, marks
        // files that live in the embedded folder rather than the download folder.
        if (path.Contains("EmbeddedRemoteData_"))
        {
          bIsEmbedded = true;
          return GetEmbeddedFileNamePath() + path;
        }
        else
        {
          bIsEmbedded = false;
          return GetDLFileNamePath() + path;
        }
      }
      DebugExtensions.LogCrossPromo("GetAsset(" + assetName + ") failed");
      return null;
    }

    private void AssetDownloadFailed(string assetName, string error)
    {
    }

    /// <summary>
    /// Both paths are resolved to absolute form. The result is true only when the file path is
    /// strictly longer than the base and starts with it, compared ordinally. For example, with base
    /// "/d/dl/", "a.png" resolves to "/d/dl/a.png" and passes, while "../a.png" resolves to
    /// "/d/a.png" and fails; an empty asset name gives equal lengths and fails.
    /// </summary>
    private static bool IsPathInsideFolder(string basePath, string filePath)
    {
      string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
      if (string.IsNullOrEmpty(basePath))
      {
        // A trailing separator is added only when the base was empty; otherwise the prefix test
        // relies on the given base path's own ending.
        baseFull = baseFull.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      }
      string fileFull = Path.GetFullPath(string.IsNullOrEmpty(filePath) ? "." : filePath);
      return fileFull.Length > baseFull.Length && fileFull.StartsWith(baseFull, StringComparison.Ordinal);
    }

    private string GetAssetDownloadPath(string assetName)
    {
      StringBuilder sb = new StringBuilder();
      // JSON assets are requested by their bare name, without the ".dat" used locally.
      sb.Append( Main.RemoteDataManager.GetCrossPromoPath() );
      sb.Append(assetName);
      return sb.ToString();
    }

    ////////////////////////////////////////////////////////////
    //  Load and Save the Manifest

    private void LoadManifest()
    {
      // The same key, base64-decoded from the game ID call, is used to read and write the manifest
      // and to read the embedded CRC list.
      byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());

      if (File.Exists(m_AssetManifestFile))
      {
        // Entries are refilled through SetAsset without saving, since the data came straight from
        // the file.
        m_AssetManifest.Clear();
        using (var fileStream = File.Open(m_AssetManifestFile, FileMode.Open))
        {
          using (CryptoStream cryptoStream = StreamEncryption.CreateDecryptionStream(key, fileStream))
          {
            StreamReader decryptReader = new StreamReader(cryptoStream);
            string manifestData = decryptReader.ReadToEnd();

            // Expects a JSON object mapping each key to an object holding "assetData" and "crc"
            // strings.
            var manifest = Json.Deserialize(manifestData) as Dictionary<string, object>;

            foreach (var asset in manifest)
            {
              var assetData = asset.Value as Dictionary<string, object>;

              SetAsset(asset.Key, assetData["assetData"] as string, assetData["crc"] as string, false);
            }

            cryptoStream.Close();
          }
          fileStream.Close();
        }
      }
      else
      {
        // The seed file in streaming assets carries the same embedded prefix that GetAssetPath
        // checks for.
        string savePath = Application.streamingAssetsPath + "/EmbeddedRemoteData_" + m_SaveAsFileName;

        string crcString = string.Empty;
        byte[] fileBytes = null;
        try
        {
            // On WebGL the streaming-assets file is fetched through a request, and the loop waits
            // until it completes before reading the bytes.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
            {
                var www = new UnityEngine.WWW(savePath);
                do
                {
                }
                while (!www.isDone);
                if (string.IsNullOrEmpty(www.error))
                {
                    fileBytes = www.bytes;
                }
            }
            else
            if (File.Exists(savePath))
            {
                fileBytes = File.ReadAllBytes(savePath);
            }
            // A missing or empty file leaves crcString empty, which is logged below as no embedded
            // CRCs.
            if (fileBytes != null && fileBytes.Length > 0)
            {
                byte[] embeddedKey = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
                MemoryStream memoryStream = new MemoryStream(fileBytes, 0, fileBytes.Length);
                using (CryptoStream cryptoStream = StreamEncryption.CreateDecryptionStream(embeddedKey, memoryStream))
                {
                    StreamReader decryptReader = new StreamReader(cryptoStream);
                    crcString = decryptReader.ReadToEnd();

                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
        }
        catch (FileNotFoundException)
        {
        }

    	string saveString = crcString;
        if (!string.IsNullOrEmpty(saveString))
        {
          // The embedded list has the same "crcs" shape as the remote one.
          var dictionary = Json.Deserialize(saveString) as Dictionary<string, object>;
          if (dictionary == null || !dictionary.ContainsKey("crcs"))
          {
            //Error?
            DebugExtensions.LogCrossPromo("ERROR - embedded crc corrupted");
          }
          else
          {
            Dictionary<string, object> crcs = (Dictionary<string, object>)dictionary["crcs"];
            foreach (var kvp in crcs)
            {
              string assetName = kvp.Key;
              // For example, "Catalog.json" is stored under key "Catalog.json.dat" with path
              // "EmbeddedRemoteData_Catalog.json.dat".
              if (assetName.Contains("json"))
              {
                assetName += ".dat";
              }
              SetAsset(assetName, "EmbeddedRemoteData_" + assetName, kvp.Value.ToString(), false);
            }
          }
        }
        else
        {
          DebugExtensions.LogCrossPromo("ERROR - No embedded crcs");
        }

        // The file is saved even when nothing was seeded, so later launches take the
        // saved-manifest branch and skip the seed file.
        SaveManifest();
      }
    }

    /// <summary>
    /// Serializes the whole manifest, encrypts it and overwrites the file. Any exception is only
    /// logged, leaving the in-memory manifest as it was.
    /// </summary>
    private void SaveManifest()
    {
      try
      {
        string json = Json.Serialize(m_AssetManifest);

        using (FileStream fileStream = File.Create(m_AssetManifestFile))
        {
          byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
          using (CryptoStream cryptoStream = StreamEncryption.CreateEncryptionStream(key, fileStream))
          {
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            cryptoStream.Write(jsonBytes, 0, jsonBytes.Length);
            // FlushFinalBlock writes the final padded cipher block; without it the encrypted file
            // would end short and fail to decrypt.
            cryptoStream.FlushFinalBlock(); //manual flush final block
            cryptoStream.Close();
          }
          fileStream.Close();
        }
      }
      catch
      {
        DebugExtensions.LogCrossPromo("Error trying to save " + m_AssetManifestFile);
      }
    }

    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    // asset crc coroutine

    private IEnumerator DoAssetDownload(string assetName, string expectedCRCValue)
    {
        // Every exit from this coroutine removes the asset from the queue and restores IDLE.
        // Otherwise Update would either stall or retry the same asset every frame.
        string url = GetAssetDownloadPath(assetName);
        if (url.Length == 0)
        {
            DebugExtensions.LogCrossPromo("Can't download data as no URL is provided");
            m_AssetsToProcess.RemoveAll(sasset => { return (sasset.assetName == assetName); });
            m_AssetDownloadStatus = eDownloadStatus.IDLE;
            OnFinishedDownloadingAssets(false);
            yield break;
        }

        bool bValidAssetPath = false;
        try
        {
            // Stops a name from the remote list, such as "../x", from writing outside the download
            // folder. Exceptions from resolving an invalid path count as invalid.
            bValidAssetPath = IsPathInsideFolder(GetDLFileNamePath(), GetDLFileNamePath() + assetName);
        }
        catch (Exception)
        {
            bValidAssetPath = false;
        }
        if (!bValidAssetPath)
        {
            DebugExtensions.LogCrossPromo("Invalid asset name " + assetName + ", will not process it");
            AssetDownloadFailed(assetName, "Invalid asset name");
            m_AssetsToProcess.RemoveAll(sasset => { return (sasset.assetName == assetName); });
            m_AssetDownloadStatus = eDownloadStatus.IDLE;
            OnFinishedDownloadingAssets(false);
            yield break;
        }

        if (Main.RemoteDataManager.m_AddRandomSeedToAvoidCache) //disable when live
        {
            // The query parameter varies each request to get past caching. Random.Range with int
            // arguments excludes its maximum, so the value runs from 10000000 to 999999998.
            int iRnd = UnityEngine.Random.Range(10000000, 999999999);
            string strRnd = "?rnd=" + iRnd.ToString();
            url += strRnd;
        }

        WWW request = new WWW(url);
        // The coroutine resumes once the request has finished.
        yield return request;

        if (!request.isDone || string.IsNullOrEmpty(request.error) == false)
        {
          //Couldn't download the data...
          DebugExtensions.LogCrossPromo("Error in request to " + url + ". Response is: " + request.error);
          AssetDownloadFailed(assetName, request.error);
          m_AssetsToProcess.RemoveAll(sasset => { return (sasset.assetName == assetName); });
          m_AssetDownloadStatus = eDownloadStatus.IDLE;
          OnFinishedDownloadingAssets(false);
          request.Dispose();
          yield break;
        }

        bool bProcessed = false;
        try
        {
            Crc32 crc32 = new Crc32();
            int crcValue = 0;
          //Check the CRC of the asset we received...
          bool bIsRawData = !assetName.Contains( ".json" );
          System.Text.UTF8Encoding utf8NoBom = new System.Text.UTF8Encoding();
          if ( bIsRawData )
          {
            // The cast to int makes large CRCs negative, so 0xFFFFFFFF is printed as "-1". The
            // remote list must use the same signed decimal form for the string comparison to
            // match.
            crcValue = (int) crc32.ComputeChecksum( request.bytes );
          }
          else
          {
           crcValue = (int) crc32.ComputeChecksum(utf8NoBom.GetBytes(request.text));
          }

          string crcString = crcValue.ToString();

          if (string.Compare(crcString, expectedCRCValue) != 0)
          {
            //Warn that they didn't match
            //Bin them
            DebugExtensions.LogCrossPromo("Expected and calculated CRC values do not match! Will not process " + assetName + ". Expected: " + expectedCRCValue + " Calcualated: " + crcString);
            AssetDownloadFailed(assetName, "CRC Mismatch");

            m_AssetsToProcess.RemoveAll(sasset => { return (sasset.assetName == assetName); });
            m_AssetDownloadStatus = eDownloadStatus.IDLE;
            OnFinishedDownloadingAssets(false);
            request.Dispose();
            yield break;
          }

          string outPath;
          if ( bIsRawData )
          {
            // Raw assets use the name unchanged as both the manifest key and the stored path.
            outPath = GetDLFileNamePath() + assetName;
            SaveBinaryFile( outPath, request.bytes );
            SetAsset(assetName, assetName, crcString, true);
          }
          else
          {
            // if its .dat then the json data file needs to use the new CRC
            // as the manifest - but check the data first
            outPath = GetDLFileNamePath() + assetName + ".dat";
            SaveAsFile( outPath, request.text );
            SetAsset(assetName + ".dat", assetName + ".dat", crcString, true);
          }

            //Send off OnAssetDownloaded callback
            bool bUpdateCatalog = (m_AssetsToProcess.Count == 1);
            OnAssetDataDownloaded(assetName, request.text, bUpdateCatalog);
            bProcessed = true;
        }
        catch
        {
            DebugExtensions.LogCrossPromo("Error in Downloaded File");
        }
        // Any exception while checking or saving leaves bProcessed false, and the asset is still
        // dequeued below.
        request.Dispose();

        m_AssetsToProcess.RemoveAll(sasset => { return (sasset.assetName == assetName); });
        m_AssetDownloadStatus = eDownloadStatus.IDLE;
        // The finished callback fires with false after each failed asset, even while others remain
        // queued, and with true only after the last queued asset succeeds.
        if (!bProcessed || m_AssetsToProcess.Count <= 0)
        {
          OnFinishedDownloadingAssets(bProcessed);
        }

        yield break;
    }

    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    ////////////////////////////////////////////////////////////
    // catalog

    public struct sCatalogItem
    {
      public string   m_iosBundleID;
      public string   m_AndroidBundleID;
      public string   m_Video;
      public string   m_IOSID;
      public int      m_iPriority;
      public List<string>  m_Tags;
      public List<string>  m_URLSchemes;
      public string   m_GameName;

      /// <summary>
      /// Built by GetCatalogItems; the tag and URL scheme lists are never null there.
      /// </summary>
      public sCatalogItem(string iosBundleID, string androidBundleID, string video, string iosID, int priority, List<string> tags, List<string> urlSchemes, string gameName)
      {
        m_iosBundleID = iosBundleID;
        m_AndroidBundleID = androidBundleID;
        m_Video = video;
        m_IOSID = iosID;
        m_Tags = tags;
        m_iPriority = priority;
        m_URLSchemes = urlSchemes;
        m_GameName = gameName;
      }

      /// <summary>
      /// Returns false when the item has no tag list.
      /// </summary>
      public bool DoesTagExist(string tag)
      {
        if (m_Tags != null && m_Tags.Contains(tag))
        {
          return true;
        }
        else
        {
          return false;
        }
      }

    }

    /// <summary>
    /// Reads "Catalog.json.dat". An embedded copy is read as plain text, while a downloaded copy is
    /// read with BinaryReader.ReadString, which expects a length-prefixed string. A null or missing
    /// path is logged and returns with items unchanged.
    /// </summary>
    public void GetCatalogItems(ref List<sCatalogItem> items)
    {
        bool bIsEmbedded = false;
        string path = GetAssetPath("Catalog.json.dat", ref bIsEmbedded);

        DebugExtensions.LogCrossPromo("GetCatalogItems : Started - path = " + path);

        string saveString = string.Empty;
        byte[] fileBytes = null;

        // WebGL cannot open embedded streaming-assets files directly, so they are fetched by
        // request and the loop waits for it to finish.
        if (Application.platform == RuntimePlatform.WebGLPlayer && bIsEmbedded == true)
        {
                var www =new UnityEngine.WWW(path);
            do
            {

            }
            while (!www.isDone);

                if (string.IsNullOrEmpty(www.error))
                {
                    fileBytes = www.bytes;
                }
                else
                {
                    DebugExtensions.LogCrossPromo("GetCatalogItems - Error - path: " + path);
                }
                if (fileBytes != null)
                {
                MemoryStream memoryStream = new MemoryStream(fileBytes, 0, fileBytes.Length);
                using (StreamReader da = new StreamReader(memoryStream))
            {
                saveString = da.ReadToEnd();
            }
                }
        }
        else
        if (System.IO.File.Exists(path))
        {
            if (bIsEmbedded)
            {
              using (StreamReader da = new StreamReader(File.OpenRead(path)))
              {
                saveString = da.ReadToEnd();
              }
            }
            else
            {
              using (BinaryReader da = new BinaryReader(File.OpenRead(path)))
              {
                  saveString = da.ReadString();
              }
            }
          }
          else
          {
          DebugExtensions.LogCrossPromo("GetCatalogItems - Catalog doesnt exist at " + path);
          return;
        }

      var dictionary = Json.Deserialize(saveString) as Dictionary<string, object>;
      if (dictionary != null)
      {
        if (dictionary.ContainsKey("catalog"))
        {
          var catalogItems = dictionary["catalog"] as List<object>;
          if (catalogItems != null)
          {
            // The caller's list is cleared only once a catalog array has been found; on any
            // earlier failure it keeps its previous contents.
            items.Clear();

            foreach (object item in catalogItems)
            {
              var itemDict = item as Dictionary<string, object>;
              // Items lacking "iosBundleID", "video" or "iosID" are skipped silently.
              if (itemDict.ContainsKey("iosBundleID") &&
                itemDict.ContainsKey("video") &&
                itemDict.ContainsKey("iosID"))
              {
                string iosBundleID = (string)itemDict["iosBundleID"];
                // The Android bundle ID falls back to the iOS one when absent.
                string androidBundleID = iosBundleID;
                if (itemDict.ContainsKey("androidBundleID"))
                {
                  androidBundleID = (string)itemDict["androidBundleID"];
                }

                List<string> tags = new List<string>();
                if (itemDict.ContainsKey("tags"))
                {
                  var jsonTags = itemDict["tags"] as List<object>;
                  foreach (object tag in jsonTags)
                  {
                    tags.Add(tag as string);
                  }
                  // The game name is appended to the tags only when a "tags" array is present.
                  if (itemDict.ContainsKey("gameName"))
                  {
                    tags.Add((string)itemDict["gameName"]);
                  }
                }

                List<string> urlSchemes = new List<string>();
                if (itemDict.ContainsKey("urlschemes"))
                {
                  var jsonSchemes = itemDict["urlschemes"] as List<object>;
                  foreach (object scheme in jsonSchemes)
                  {
                    urlSchemes.Add(scheme as string);
                  }
                }

                //Default iosBundleID to elnerexgames url
                string scheme2 = iosBundleID;
                // Takes the text after the last dot of the bundle ID and prefixes it, so
                // "a.b.game" gives "elnerexgame". With no dot, LastIndexOf returns -1 and the
                // whole ID is kept.
                int dot = scheme2.LastIndexOf(".");
                scheme2 = scheme2.Remove(0, dot + 1);
                scheme2 = scheme2.Insert(0, "elnerex");
                if (!urlSchemes.Contains(scheme2))
                  {
                    urlSchemes.Add(scheme2);
                  }
                    // Missing priority defaults to 9999. The value is expected as a string, and
                    // text that fails to parse leaves it at 0 because TryParse writes 0 on
                    // failure.
                    int priority = 9999;
                  if (itemDict.ContainsKey("priority"))
                  {
                        int.TryParse((string)itemDict["priority"], out priority);
                  }
                    string gameName = string.Empty;
                  if (itemDict.ContainsKey("gameName"))
                  {
                    gameName = (string)itemDict["gameName"];
                  }

                  sCatalogItem newItem = new sCatalogItem(   iosBundleID,
                                  androidBundleID,
                                  (string)itemDict["video"],
                                  (string)itemDict["iosID"],
                                  priority,
                                  tags,
                                  urlSchemes,
                                  gameName);

                  // Items are appended in catalog order; no sorting by priority happens here.
                  items.Add( newItem );

                }

              }
            }
            else
            {
              DebugExtensions.LogCrossPromo("GetCatalogItems : catalogItems = null");
            }
          }
          else
          {
            DebugExtensions.LogCrossPromo("GetCatalogItems : Doesnt contain catalog");
          }
      }
	     else
	     {
		      // Reached when the catalog text is empty or is not a JSON object.
		      DebugExtensions.LogCrossPromo("GetCatalogItems : Json was null");
	     }

    }

  }
}
