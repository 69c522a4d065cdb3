/*
 * Checks how remote data sets reach the game. A downloaded file must match the CRC listed for it
 * in crc.json; it is then saved to the data folder and its CRC kept in PlayerPrefs. When no host
 * is reachable, the embedded copies are used. Tests that need altered data copy the test CDN
 * folder into the test's own data folder and rewrite a data set and crc.json there. They then boot
 * with every local host pointed at that copy, redirecting the hosts after cHost.Boot but before
 * the engine is run. Other tests boot normally and read the tweakables, ads values, remote asset,
 * message page, version prompts and video.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;
using Xunit;

// The game's remote data from the CDN stand-in: the data sets and their CRC check, the tweakables and the ads data,
// the remote asset, the in-house message, the version prompts and the cross-promo video.
public class RemoteDataTests : GameTestBase
{
	/// <summary>
	/// The CDN folder sits under the test output directory.
	/// </summary>
	private static readonly string ms_sCdn = Path.Combine(AppContext.BaseDirectory, "CDN");

	private static JToken Crcs(string sCdn)
	{
		return JObject.Parse(File.ReadAllText(Path.Combine(sCdn, "DC", "CatStack", "google", "crc.json")))["crcs"];
	}

	private static int Crc(string sText)
	{
		// Computes CRC32 over the UTF-8 bytes. The unchecked cast lets values above int.MaxValue
		// wrap to negative numbers rather than throw.
		return unchecked((int)new ElneRex.Crc32().ComputeChecksum(Encoding.UTF8.GetBytes(sText)));
	}

	// A copy of the CDN's folder for the test to change, made once (it goes with the data folder)
	private string CopyCdn()
	{
		string sCopy = Path.Combine(m_sDataPath, "cdn");
		// A copy that already exists is reused, so later calls keep earlier edits. Because it
		// lives under m_sDataPath, Dispose deletes it.
		if (Directory.Exists(sCopy))
		{
			return sCopy;
		}
		foreach (string sFile in Directory.GetFiles(ms_sCdn, "*", SearchOption.AllDirectories))
		{
			// Keeps each file's relative path, so the copy has the same folder layout.
			string sTo = Path.Combine(sCopy, Path.GetRelativePath(ms_sCdn, sFile));
			Directory.CreateDirectory(Path.GetDirectoryName(sTo));
			File.Copy(sFile, sTo);
		}
		return sCopy;
	}

	// Puts a data set of the game's crc tree on the CDN with the CRC that crc.json gives for it
	private static void WriteDataSet(string sCdn, string sFile, string sText, int nCrc)
	{
		string sGame = Path.Combine(sCdn, "DC", "CatStack", "google");
		File.WriteAllText(Path.Combine(sGame, sFile), sText);
		JObject crc = JObject.Parse(File.ReadAllText(Path.Combine(sGame, "crc.json")));
		// The crc.json key is the file name without its extension, so "tweakables.xml" is listed
		// under "tweakables".
		crc["crcs"][Path.GetFileNameWithoutExtension(sFile)] = nCrc;
		File.WriteAllText(Path.Combine(sGame, "crc.json"), crc.ToString());
	}

	// Boots with the CDN's hosts served from that folder, or unreachable without one
	private void BootWithCdn(string sCdn)
	{
		cHost.Boot();
		// ToList takes a snapshot of the keys, because the loop removes or reassigns dictionary
		// entries.
		foreach (string sHost in LocalHosts.Folders.Keys.ToList())
		{
			// With no folder, every host is removed, so each download fails.
			if (sCdn == null)
			{
				LocalHosts.Folders.Remove(sHost);
			}
			else
			{
				LocalHosts.Folders[sHost] = sCdn;
			}
		}
		Assert.True(Engine.RunUntil(() => cHost.GetActivePages().Contains("GENERIC_TITLE_SCREEN"), 10.0f), "the title page never showed");
		Run("wait 1");
	}

	// Boots with that data set on the copy of the CDN, under its right CRC
	private void BootWithDataSet(string sFile, string sText)
	{
		string sCdn = CopyCdn();
		WriteDataSet(sCdn, sFile, sText, Crc(sText));
		BootWithCdn(sCdn);
	}

	[Fact]
	public void DataSets_DownloadPassTheCrcAndAreSaved_AMismatchIsRefused_AndWithoutTheCdnTheEmbeddedCopyIsUsed()
	{
		Boot();
		string[] dataSets = { "config", "tweakables", "ff_message", "ads", "remoteassets" };
		foreach (string sName in dataSets)
		{
			// PlayerPrefs keep each set's CRC as text under "m_Prefs_" plus the set name, and that
			// text must equal the CDN's listed value.
			Assert.Equal(Crcs(ms_sCdn)[sName].ToString(), PlayerPrefs.GetString("m_Prefs_" + sName));
			Assert.True(File.Exists(Path.Combine(m_sDataPath, Main.RemoteDataManager.GetRemoteDataSetWithName(sName).m_SaveAsFileName)), sName);
		}
		Assert.Equal(25, Main.TweakablesManager.m_ScoreToBeReachedBeforeRateMe);

		string sCdn = CopyCdn();
		string sTweakables = "<tweakables><scoreToBeReachedBeforeRateMe>99</scoreToBeReachedBeforeRateMe></tweakables>";
		// The listed CRC is one more than the real one, so the file is refused. PlayerPrefs keep
		// the old CRC and the value stays 25.
		WriteDataSet(sCdn, "tweakables.xml", sTweakables, Crc(sTweakables) + 1);
		BootWithCdn(sCdn);
		Assert.Equal(Crcs(ms_sCdn)["tweakables"].ToString(), PlayerPrefs.GetString("m_Prefs_tweakables"));
		Assert.Equal(25, Main.TweakablesManager.m_ScoreToBeReachedBeforeRateMe);

		// With the saved files deleted and no host reachable, the embedded copies give 10 and 30,
		// and no downloaded file is written.
		foreach (string sName in dataSets)
		{
			File.Delete(Path.Combine(m_sDataPath, Main.RemoteDataManager.GetRemoteDataSetWithName(sName).m_SaveAsFileName));
		}
		BootWithCdn(null);
		Assert.Equal(10, Main.TweakablesManager.m_ScoreToBeReachedBeforeRateMe);
		Assert.Equal(30, Main.AdFrameworkInterface.GetRewardValueForLocation("AdsPopup"));
		Assert.False(File.Exists(Path.Combine(m_sDataPath, "fftweak01.dat")));
	}

	[Fact]
	public void ADataSetThatFailsToParse_IsReportedAsFailed_AndTheSavedValuesStay()
	{
		// The first boot saves valid tweakables with 50. The second serves an unclosed tag under
		// its correct CRC, so it passes the check but fails to parse. The error is logged, the set
		// still counts as processed, and 50 stays.
		BootWithDataSet("tweakables.xml", "<tweakables><RemovedAds>50</RemovedAds></tweakables>");
		BootWithDataSet("tweakables.xml", "<tweakables><RemovedAds>60</RemovedAds>");
		Assert.Contains("error: Error trying to process downloaded file", m_Output.ToString());
		Assert.True(Main.RemoteDataManager.GetRemoteDataSetWithName("tweakables").m_HaveProcessedData);
		Assert.Equal(50, Main.TweakablesManager.IsItemOnSale("remove_adverts_01"));
	}

	[Fact]
	public void Tweakables_SetTheRateMeScore_AndTheAdsDataReachesTheAdBridge()
	{
		// The ads set's reward for "AdsPopup" reaches the ad bridge, while the tweakables keep the
		// downloaded 25.
		BootWithDataSet("ads.json", "{\"ads\":{\"locations\":[\"GameOver_Int\",\"GameOver_Alt_Int\"],\"rewards\":{\"Continue\":1,\"AdsPopup\":45},\"duration\":2}}");
		Assert.Equal(25, Main.TweakablesManager.m_ScoreToBeReachedBeforeRateMe);
		Assert.Equal(45, Main.AdFrameworkInterface.GetRewardValueForLocation("AdsPopup"));
	}

	[Fact]
	public void RemoteAsset_OverwritesTheGameplayConfigurationsValues()
	{
		Boot();
		// These values come from the remote asset, which replaces the configuration's own values.
		Assert.Equal(120, Main.CatStackManager.m_Configuration.m_nChallengeRefreshMinutes);
		Assert.Equal(5, Main.CatStackManager.m_Configuration.m_iRetryCountdownTime);
	}

	[Fact]
	public void FFMessage_ShowsItsTitleAndText_FromTheThirdSession()
	{
		Boot();
		Run("click AcceptButton");
		// CompleteFTUEAndReboot boots once and Boot runs again, making this the third session.
		CompleteFTUEAndReboot();
		Boot();
		Soomla.Store.StoreInventory.GiveItem("remove_adverts_01", 1);
		Run("tap");
		Run("wait 2");
		// Zero cats means the first tap drops straight off the platform, ending the run at once.
		PlayRunToResults(0);
		Run("click ContinueButton");
		Run("wait 1");
		Assert.Contains("ELNEREX_MESSAGE_SCREEN", cHost.GetActivePages());
		Assert.Contains("FFMessageTitle: Dog Stack is out!", cHost.GetVisibleTexts());
		Assert.Contains("FFMessageBody: Stack dogs as high as you can in our new game.", cHost.GetVisibleTexts());

		// The later button closes the message page.
		Run("click FFMessageLaterButton");
		Run("wait 1");
		Assert.DoesNotContain("ELNEREX_MESSAGE_SCREEN", cHost.GetActivePages());
	}

	[Fact]
	public void Config_VAboveTheBuildSuggestsTheUpdate_KMinAboveItForcesIt()
	{
		// A "v" above the build only suggests the update. Raising "kmin" to 2 turns the prompt
		// into a forced update.
		BootWithDataSet("config.json", "{\"config\":{\"misc\":{\"v\":2,\"vmin\":1,\"kmin\":1}}}");
		Assert.True(Main.RalsaTro.IsShowingNativeMessage());
		Assert.Equal(ElneRex.RalsaTro.eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION, Main.RalsaTro.GetLastShownNativeMessage());

		BootWithDataSet("config.json", "{\"config\":{\"misc\":{\"v\":2,\"vmin\":1,\"kmin\":2}}}");
		Assert.Equal(ElneRex.RalsaTro.eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION, Main.RalsaTro.GetLastShownNativeMessage());
	}

	[Fact]
	public void CrossPromoVideo_PlaysTheOtherGame_APressOpensItsStoreLink_AndRemoveAdsHidesIt()
	{
		Boot();
		Run("click AcceptButton");
		// Accepting on the title starts the promo video of the active catalog game, and pressing
		// it logs an OpenURL call.
		Assert.Equal("Dog Stack", Main.CrossPromoVideoPlayer.GetActiveCatalogGameName());
		VideoPlayer video = Main.CrossPromoVideoPlayer.GetComponent<VideoPlayer>();
		Assert.True(video.isPlaying);
		Assert.EndsWith("DogStack.mp4", video.url);

		Run("click CrossPromoVideoButton");
		Assert.Contains("log: Application.OpenURL: market://details?id=com.elnerex.dogstack", m_Output.ToString());

		// Once the player owns the remove-ads item, a reboot hides the promo button text and the
		// video does not play.
		Soomla.Store.StoreInventory.GiveItem("remove_adverts_01", 1);
		Boot();
		Assert.DoesNotContain("CrossPromoVideoButtonText: MORE GAMES", cHost.GetVisibleTexts());
		Assert.False(Main.CrossPromoVideoPlayer.GetComponent<VideoPlayer>().isPlaying);
	}
}
