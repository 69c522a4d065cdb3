using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;
using ElneRex.RemoteData;

// The game's remote data: in the "Loading" scene the data sets downloaded from the CDN (tweakables, the remote
// assets that overwrite the gameplay configuration, the cross-promo set), the CDN hosts served from the folder that
// stands in for them; in the "Main" scene the in-house message page, the title's cross-promo video and the
// cross-promo debug page.
public static partial class cScenes
{
	private static void BuildRemoteData(GameObject managers)
	{
		cRemoteDataManager remoteDataManager = Get<cRemoteDataManager>();
		remoteDataManager.m_RemoteGameName = "CatStack";
		foreach (string sRoot in remoteDataManager.m_InitialDownloadRoots)
		{
			LocalHosts.Folders[sRoot.Split('/')[0]] = Path.Combine(AppContext.BaseDirectory, "CDN");
		}

		cRemoteData tweakables = managers.AddComponent<cRemoteData>();
		tweakables.m_CRCName = "tweakables";
		tweakables.m_FileType = cRemoteData.eFileType.XML;
		tweakables.m_SaveAsFileName = "fftweak01.dat";

		cRemoteAssetData remoteAssets = managers.AddComponent<cRemoteAssetData>();
		remoteAssets.m_CRCName = "remoteassets";
		remoteAssets.m_FileType = cRemoteData.eFileType.CRC;
		remoteAssets.m_SaveAsFileName = "ffassets01.dat";
		m_Configuration.name = "GameplayConfiguration";
		Get<cRemoteDataObjectManager>().m_RemoteDataName = remoteAssets.m_CRCName;
		Get<cRemoteDataObjectManager>().m_RemoteAssets.Add(m_Configuration);

		managers.AddComponent<cRemoteCrossPromoData>();
	}

	private static void BuildRemoteUI(GameObject ui)
	{
		// The in-house message: its title and text, with a button to its link when it has one
		Transform message = Page(ui, cPage.ePage.ELNEREX_MESSAGE_SCREEN, typeof(cFFMessageScreen));
		cFFMessageScreen messageScreen = message.GetComponent<cFFMessageScreen>();
		messageScreen.m_Title = Label(message, "FFMessageTitle", string.Empty);
		messageScreen.m_Body = Label(message, "FFMessageBody", string.Empty);
		messageScreen.m_OneButtonLayout = Ui("OneButtonLayout", message);
		messageScreen.m_TwoButtonLayout = Ui("TwoButtonLayout", message);
		Button(messageScreen.m_OneButtonLayout.transform, "FFMessageOkButton", "OK", CloseMessage);
		Button(messageScreen.m_TwoButtonLayout.transform, "FFMessageLaterButton", "LATER", CloseMessage);
		Button(messageScreen.m_TwoButtonLayout.transform, "FFMessageGoButton", "GO", () =>
		{
			string sTitle, sMessage, sURL;
			Main.RemoteDataManager.GetFFMessageContents(out sTitle, out sMessage, out sURL);
			Application.OpenURL(sURL);
			CloseMessage();
		}).anchoredPosition = new Vector2(0.0f, -200.0f);

		// The title's cross-promo video of the catalog's other games, with the button to the one playing
		GameObject video = Ui("CrossPromoVideo", ui.transform.Find(cPage.ePage.TITLE_SCREEN.ToString()));
		video.GetComponent<RectTransform>().anchoredPosition = new Vector2(400.0f, 700.0f);
		video.AddComponent<VideoPlayer>().playOnAwake = false;
		video.AddComponent<cCrossPromoVideoLocations>().m_RemoteTags = new List<string> { "stack" };
		cCrossPromoVideoPlayer player = video.AddComponent<cCrossPromoVideoPlayer>();
		cCrossPromoVideoDisplay display = video.AddComponent<cCrossPromoVideoDisplay>();
		display.m_Location = "TitleScreen";
		display.m_Button = Button(video.transform, "CrossPromoVideoButton", "MORE GAMES", player.OnButtonPressed).gameObject;

		// The cross-promo debug page: a line per cross-promo log, cloned from its template (off unless a developer turns it on)
		GameObject debug = Ui("CrossPromoDebug", ui.transform);
		GameObject template = Ui("Template", Ui("Lines", debug.transform).transform);
		Label(template.transform, "LineText", string.Empty);
		debug.AddComponent<cCrossPromoDebugScreen>().m_Template = template;
		debug.SetActive(false);
	}

	private static void CloseMessage()
	{
		Main.UIManager.HidePage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
	}
}
