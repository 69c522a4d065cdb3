using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace ElneRex.RemoteData
{
	// The cross-promo crc.json (asset name -> crc) lives outside the game's own crc tree, so it is fetched on its own
	// from the cross-promo path; its assets are then handled by the derived class.
	public class cCrossPromoCRC : cRemoteData
	{
		public cCrossPromoCRC()
		{
			m_FileType = eFileType.CRC;
			m_CRCName = "crosspromo";
			m_SaveAsFileName = "ffxpro01.dat";
		}

		public void RequestDownload()
		{
			if (!IsDownloading())
			{
				StartCoroutine(DoCrossPromoDownload());
			}
		}

		IEnumerator DoCrossPromoDownload()
		{
			m_DownloadStatus = eDownloadStatus.DOWNLOADING;

			string url = Main.RemoteDataManager.GetCRCCrossPromoPath();
			if (Main.RemoteDataManager.m_AddRandomSeedToAvoidCache)
			{
				url += "?rnd=" + UnityEngine.Random.Range(10000000, 999999999).ToString();
			}

			WWW request = new WWW(url);
			yield return request;

			if (!request.isDone || !string.IsNullOrEmpty(request.error))
			{
				RemoteDataFailed();
				yield break;
			}

			string crcValue = unchecked((int)new Crc32().ComputeChecksum(Encoding.UTF8.GetBytes(request.text))).ToString();
			if (string.Compare(crcValue, GetSavedCRCValue()) == 0)
			{
				DataHasNotChanged();
				yield break;
			}

			SetData(request.text);
			if (m_SaveDownloadedFile && m_SaveAsFileName.Length > 0)
			{
				SaveAsFile(Application.persistentDataPath + "/" + m_SaveAsFileName, request.text);
			}
			SetCRCValue(crcValue);
			DataHasChanged();
		}

		public string GetEmbeddedFileNamePath()
		{
			return Application.streamingAssetsPath + "/";
		}

		public string GetDLFileNamePath()
		{
			return Application.persistentDataPath + "/CrossPromo/";
		}

		public void SaveBinaryFile(string path, byte[] data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
		}

		// Written as a BinaryWriter string, the form cRemoteData and the catalog reader read back
		public void SaveAsFile(string path, string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create)))
			{
				writer.Write(text);
			}
		}
	}
}
