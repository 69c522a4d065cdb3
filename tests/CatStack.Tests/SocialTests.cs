/*
 * Exercises the social player list: the local player "Me", accounts added from native sign-in and
 * Facebook replies, the leaderboard rows, and the calls sent to the native plugin. Native calls
 * are checked by their text in AndroidJavaObject.calls, each starting with m_sNative. Friends are
 * added through AddSocialPlayer with the keys a Facebook reply carries, then given a "Main" score
 * directly. Some tests build a lone cGameCenterManager or cAvatarDisplay and feed it reply strings
 * or players without opening a page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElneRex.ZendeNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The social layer: the player "Me", the native agent's scores and achievements, Facebook's login, the leaderboards.
public class SocialTests : GameTestBase
{
	/// <summary>
	/// Prefix shared by every native call the tests look for.
	/// </summary>
	private const string m_sNative = "com.elnerex.android.modules.c.";

	private void OpenLeaderboards()
	{
		Run("click SettingsButton");
		Run("click LeaderboardButton");
		Run("wait 1");
	}

	private static cSocialPlayer AddFacebookFriend(string sId, int nBest)
	{
		// The dictionary has the keys of a Facebook friend, and the best score is set on the
		// "Main" leaderboard as if it came from outside.
		Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_FACEBOOK, new Dictionary<string, string> { { "id", sId }, { "first_name", "Friend" }, { "last_name", sId }, { "installed", "true" } }, false);
		cSocialPlayer friend = Main.SocialPlayerManager.GetSocialPlayerWithID(sId, eSocialType.SOCIAL_FACEBOOK);
		friend.SetScoreFromExternalSource(nBest, "Main");
		return friend;
	}

	[Fact]
	public void Me_GetsTheNewHighscore_AndTheAgentSubmitsItOnceMeIsSignedIn()
	{
		StartRun(true);
		Assert.Equal("Me", Main.SocialPlayerManager.GetMe().GetFirstName(eSocialType.SOCIAL_SELF));
		// the account the native plugin's sign-in reply adds to Me
		Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_NATIVE, new Dictionary<string, string> { { "id", "g1" }, { "username", "Tester" }, { "avatar", "" } }, true);
		PlayRunToResults(2);

		// Leaderboards hold whole numbers, so the saved best is rounded up: 12.3 becomes 13.
		int nBest = Mathf.CeilToInt(Main.SaveDataPlayer.GetHighScore());
		Assert.True(nBest > 0);
		Assert.Equal(nBest, Main.SocialPlayerManager.GetMe().GetHighscore("Main"));
		// The score reaches the agent only because Me gained a native account before the run.
		Assert.Contains(m_sNative + "SubmitScore(leaderboard_main_ID, " + nBest + ", 0)", AndroidJavaObject.calls.Select(call => call.ToString()));
	}

	[Fact]
	public void Leaderboards_ShowMeWithMyBest_TheFacebookTeaser_AndMyNativeRank()
	{
		StartRun(true);
		PlayRunToResults(1);
		Run("click ContinueButton");
		Run("wait 3");
		OpenLeaderboards();

		// With no friends, Me is ranked 1 with its best, and the Facebook login teaser shows
		// because nobody is logged in.
		string sBest = Main.SocialPlayerManager.GetMe().GetHighscore("Main").ToString();
		Assert.NotEqual("0", sBest);
		List<string> texts = cHost.GetVisibleTexts();
		Assert.Contains("FriendRankText: 1", texts);
		Assert.Contains("FriendNameText: Me", texts);
		Assert.Contains("FriendScoreText: " + sBest, texts);
		Assert.Contains("FacebookLoginButtonText: LOG IN WITH FACEBOOK", texts);
		Assert.Contains("GlobalRankText: " + Main.SocialPlayerManager.GetMyGlobalRank(), texts);
		Assert.Contains("GlobalNameText: Me", texts);
	}

	[Fact]
	public void FacebookLogin_AnswersCancelled_AndLoggingOutRemovesFacebookPlayers()
	{
		Boot();
		Run("click AcceptButton");
		AddFacebookFriend("f1", 5);
		OpenLeaderboards();
		Run("click FacebookLoginButton");
		Run("wait 1");
		Assert.False(Main.FacebookManager.IsLoggedIn());
		// In the test host the Facebook login answers as cancelled by the player, so the button
		// still offers login.
		Assert.Equal("Login cancelled by Player", Main.FacebookManager.GetLastResponse());
		Assert.Contains("FacebookLoginButtonText: LOG IN WITH FACEBOOK", cHost.GetVisibleTexts());

		// Logging out removes the Facebook friend added above, leaving Me as the only social
		// player.
		Main.FacebookManager.CallFBLogout();
		Assert.Equal(0, Main.SocialPlayerManager.GetNumberOfSocialPlayersForSocialService(eSocialType.SOCIAL_FACEBOOK));
		Assert.Equal(1, Main.SocialPlayerManager.GetNumberOfSocialPlayers());
	}

	[Fact]
	public void Achievements_ReachedBeforeTheEndOfARun_AreSubmittedThroughTheAgent()
	{
		StartRun(true);
		// Progress set during the run is submitted with the value 100 when the run ends.
		Main.SaveDataComponentAchievements.SetAchievementProgress(ElneRex.SaveData.cSaveDataComponent_Achievements.cAchievements.eAchievements.ACHIEVEMENT_2);
		PlayRunToResults(0);
		Assert.Contains(m_sNative + "SubmitAchievementsBatch(achievement_2_ID, 100)", AndroidJavaObject.calls.Select(call => call.ToString()));
	}

	[Fact]
	public void AFriendWithABetterScore_IsRankedAboveMe()
	{
		Boot();
		Run("click AcceptButton");
		cSocialPlayer friend = AddFacebookFriend("f1", 50);
		Main.SocialPlayerManager.UpdateMyScore(20, "Main");
		OpenLeaderboards();

		// The friend's 50 beats Me's 20, so the friend sits at index 0 and Me sits at index 1 with
		// rank 2.
		Assert.Same(friend, Main.SocialPlayerManager.GetPlayerAtIndex(0));
		Assert.Same(Main.SocialPlayerManager.GetMe(), Main.SocialPlayerManager.GetPlayerAtIndex(1));
		List<string> texts = cHost.GetVisibleTexts();
		Assert.Contains("FriendRankText: 2", texts);
		Assert.Contains("FriendScoreText: 50", texts);
		Assert.Contains("FriendScoreText: 20", texts);
	}

	[Fact]
	public void FriendsSortedByHighscore_PutTheBestFirst()
	{
		Boot();
		cSocialPlayer friend = AddFacebookFriend("f1", 50);
		Main.SocialPlayerManager.UpdateMyScore(20, "Main");
		// The explicit sort on "Main" puts the friend's 50 first.
		Main.SocialPlayerManager.SortListByScore_Highscore("Main");
		Assert.Same(friend, Main.SocialPlayerManager.GetPlayerAtIndex(0));
	}

	[Fact]
	public void ClearingTheGlobalNativePlayers_LeavesOnlyMe()
	{
		Boot();
		Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_NATIVE, new Dictionary<string, string> { { "id", "g1" }, { "username", "Tester" }, { "avatar", "" } }, true);
		Main.SocialPlayerManager.AddNativeGlobalPlayer("g2", "Rival");
		// Clearing the global native players leaves Me at index 0 of the global list.
		Main.SocialPlayerManager.ClearGlobalNativePlayers();
		Assert.Same(Main.SocialPlayerManager.GetMe(), Main.SocialPlayerManager.GetPlayerAtIndexForGlobalNativeService(0));
	}

	[Fact]
	public void TheFriendsLeaderboard_ScrollsToMeAtTheTop()
	{
		Boot();
		Run("click AcceptButton");
		// Friends score 9, 8 and 7, all below Me's 20, so Me tops the list. A vertical position of
		// 1 means the scroll view is at its top.
		for (int i = 1; i <= 3; i++)
		{
			AddFacebookFriend("f" + i, 10 - i);
		}
		Main.SocialPlayerManager.UpdateMyScore(20, "Main");
		OpenLeaderboards();
		Run("wait 1");
		Assert.Equal(1f, GameObject.Find("FriendScrollView").GetComponent<ScrollRect>().verticalNormalizedPosition, 2);
	}

	// Game Center's reply for the global leaderboard comes after a friends request took its place
	[Fact]
	public void GameCenter_AScoreReplyForALeaderboardNoLongerRequested_IsDropped()
	{
		Boot();
		cGameCenterManager gameCenter = new GameObject("GameCenter").AddComponent<cGameCenterManager>();
		gameCenter.AddLeaderboard("gc_global", "Main", cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_GLOBAL, cNativeSocialManager.eLeaderboardTimeScope.SCORE_ALL_TIME);
		gameCenter.AddLeaderboard("gc_friends", "Main", cNativeSocialManager.eLeaderboardPlayerScope.COLLECTION_FRIENDS_ONLY, cNativeSocialManager.eLeaderboardTimeScope.SCORE_ALL_TIME);
		// The friends request replaces the global one. The global reply is dropped and the manager
		// stays busy until the friends reply arrives.
		gameCenter.GetGCLeaderboardScores(gameCenter.GetGCLeaderboardWithName("gc_global"));
		gameCenter.GetGCLeaderboardScores(gameCenter.GetGCLeaderboardWithName("gc_friends"));

		gameCenter.onGetScoresSuccess("gc_global,0,0,7");
		Assert.True(gameCenter.IsBusy());
		gameCenter.onGetScoresSuccess("gc_friends,0,0,3");
		Assert.False(gameCenter.IsBusy());
	}

	[Fact]
	public void AnInvitableFriendsAvatar_LoadsFromItsImageAddress()
	{
		Boot();
		string sImage = Path.Combine(m_sDataPath, "invitee.png");
		// A 16 by 16 PNG written to disk is loaded through a file URI.
		File.WriteAllBytes(sImage, new Texture2D(16, 16).EncodeToPNG());
		cFacebookManager.cFBInvitableFriends invitee = new cFacebookManager.cFBInvitableFriends("i1", "Invitee", new Uri(sImage).AbsoluteUri);
		Main.FacebookManager.GetAvatar(invitee);
		Run("wait 1");
		// The avatar has the image's width, and the dirty flag shows it has changed.
		Assert.Equal(16, invitee.m_Avatar.width);
		Assert.True(invitee.m_AvatarDirty);
	}

	// A row whose name font has only Latin letters
	[Fact]
	public void ANameTheFontCannotShow_GoesToTheSystemFontText()
	{
		Boot();
		cAvatarDisplay row = new GameObject("Row").AddComponent<cAvatarDisplay>();
		row.m_PlayerName = new GameObject("Name").AddComponent<TextMeshProUGUI>();
		row.m_PlayerName.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
		// The font holds only Latin letters and a space, so a Cyrillic name cannot be drawn with
		// it.
		row.m_PlayerName.font.characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz ";
		row.m_AlternateFontText = new GameObject("AlternateName").AddComponent<Text>();
		Main.SocialPlayerManager.AddSocialPlayer(eSocialType.SOCIAL_FACEBOOK, new Dictionary<string, string> { { "id", "f1" }, { "first_name", "Мария" }, { "last_name", "Иванова" }, { "installed", "true" } }, false);

		row.ChangeSocialPlayer(Main.SocialPlayerManager.GetSocialPlayerWithID("f1", eSocialType.SOCIAL_FACEBOOK), eSocialType.SOCIAL_FACEBOOK, 2, cLeaderboardDisplay.eLeaderboardDisplayType.ALL_TIME_HIGHSCORES, "Main");
		// The first name goes to the fallback Text, and the TextMeshPro field is left empty.
		Assert.Equal("Мария", row.m_AlternateFontText.text);
		Assert.Equal(string.Empty, row.m_PlayerName.text);
	}
}
