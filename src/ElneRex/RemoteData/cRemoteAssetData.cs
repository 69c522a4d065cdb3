/*
 * Keeps JSON payloads for remote assets, downloads changed ones and writes them into registered
 * Unity objects. Whenever the base class reports its data, changed or not, ProcessAssetsJson
 * compares the server's "crcs" table with the downloaded manifest, falling back to the bundled
 * base manifest. It queues each asset whose checksum differs. Update starts one DoAssetDownload
 * coroutine at a time from that queue. Each verified download is stored in m_AssetManifest, saved
 * encrypted to persistent storage and recorded in m_NewAssets. RefreshAssets then overwrites
 * fields of the matching registered objects from the stored JSON, preferring a variant whose name
 * carries the current suffix.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Facebook.MiniJSON;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;

namespace ElneRex.RemoteData
{
	public class cRemoteAssetData : cRemoteData
	{
        /// <summary>
        /// One key serves every instance, so all instances read and write the same stored suffix.
        /// </summary>
        private static readonly string ASSET_VARIANT_SUFFIX_KEY = "ElneRex/RemoteData/VariantSuffix";
    
        /// <summary>
        /// Raised for each verified download with the asset name, its JSON text and whether it was
        /// the last queued item.
        /// </summary>
        public static Action<string, string, bool> OnAssetDataDownloaded = (str1,str2,b)=>{};

        /// <summary>
        /// IDLE lets Update start the next download; it is set to DOWNLOADING when a coroutine
        /// starts and reset to IDLE by DoAssetDownload when that asset is finished.
        /// </summary>
        cRemoteData.eDownloadStatus m_AssetDownloadStatus;

        /// <summary>
        /// Queue of assets needing download; DoAssetDownload removes the head by name once it is
        /// done, whatever the outcome.
        /// </summary>
        List<sRemoteAsset> m_AssetsToProcess = new List<sRemoteAsset>();
        /// <summary>
        /// Names stored since the last refresh; a non-forced RefreshAssets updates only these.
        /// </summary>
        List<string> m_NewAssets = new List<string>();

        /// <summary>
        /// Objects that receive asset JSON, keyed by object name without "(Clone)" plus ".json"; a
        /// later registration under the same name replaces the earlier one.
        /// </summary>
        Dictionary<string, UnityEngine.Object> m_RegisteredObj = new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// Asset name to checksum string from the bundled manifest, used when no downloaded entry
        /// exists.
        /// </summary>
        Dictionary<string, string> m_BaseAssetManifest = new Dictionary<string, string>();
        /// <summary>
        /// Asset name to a dictionary holding "assetData" (the JSON text) and "crc" for each
        /// downloaded asset; this is what SaveManifest writes to disk.
        /// </summary>
        Dictionary<string, Dictionary<string, string>> m_AssetManifest = new Dictionary<string, Dictionary<string, string>>();

        string m_AssetManifestFile = string.Empty;

        string m_AssetVariantSuffix = string.Empty;
        /// <summary>
        /// Reused buffer for building suffixed names during lookups.
        /// </summary>
        StringBuilder m_AssetVariantName = new StringBuilder(128);
        /// <summary>
        /// Set when stored data is waiting to be applied; Update calls RefreshAssets on its next
        /// frame.
        /// </summary>
        bool m_bRefreshAssets;

        void Awake()
        {
            // Must be set before LoadManifest, which reads this path.
            m_AssetManifestFile = Application.persistentDataPath + "/" + m_CRCName + "_manifest .dat";

            LoadManifest();

            // Restores the suffix stored by SetVariantSuffix, which already includes its leading
            // underscore.
            m_AssetVariantSuffix = PlayerPrefs.GetString(ASSET_VARIANT_SUFFIX_KEY, string.Empty);
            Debug.Log("cRemoteAssetData: " + m_CRCName + " variant suffix is currently " +
                (((m_AssetVariantSuffix == null) || (m_AssetVariantSuffix.Length <= 0)) ? "not set" : m_AssetVariantSuffix));
        }

        void Update()
        {
            // Downloads run one at a time, always from the head of the queue.
            if((m_AssetsToProcess.Count > 0) && (m_AssetDownloadStatus == eDownloadStatus.IDLE))
            {
                m_AssetDownloadStatus = eDownloadStatus.DOWNLOADING;
				StartCoroutine(DoAssetDownload(m_AssetsToProcess[0].assetName, m_AssetsToProcess[0].crc));
            }

            if (m_bRefreshAssets)
            {
                RefreshAssets();
            }
        }

        /// <summary>
        /// Selects a suffixed variant of each registered asset, when the manifest holds one
        /// </summary>
        public void SetVariantSuffix(string strSuffix)
        {
            // Null or empty clears the suffix; otherwise it gets a leading underscore. For
            // example, "red" becomes "_red", and asset "Foo.json" is then looked up first as
            // "Foo.json_red".
            string newSuffix = ((strSuffix == null) || (strSuffix.Length <= 0)) ? string.Empty : "_" + strSuffix;
            if (newSuffix != m_AssetVariantSuffix)
            {
                Debug.Log("cRemoteAssetData: Switching to " + m_CRCName + " variant suffix " + strSuffix);
                m_AssetVariantSuffix = newSuffix;

                PlayerPrefs.SetString(ASSET_VARIANT_SUFFIX_KEY, m_AssetVariantSuffix);

                // A forced refresh reapplies every registered object, not just new downloads, so
                // the switch takes effect immediately.
                RefreshAssets(true);
            }
        }

        /// <summary>
        /// Returns false and leaves the object unchanged when neither name is in the downloaded
        /// manifest; the base manifest holds only checksums and is not consulted. FromJsonOverwrite
        /// sets only the fields present in the JSON.
        /// </summary>
        private bool RefreshAssetObject(string strAssetName, UnityEngine.Object objAsset)
        {
            // If we are using variant suffix try that first
            if ((m_AssetVariantSuffix != null) && (m_AssetVariantSuffix.Length > 0))
            {
                m_AssetVariantName.Clear();
                m_AssetVariantName.Append(strAssetName);
                m_AssetVariantName.Append(m_AssetVariantSuffix);
                string strVariantName = m_AssetVariantName.ToString();
                if (m_AssetManifest.ContainsKey(strVariantName))
                {
                    Debug.Log("cRemoteAssetData: Using " + m_CRCName + " variant file " + strVariantName);
                    JsonUtility.FromJsonOverwrite(m_AssetManifest[strVariantName]["assetData"], objAsset);
                    return true;
                }
            }

            if (m_AssetManifest.ContainsKey(strAssetName))
            {
                JsonUtility.FromJsonOverwrite(m_AssetManifest[strAssetName]["assetData"], objAsset);
                return true;
            }

            return false;
        }

        public bool RegisterAsset(UnityEngine.Object objAsset)
        {
            if (objAsset != null)
            {
                // "Config(Clone)" and "Config" both map to "Config.json", so instances share their
                // source object's asset.
                string strAssetName = objAsset.name.Replace("(Clone)", string.Empty) + ".json";

                m_RegisteredObj[strAssetName] = objAsset;

                // Returns true only when data was applied immediately; the object stays registered
                // either way and is updated once its asset downloads.
                if(RefreshAssetObject(strAssetName, objAsset))
                {
                    return true;
                }
            }
            return false;
        }

        public void UnregisterAsset(UnityEngine.Object objAsset)
        {
            if (objAsset != null)
            {
                // Derives the key the same way as RegisterAsset so that the two match.
                string strAssetName = objAsset.name.Replace("(Clone)", string.Empty) + ".json";
                m_RegisteredObj.Remove(strAssetName);
            }
        }

        public void UnregisterAllAssets()
        {
            m_RegisteredObj.Clear();
        }

        /// <summary>
        /// Without force, only names downloaded since the last call and currently registered are
        /// updated; either way the pending list and the flag are cleared.
        /// </summary>
        public void RefreshAssets(bool bForce = false)
        {
            if (bForce)
            {
                foreach (KeyValuePair<string, UnityEngine.Object> kvp in m_RegisteredObj)
                {
                    RefreshAssetObject(kvp.Key, kvp.Value);
                }
            }
            else
            {
                for (int i=0; i<m_NewAssets.Count; i++)
                {
                    if (m_RegisteredObj.ContainsKey(m_NewAssets[i]))
                    {
                        RefreshAssetObject(m_NewAssets[i], m_RegisteredObj[m_NewAssets[i]]);
                    }
                }
            }
            m_NewAssets.Clear();
            m_bRefreshAssets = false;
        }

        protected override void DataHasNotChanged()
        {
            // Both outcomes run the same check, so changed asset checksums are picked up even when
            // the base data reports no change.
            ProcessAssetsJson();

            base.DataHasNotChanged();
        }

        protected override void DataHasChanged()
        {
            ProcessAssetsJson();

            base.DataHasChanged();
        }

        void ProcessAssetsJson()
        {
            Dictionary<string, object> dict = ParseJsonString();
            // A null parse result or a missing "crcs" key wipes every downloaded entry and saves
            // the empty manifest.
            if(dict == null || !dict.ContainsKey("crcs"))
            {
                m_AssetManifest.Clear();
                SaveManifest();
                return;
            }

            Dictionary<string, object> crcs = (Dictionary<string, object>)dict["crcs"];

            // Entries whose key starts with "." are removed first, so they are neither kept nor
            // downloaded.
            crcs.RemoveAll((adKey, adVal) => { return adKey.ToString().StartsWith("."); });

            // Downloaded entries the server no longer lists are dropped; they are collected first
            // because a dictionary cannot be changed while it is being enumerated.
            List<string> itemsToRemove = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> entry in m_AssetManifest)
            {
                if (!crcs.ContainsKey(entry.Key))
                {
                    itemsToRemove.Add(entry.Key);
                }
            }

            if(itemsToRemove.Count > 0)
            {
                for(int i=0; i<itemsToRemove.Count; i++)
                {
                    m_AssetManifest.Remove(itemsToRemove[i]);
                }

                SaveManifest();
            }

            // An asset is queued when no checksum is known or the known one differs as text; for
            // example, a cached "123" against a server "-45" queues it.
            foreach (KeyValuePair<string, object> entry in crcs)
            {
                string serverCrcVal = entry.Value.ToString();
                string cachedVal = GetAssetCRCValue(entry.Key);

                if(string.IsNullOrEmpty(cachedVal) || string.Compare(cachedVal, serverCrcVal) != 0)
                {
                    m_AssetsToProcess.Add(new sRemoteAsset(entry.Key, serverCrcVal));
                }
            }
        }

        string GetAssetCRCValue(string assetName)
        {
            // Prefers the checksum of a downloaded copy, then the bundled one, and otherwise
            // returns the empty string, which counts as unknown.
            Dictionary<string, string> val;
            if (m_AssetManifest.TryGetValue(assetName, out val))
            {
                return val["crc"];
            }

            string baseVal;
            if (m_BaseAssetManifest.TryGetValue(assetName, out baseVal))
            {
                return baseVal;
            }

            return string.Empty;
        }

        /// <summary>
        /// Queue entry pairing an asset name with the checksum the server expects.
        /// </summary>
        struct sRemoteAsset
        {
            public string assetName;
            public string crc;
            public sRemoteAsset(string strName, string strCrc)
            {
                assetName = strName;
                crc = strCrc;
            }
        }

        void SetAsset(string assetName, string assetData, string crcValue, bool bSave = true)
        {
            // Replaces any existing entry; bSave false lets LoadManifest rebuild the dictionary
            // without rewriting the file for each entry.
            Dictionary<string, string> val = new Dictionary<string, string>();
            val["assetData"] = assetData;
            val["crc"] = crcValue;

            m_AssetManifest[assetName] = val;

            if (bSave)
            {
                SaveManifest();
            }
        }

        void AssetDownloadFailed(string assetName, string error)
        {

        }

        string GetAssetDownloadPath(string assetName)
        {
            // Download URL: the manager's component path, then m_CRCName, "/files/" and the asset
            // name.
            StringBuilder strSB = new StringBuilder();
            strSB.Append(Main.RemoteDataManager.GetComponentPath());
            strSB.Append(m_CRCName);
            strSB.Append("/files/");
            strSB.Append(assetName);
            return strSB.ToString();
        }

        string GetAssetFileName(string assetName)
        {
            StringBuilder strSB = new StringBuilder();
            strSB.Append(Application.persistentDataPath);
            strSB.Append("/");
            strSB.Append(m_CRCName);
            strSB.Append("_files_");
            strSB.Append(assetName);
            return strSB.ToString();
        }

        void DeleteAssetFile(string assetName)
        {
            m_AssetManifest.Remove(assetName);
        }

        void LoadManifest()
        {
            // Both the bundled and the saved manifest are decrypted with this key, decoded from
            // the Base64 game ID, and SaveManifest encrypts with the same key.
            byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());

            // Decrypt unity asset first...
            string json;
            string dataFilename = Application.streamingAssetsPath + "/RemoteAssetManifest.dat";
			byte[] encryptedFile = null;
			// Android streaming assets sit inside the package and cannot be read with File, so
			// they are fetched through WWW, waiting until it completes; other platforms read the
			// file directly.
			if (Application.platform == RuntimePlatform.Android) {
                WWW www = new WWW (dataFilename);
                while (!www.isDone) {
				
                }
                encryptedFile = www.bytes;
                } else {
                    encryptedFile = System.IO.File.ReadAllBytes(dataFilename);
                }
				
			
            MemoryStream memoryStream = new MemoryStream(encryptedFile, 0, encryptedFile.Length);
            using (CryptoStream cryptoStream = StreamEncryption.CreateDecryptionStream(key, memoryStream)) {
                StreamReader sr = new StreamReader(cryptoStream);
                json = sr.ReadToEnd();
                cryptoStream.Close();
            }
            memoryStream.Close();

            m_BaseAssetManifest.Clear();
            // The bundled JSON maps asset name to checksum, and each value is kept as a string.
            Dictionary<string, object> assets = Json.Deserialize(json) as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kvp in assets)
            {
                m_BaseAssetManifest.Add(kvp.Key, kvp.Value.ToString());
            }

            // Load assets downloaded from server...
            if (File.Exists(m_AssetManifestFile))
            {
                // The saved manifest replaces the in-memory one, and m_bRefreshAssets makes Update
                // run RefreshAssets on the first frame.
                m_AssetManifest.Clear();
                using (FileStream s = File.Open(m_AssetManifestFile, FileMode.Open))
                {
                    using (CryptoStream cryptoStream = StreamEncryption.CreateDecryptionStream(key, s))
                    {
                        StreamReader sr = new StreamReader(cryptoStream);
                        string strJson = sr.ReadToEnd();
                        Dictionary<string, object> dict = Json.Deserialize(strJson) as Dictionary<string, object>;
                        foreach (KeyValuePair<string, object> manifestEntry in dict)
                        {
                            Dictionary<string, object> entry = manifestEntry.Value as Dictionary<string, object>;
                            SetAsset(manifestEntry.Key, entry["assetData"] as string, entry["crc"] as string, false);
                        }
                        m_bRefreshAssets = true;
                        cryptoStream.Close();
                    }
                    s.Close();
                }
            }
        }

        void SaveManifest()
        {
            // Writes the whole downloaded manifest as encrypted UTF-8 JSON, replacing the file;
            // FlushFinalBlock writes the final padded block before closing. Errors are logged, and
            // the in-memory manifest is kept.
            try
            {
                string strJsonManifest = Json.Serialize(m_AssetManifest);

                using (FileStream s = File.Create(m_AssetManifestFile))
                {
                    byte[] key = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
                    using (CryptoStream cryptoStream = StreamEncryption.CreateEncryptionStream(key, s))
                    {
                        byte[] data = System.Text.Encoding.UTF8.GetBytes(strJsonManifest);
                        cryptoStream.Write(data, 0, data.Length);
                        cryptoStream.FlushFinalBlock();
                        cryptoStream.Close();
                    }
                    s.Close();
                }
            }
            catch
            {
                Debug.LogError("Error trying to save " + m_AssetManifestFile);
            }
        }

        /// <summary>
        /// Fetches one asset, checks it against expectedCRCValue and stores it; each return path
        /// removes the asset from the queue and resets the status to IDLE so Update can start the
        /// next download.
        /// </summary>
        IEnumerator DoAssetDownload(string assetName, string expectedCRCValue)
        {
            var encoding = new System.Text.UTF8Encoding();

            string url = GetAssetDownloadPath(assetName);

            if (url.Length == 0)
            {
                m_AssetsToProcess.RemoveAll(sasset => sasset.assetName == assetName);
                m_AssetDownloadStatus = eDownloadStatus.IDLE;
                yield break;
            }

            if (Main.RemoteDataManager.m_AddRandomSeedToAvoidCache)
            {
                // A random query value keeps caches from serving an older copy.
                int rnd = UnityEngine.Random.Range(10000000, 999999999);
                string append = "?rnd=" + rnd;
                url += append;
            }

            WWW request = new WWW(url);
            yield return request;

            if (!request.isDone || !string.IsNullOrEmpty(request.error))
            {
                AssetDownloadFailed(assetName, request.error);
                m_AssetsToProcess.RemoveAll(sasset => sasset.assetName == assetName);
                m_AssetDownloadStatus = eDownloadStatus.IDLE;
                request.Dispose();
                yield break;
            }

            try
            {
                var hash = new Crc32();
                // The checksum covers the UTF-8 bytes of the text and is cast to int, so values at
                // or above 2^31 become negative decimal strings; the server value must use the
                // same signed form to match.
                int serverCrcValue = (int)hash.ComputeChecksum(encoding.GetBytes(request.text));
                string serverCrcValueStr = serverCrcValue.ToString();

                if (string.Compare(serverCrcValueStr,expectedCRCValue) != 0)
                {
                    AssetDownloadFailed(assetName, "CRC Mismatch");
                    m_AssetsToProcess.RemoveAll(sasset => sasset.assetName == assetName);
                    m_AssetDownloadStatus = eDownloadStatus.IDLE;
                    request.Dispose();
                    yield break;
                }

                // SetAsset saves the manifest to disk after each verified download.
                SetAsset(assetName, request.text, serverCrcValueStr);
                m_NewAssets.Add(assetName);


                // Count is still 1 for the last queued asset because that asset is removed only
                // after this block.
                bool bAreAllAssetsDownloaded = (m_AssetsToProcess.Count == 1);
                OnAssetDataDownloaded.Invoke(assetName, request.text, bAreAllAssetsDownloaded);
                if (bAreAllAssetsDownloaded)
                {
                    m_bRefreshAssets = true;
                }
            }
            catch
            {

            }
            request.Dispose();

            // Removal goes by name, so every queued duplicate of this asset is dropped together.
            m_AssetsToProcess.RemoveAll(sasset => sasset.assetName == assetName);
            m_AssetDownloadStatus = eDownloadStatus.IDLE;
            yield break;
        }
    }
}
