using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElneRex.ZendeNor;

// The social layer in the "Main" scene: the Play Games leaderboard the "Main" scores go to, and the leaderboard
// panel the settings panel opens, with the friends leaderboard and its Facebook login teaser, and the native
// global leaderboard with its native login teaser.
public static partial class cScenes
{
	private static void BuildSocial(GameObject ui, Transform title)
	{
		Get<cGoogleServicesManager>().m_GPGSLeaderboardDefinitions = new List<cGoogleServicesLeaderboard>
		{
			new cGoogleServicesLeaderboard { m_Name = "leaderboard_main_ID", m_LinkToLeaderboardName = "Main" }
		};

		GameObject panel = Ui("LeaderboardPanel", title);
		panel.SetActive(false);
		Button(title.Find("SettingsPanel"), "LeaderboardButton", "UI/SettingsScreen/Leaderboard", () => panel.SetActive(true));
		Button(panel.transform, "LeaderboardCloseButton", "UI/General/OKButton", () => panel.SetActive(false));

		// A leaderboard: its rows (a rank, name and score template) go in a scroll view's content, with the login teaser among them
		void Board(Type type, string sName, string sLogin, string sLoginLabel, UnityAction login, params eSocialType[] socialTypes)
		{
			cLeaderboardDisplay board = (cLeaderboardDisplay)Ui(sName + "Leaderboard", panel.transform).AddComponent(type);
			board.m_SocialTypes.AddRange(socialTypes);
			ScrollRect scroll = Ui(sName + "ScrollView", board.transform).AddComponent<ScrollRect>();
			scroll.content = Ui(sName + "Content", scroll.transform).GetComponent<RectTransform>();
			board.m_AddItemsToObject = scroll.content.gameObject;
			board.m_RefreshingDisplay = Label(board.transform, sName + "RefreshingText", "...").gameObject;

			GameObject row = Ui(sName + "Row", null);
			cAvatarDisplay avatar = row.AddComponent<cAvatarDisplay>();
			avatar.m_RankText = Label(row.transform, sName + "RankText", string.Empty);
			avatar.m_Avatar = Ui(sName + "Avatar", row.transform).AddComponent<Image>();
			avatar.m_PlayerName = Label(row.transform, sName + "NameText", string.Empty);
			avatar.m_ScoreText = Label(row.transform, sName + "ScoreText", string.Empty);
			board.m_ItemTemplate = Engine.MakePrefab(row);

			RectTransform teaser = Button(scroll.content, sLogin + "LoginButton", sLoginLabel, login);
			teaser.gameObject.SetActive(false);
			if (sLogin == "Facebook")
			{
				board.m_FacebookLoginIncentiveDisplay = teaser.gameObject;
			}
			else
			{
				board.m_GameCenterLoginIncentiveDisplay = teaser.gameObject;
			}
		}

		Board(typeof(cLeaderboardDisplay), "Friend", "Facebook", "LOG IN WITH FACEBOOK", Get<cFacebookManager>().CallFBLogin, eSocialType.SOCIAL_SELF, eSocialType.SOCIAL_FACEBOOK, eSocialType.SOCIAL_NATIVE);
		Board(typeof(cLeaderboardDisplay_GlobalNative), "Global", "Native", "SIGN IN", () => cNativeSocial.Agent.DoLogInButtonAction(), eSocialType.SOCIAL_NATIVE);
	}
}
