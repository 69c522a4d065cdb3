/*
 * Downloads one remote data file (XML, JSON or CRC type) in a coroutine, accepts it only when its
 * CRC32 matches an expected value, and keeps it in memory for typed lookups. RequestDownload
 * compares the expected CRC with the one stored in PlayerPrefs, and on a match it reports "not
 * changed" without downloading. Otherwise DoDownload fetches the file, checks it, stores it
 * through SetData, saves a copy and records the new CRC. Init must run first, because it sets the
 * extension used in the download path, creates the XmlDocument that SetData fills and loads any
 * saved or embedded copy. Each outcome ends in NotifyRemoteDataProcessed, which reports to
 * Main.RemoteDataManager, and the XML int, float and bool getters also append to a shared static
 * text that GetTweakableData writes out.
 */
using UnityEngine.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using UnityEngine;
using System.Text;
using Facebook.MiniJSON;
using System.Security.Cryptography;

namespace ElneRex.RemoteData
{
	public class cRemoteData : MonoBehaviour
	{
		public enum eDownloadStatus
		{
			IDLE,
			DOWNLOADING,
		}

		public enum eFileType
		{
			XML,
			JSON,
			CRC,
		}

		/// <summary>
		/// DoDownload sets DOWNLOADING, and each of the three outcome handlers puts it back to
		/// IDLE.
		/// </summary>
		protected eDownloadStatus m_DownloadStatus = eDownloadStatus.IDLE;
		public eFileType m_FileType = eFileType.XML;

		/// <summary>
		/// Only Init creates this, and only for the XML type, so SetData with the XML type needs
		/// Init to have run first.
		/// </summary>
		XmlDocument		m_DownloadedXml;

		/// <summary>
		/// Used both as the PlayerPrefs key suffix ("m_Prefs_" + name) and as the file name in the
		/// download path.
		/// </summary>
		public string m_CRCName = string.Empty;
		private string m_CRCFileExtension = ".xml";

		[TooltipAttribute("Saving the downloaded XML to a file will make sure that even if a connection isn't found, the data from the last download is still present")]
		[FormerlySerializedAs("m_SaveDownloadedXmlAsFile")]
		public bool m_SaveDownloadedFile = true;
		public string m_SaveAsFileName = "ffdl001.dat";

		/// <summary>
		/// Holds the raw text for both the JSON and the CRC file types.
		/// </summary>
		string m_DownloadedJson = string.Empty;
		string m_ExpectedCRCValue = String.Empty;

		/// <summary>
		/// Static, so it is shared by every instance and collects output from all of them; it stays
		/// null until the first append.
		/// </summary>
		static string	m_sTweakablesString;

		[HideInInspector]
		public bool m_HaveProcessedData = false;

		[HideInInspector]
		public bool m_bDataChanged = false;

		public virtual void Init() {
			m_HaveProcessedData = false;

			switch( m_FileType )
			{
			case eFileType.XML:
				m_CRCFileExtension = ".xml";

				// A repeated Init keeps the existing document and its loaded content.
				if (m_DownloadedXml == null) {
					m_DownloadedXml = new XmlDocument();
				}
				break;
			case eFileType.JSON:
				m_CRCFileExtension = ".json";
				break;
			case eFileType.CRC:
				m_CRCFileExtension = ".crc";
				break;
			}

			// Runs last so the extension and the XML document already exist when SetData is
			// called.
			LoadSavedFile();
		}

		public bool IsDownloading() {
			return (m_DownloadStatus == eDownloadStatus.DOWNLOADING);
		}

		void NotifyRemoteDataProcessed() {
			m_DownloadStatus = eDownloadStatus.IDLE;
			Main.RemoteDataManager.NotifyRemoteDataProcessed(this, m_CRCName);
			m_HaveProcessedData = true;
		}

		/// <summary>
		/// The three outcome handlers differ only in m_bDataChanged; an override that skips the
		/// base call never notifies the manager.
		/// </summary>
		protected virtual void DataHasChanged() {
			m_bDataChanged = true;
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		protected virtual void DataHasNotChanged() {
			m_bDataChanged = false;
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		protected virtual void RemoteDataFailed() {
			m_bDataChanged = false;
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		/// <summary>
		/// A missing key gives an empty string, so a non-empty expected CRC never matches on first
		/// run.
		/// </summary>
		public string GetSavedCRCValue() {
			if( PlayerPrefs.HasKey("m_Prefs_"+m_CRCName) ) {
				return PlayerPrefs.GetString("m_Prefs_"+m_CRCName);
			}
			return string.Empty;
		}

		public void SetCRCValue(string value) {
			Debug.Log("Setting CRC value to: " + value );
			PlayerPrefs.SetString("m_Prefs_"+m_CRCName, value);
		}

		/// <summary>
		/// With a component path of "P/" and m_CRCName "cfg", the CRC type gives "P/cfg/cfg.crc"
		/// and the XML type gives "P/cfg.xml".
		/// </summary>
		public string GetDownloadPath() {
			switch(m_FileType)
			{
			case eFileType.CRC :
			{
				return Main.RemoteDataManager.GetComponentPath() + m_CRCName + "/" + m_CRCName + m_CRCFileExtension;
			}
			}

			return Main.RemoteDataManager.GetComponentPath() + m_CRCName + m_CRCFileExtension;
		}

		public static void GetTweakableData()
		{
			if( m_sTweakablesString == null) {
				Debug.Log("File is empty - Either Run the game or ElneRex->GetTweakableData to generate file");
				return;
			}

			// Writes into the WORKSPACE directory when that variable is set, otherwise two folders
			// above Application.dataPath.
			String filePath = Environment.GetEnvironmentVariable("WORKSPACE");

			if( filePath == null ) {
				filePath = Application.dataPath;
				filePath = Path.GetFullPath(Path.Combine(filePath, "../../TweakableValues.txt"));
			} else {
				filePath +="/TweakableValues.txt";
			}

			if (File.Exists(filePath)) {
				File.WriteAllText(filePath, string.Empty);
			}
			File.WriteAllText(filePath, m_sTweakablesString);

			// Reset to empty rather than null, so a later call with no new appends writes an empty
			// file.
			m_sTweakablesString = string.Empty;
			Debug.Log("Saved Tweakable Data - " + filePath );
		}

		public void AddTweakableHeader( string header )
		{
			// Only the exact top header gets a tab and no leading blank line; every other header
			// is set apart by a newline before it.
			if( header.CompareTo("-----Tweakable Values-----") == 0) {
				m_sTweakablesString = m_sTweakablesString + "\t" + header + Environment.NewLine;
			} else {
				m_sTweakablesString = m_sTweakablesString + Environment.NewLine + header + Environment.NewLine;
			}
		}


		string GetFileName() {
			return Application.persistentDataPath + "/" + m_SaveAsFileName;
		}

		/// <summary>
		/// nodeName is an XPath expression; a null node falls back to the whole downloaded
		/// document, and non-XML types always give null.
		/// </summary>
		public XmlNode GetNodeFromXML( string nodeName, XmlNode passedNode = null) {
			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return null;
			}
			return passedNode.SelectSingleNode(nodeName);
		}

		public string GetStringFromXml( string nodeName, XmlNode passedNode = null, string defaultValue = "" ) {
			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}

			XmlNode xmlNode = passedNode.SelectSingleNode(nodeName);
			if (xmlNode != null) {
				return xmlNode.InnerText;
			}

			return defaultValue;
		}

		/// <summary>
		/// Reads the attribute from passedNode itself, not from a child node.
		/// </summary>
		public string GetStringFromXmlAttribute( string attributeName, XmlNode passedNode = null, string defaultValue = "" ) {
			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}

			if( passedNode.Attributes == null) {
				return defaultValue;
			}

			if( passedNode.Attributes[attributeName] == null) {
				return defaultValue;
			}

			return passedNode.Attributes[attributeName].Value;
		}


		public int GetIntFromXml( string nodeName, XmlNode passedNode = null, int defaultValue = 0 ) {
			// The record is started before any check, so each call adds text even when it returns
			// the default.
			m_sTweakablesString = m_sTweakablesString + "Default: " + defaultValue.ToString() + "\tNew Value:";

			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}

			XmlNode xmlNode = passedNode.SelectSingleNode(nodeName);
			if (xmlNode != null) {
				int result = defaultValue;
				// If the text does not parse, TryParse overwrites result with 0, not defaultValue;
				// a node "speed" holding "7" with default 5 records "Default: 5\tNew Value: 7\t-
				// speed".
				int.TryParse(xmlNode.InnerText, out result);
				
				m_sTweakablesString = m_sTweakablesString + " " + result.ToString() + "\t- " + nodeName + System.Environment.NewLine;
				return result;
			}
			m_sTweakablesString = m_sTweakablesString + "\t- " + nodeName + System.Environment.NewLine;
			return defaultValue;
		}

		public int GetIntFromXmlAttribute( string attributeName, XmlNode passedNode = null, int defaultValue = 0 ) {
			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}

			if( passedNode.Attributes == null) {
				return defaultValue;
			}

			if( passedNode.Attributes[attributeName] == null) {
				return defaultValue;
			}

			string value = passedNode.Attributes[attributeName].Value;
			int result = defaultValue;
			int.TryParse(value, out result);
			return result;
		}

		public float GetFloatFromXml( string nodeName, XmlNode passedNode = null, float defaultValue = 0 ) {
			m_sTweakablesString = m_sTweakablesString + "Default: " + defaultValue.ToString() + "\tNew Value: ";

			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}
			
			XmlNode xmlNode = passedNode.SelectSingleNode(nodeName);
			if (xmlNode != null) {
				float result = defaultValue;
				// Parsing follows the current culture, and text that does not parse gives 0.
				float.TryParse(xmlNode.InnerText, out result);
				
				m_sTweakablesString = m_sTweakablesString + " " + result.ToString() + "\t- " + nodeName + System.Environment.NewLine;
				return result;
			}
			m_sTweakablesString = m_sTweakablesString + "\t- " + nodeName + System.Environment.NewLine;
			return defaultValue;
		}

		public float GetFloatFromXmlAttribute( string attributeName, XmlNode passedNode = null, float defaultValue = 0 ) {
			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}
			
			if( passedNode.Attributes == null) {
				return defaultValue;
			}
			
			if( passedNode.Attributes[attributeName] == null) {
				return defaultValue;
			}
			
			string value = passedNode.Attributes[attributeName].Value;
			float result = defaultValue;
			float.TryParse(value, out result);
			return result;
		}


		public bool GetBoolFromXml( string nodeName, XmlNode passedNode = null, bool defaultValue = false ) {
			m_sTweakablesString = m_sTweakablesString + "Default: " + defaultValue.ToString() + "\tNew Value: ";

			if (passedNode == null) {
				passedNode = m_DownloadedXml;
			}

			if (passedNode == null || m_FileType != eFileType.XML ) {
				return defaultValue;
			}
			
			XmlNode xmlNode = passedNode.SelectSingleNode(nodeName);
			if (xmlNode != null) {
				bool result = defaultValue;
				// Accepts "true" or "false" in any letter case; any other text gives false.
				bool.TryParse(xmlNode.InnerText, out result);
				
				m_sTweakablesString = m_sTweakablesString + " " + result.ToString() + "\t- " + nodeName + System.Environment.NewLine;
				return result;
			}
			m_sTweakablesString = m_sTweakablesString + "\t- " + nodeName + System.Environment.NewLine;
			return defaultValue;
		}



		/// <summary>
		/// Returns null for an empty text, for the XML type, or when the top-level JSON value is
		/// not an object.
		/// </summary>
		public Dictionary<string, System.Object> ParseJsonString() {
			if( string.IsNullOrEmpty(m_DownloadedJson) || (m_FileType!=eFileType.JSON && m_FileType!=eFileType.CRC) ) {
				return null;
			}

			return Json.Deserialize( m_DownloadedJson ) as Dictionary<string, System.Object>;
		}

		public string GetJsonString() {
			return m_DownloadedJson;
		}

		/// <summary>
		/// Returns false when the saved CRC already equals expectedCRC and no download is started;
		/// in that case the "not changed" outcome has already been reported.
		/// </summary>
		public bool RequestDownload( string expectedCRC ) {
			if (string.Compare(expectedCRC, this.GetSavedCRCValue() ) == 0 ) {
				DataHasNotChanged();
				return false;
			}

			m_ExpectedCRCValue = expectedCRC;
			
			StartCoroutine(this.DoDownload());

			return true;
		}

		IEnumerator DoDownload(){
			m_DownloadStatus = eDownloadStatus.DOWNLOADING;

			UTF8Encoding encoding = new UTF8Encoding();

			string url = GetDownloadPath();
			if( url.Length == 0) {
				yield break;
			}

			if (Main.RemoteDataManager.m_AddRandomSeedToAvoidCache) {
				// A different query value on each request keeps caches from serving an old copy,
				// e.g. "?rnd=12345678".
				int rnd = UnityEngine.Random.Range(10000000, 999999999);
				string rndstr = "?rnd="+rnd.ToString();
				url = url + rndstr;
			}
			WWW request = new WWW(url);

			yield return request;

			if( !request.isDone || !string.IsNullOrEmpty(request.error) )
			{
				RemoteDataFailed();
				request.Dispose();
				yield break;
			}

			try {
				Crc32 crc32 = new Crc32();
				// The checksum of the UTF-8 bytes is cast to a signed int, so 0xFFFFFFFF becomes
				// "-1"; the expected CRC must use that same decimal form.
				int crcKey = unchecked((int)crc32.ComputeChecksum(encoding.GetBytes(request.text))); 
				string crcvalue = crcKey.ToString();
				
				if( string.Compare(crcvalue, m_ExpectedCRCValue) != 0 )
				{
					RemoteDataFailed();
					request.Dispose();
					yield break;
				}

				// SetData runs before SaveAsFile, because saving writes the parsed in-memory
				// content, and the CRC is stored only after the data has been accepted.
				SetData( request.text );
				
				SaveAsFile();
				
				DataHasChanged();
				SetCRCValue(crcvalue);
			} catch {
				Debug.LogError("Error trying to process downloaded file");
				// Reloads the saved or embedded copy so the in-memory data is restored after a
				// failed parse.
				LoadSavedFile();
				RemoteDataFailed();
			}
			request.Dispose();
			
			m_DownloadStatus = eDownloadStatus.IDLE;
		}

		/// <summary>
		/// Tries the persistent copy first and falls back to the encrypted embedded copy in
		/// streaming assets only when no saved file exists.
		/// </summary>
		void LoadSavedFile() {
			if (m_SaveDownloadedFile && m_SaveAsFileName.Length>0) {
				string filename = GetFileName();
				if (File.Exists (filename)) {
					try {
						using (BinaryReader reader = new BinaryReader(File.Open(filename, FileMode.Open))) {
							// BinaryWriter.Write(string) stores a length prefix, which ReadString
							// reads back.
							string dataText = reader.ReadString();
							if (dataText.Length > 0) {
								SetData(dataText);
							}
						}
					} catch {
						Debug.LogError("Error trying to load saved downloaded file");
						// Clearing the CRC makes the next RequestDownload fetch again instead of
						// trusting unreadable data.
						SetCRCValue( string.Empty );
					}
				} else {
					string filepath = Application.streamingAssetsPath + "/EmbeddedRemoteData_" + m_SaveAsFileName;

					string dataText = string.Empty;
					
					byte[] bytes = null;
					try {
						// On Android, streaming assets sit inside the package and are read through
						// WWW, which is polled here until done.
						if (Application.platform == RuntimePlatform.Android) {
							WWW fileRequest = new WWW(filepath);
							do{
							} while(!fileRequest.isDone);
							if( string.IsNullOrEmpty(fileRequest.error) ) {
								bytes = fileRequest.bytes;
							}
						} else if( System.IO.File.Exists(filepath) ) {
							bytes = System.IO.File.ReadAllBytes (filepath);
						}

						// The decryption key is the Base64-decoded value from
						// RalsaTro.GetUniqueGameID().
						if( bytes != null && bytes.Length>0) {
							// Get the key from our unique game ID
							byte[] key = System.Convert.FromBase64String(RalsaTro.GetUniqueGameID());

							// Read the bytes into our memory stream
							MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);

							// Create a decryption stream to decrypt
							using (CryptoStream decryptedStream = StreamEncryption.CreateDecryptionStream(key, ms)) {
								StreamReader reader = new StreamReader(decryptedStream);

								dataText = reader.ReadToEnd();

								decryptedStream.Close();
							}

							ms.Close();
						}
					} catch(FileNotFoundException ) {
					}

					// Storing the CRC of the embedded text means a remote file with the same CRC
					// is not downloaded again.
					if(!string.IsNullOrEmpty(dataText) ) {
						SetData(dataText);
						Crc32 crc32 = new Crc32();
						UTF8Encoding encoding = new UTF8Encoding();
						int crcKey = unchecked((int)crc32.ComputeChecksum(encoding.GetBytes(dataText)));
						string crcvalue = crcKey.ToString();
						SetCRCValue(crcvalue);
					}
					else {
						SetCRCValue( string.Empty );
					}
				}
			}
		}

		void SaveAsFile() {
			if (m_SaveDownloadedFile && m_SaveAsFileName.Length>0) {
				string filename = GetFileName();
				try {
					// FileMode.Create replaces any earlier copy.
					using (BinaryWriter writer = new BinaryWriter(File.Open(filename, FileMode.Create))) {
						switch(m_FileType)
						{
						case eFileType.XML :
						{
							if (m_DownloadedXml!=null) {
								// Saves the re-serialized document rather than the raw downloaded
								// text.
								writer.Write(m_DownloadedXml.OuterXml);
							}
							break;
						}
						case eFileType.JSON :
						{
							writer.Write(m_DownloadedJson);
							break;
						}
						case eFileType.CRC :
						{
							writer.Write(m_DownloadedJson);
							break;
						}
						}
	                }
				} catch {
					Debug.LogError("Error trying to save downloaded file");
					// Clearing the CRC after a failed save forces a fresh download next time.
					SetCRCValue( string.Empty );
				}
			}
		}

		/// <summary>
		/// Replaces the current content; for XML, LoadXml throws on malformed text, which
		/// DoDownload and LoadSavedFile catch.
		/// </summary>
		public void SetData(string dataText)
		{
			switch(m_FileType)
			{
			case eFileType.XML :
			{
				m_DownloadedXml.LoadXml(dataText);
				break;
			}
			case eFileType.JSON :
			{
				m_DownloadedJson = dataText;
				break;
			}
			case eFileType.CRC :
			{
				m_DownloadedJson = dataText;
				break;
			}
			}
		}
	}
}
