using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The challenge page on the title: the challenge panel with its text and progress bar, the prize's collect button
// (where the prize's XP pickup sets off), the skip and refresh videos, the new-challenges countdown, and the
// holder's "Complete" animation whose end hides the page when a challenge is completed during a run.
public static partial class cScenes
{
	private static void BuildChallenges(GameObject ui)
	{
		Transform page = ui.transform.Find(cPage.ePage.CHALLENGE_SCREEN.ToString());
		cChallengeScreen screen = page.GetComponent<cChallengeScreen>();
		GameObject holder = Ui("ChallengeHolder", page);
		holder.AddComponent<cChallengeHolderAnimationCallbacks>();
		AnimationClip complete = new AnimationClip { name = "Complete", length = 2.0f };
		complete.AddEvent(new AnimationEvent { functionName = "ChallengeCompleteAnimationComplete", time = complete.length });
		screen.m_ChallengeHolderAnimator = holder.AddComponent<Animator>();
		screen.m_ChallengeHolderAnimator.runtimeAnimatorController = new RuntimeAnimatorController(complete);

		screen.m_ChallengesInProgressHolder = Ui("ChallengesInProgressHolder", holder.transform);
		Transform inProgress = screen.m_ChallengesInProgressHolder.transform;
		screen.m_ChallengeText = Label(inProgress, "ChallengeText", string.Empty);
		screen.m_ProgressBarHolder = Ui("ProgressBarHolder", inProgress);
		screen.m_ProgressBar = Ui("ChallengeProgressBar", screen.m_ProgressBarHolder.transform).AddComponent<Slider>();
		RectTransform collect = Button(inProgress, "CollectButton", "UI/General/Collect", Get<cChallengeManager>().GiveChallengePrizeButton);
		collect.anchoredPosition = new Vector2(0.0f, -450.0f);
		collect.gameObject.AddComponent<cPickupSource>().m_PickupSource = cPickupManager.ePickupSource.COLLECT_BUTTON;
		screen.m_CollectButton = collect.gameObject;
		RectTransform skip = Button(inProgress, "SkipChallengeButton", "UI/Video/VideoSkip", cButton.eButton.NONE);
		skip.anchoredPosition = new Vector2(0.0f, -450.0f);
		screen.m_SkipVideoController = VideoController(skip.gameObject.AddComponent<cVideoAdController>().transform, cVideoAdsManager.eAdType.SKIP_CHALLENGE, skip.gameObject);

		screen.m_ChallengesRefreshingHolder = Ui("ChallengesRefreshingHolder", holder.transform);
		Transform refreshing = screen.m_ChallengesRefreshingHolder.transform;
		screen.m_ChallengesRefreshingTimer = Label(refreshing, "ChallengesRefreshingTimer", string.Empty);
		RectTransform refresh = Button(refreshing, "RefreshChallengesButton", "NEW CHALLENGE", cButton.eButton.NONE);
		refresh.anchoredPosition = new Vector2(0.0f, -450.0f);
		screen.m_RefreshVideoController = VideoController(refresh.gameObject.AddComponent<cVideoAdController>().transform, cVideoAdsManager.eAdType.REFRESH_CHALLENGES, refresh.gameObject);
	}
}
