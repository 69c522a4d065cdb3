using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class cLoadingScreen : MonoBehaviour 
{
	public Slider m_ProgressSlider;
	private float m_fTimer;
	private float m_fTimeoutTimer;
	private float m_fTimeoutTimeEnd = 10;
	public float m_DelayLoadingTime = 0.2f;

	private bool m_bSetRemoteQuality;

	private int m_BlankingCounter = 3;

	private bool m_bShowCrossPromo = true;

	private AsyncOperation m_LoadingProgress;

	enum eState
	{
		INIT,
		SHADERS,
		WAIT_FOR_LOAD,
		CROSS_PROMO_WAIT,
		MAIN_SCENE,
		DONE,
	}

	private eState m_State;

	public static bool m_CrossPromoFinished = false;

	private bool m_LoadTimeLogged;

	//--- Figure out how many times this session that we have opened the game.
	//--- This defaults to zero, so the first game of this session will have nSessions = 0;
	private int m_nSessions = 0;

	// Start
	void Start()
	{
		//--- Increase session count and cache.
		m_nSessions = PlayerPrefs.GetInt("LS_SESSION_COUNT", 0);
		// The count persists in PlayerPrefs across launches. Only the very first launch sees 0,
		// which skips the cross-promo and logs load time as first.
		PlayerPrefs.SetInt("LS_SESSION_COUNT", m_nSessions + 1);
		
		m_bShowCrossPromo = m_nSessions > 0;
		
		// Set true immediately when no promo is planned; OnDestroy also sets it.
		m_CrossPromoFinished = !m_bShowCrossPromo;

		m_ProgressSlider.value = 0;
		SetLoadingScreenVisible(false);
		m_fTimeoutTimeEnd = Main.QualityManager.GetQualityDefaultTimer(Main.QualityManager.GetQualityLevel());

		//--- First, we need to check if we have any Cross Promo adverts to display.
		string json = Main.AdFrameworkInterface.m_Google_InitialiserJSON;
		try
		{
			// JSON that is not an object, or lacks "crosspromo", turns the promo off. A parse
			// exception leaves the earlier decision unchanged.
			var root = Facebook.MiniJSON.Json.Deserialize (json) as System.Collections.Generic.Dictionary<string, object>;
			if (
				root == null || 
				!root.ContainsKey ("crosspromo"))
			{
				m_bShowCrossPromo = false;
			}
		}
		catch
		{
			//--- No Cross Promo data for us to handle.
		}
	}
	
	private void SetLoadingScreenVisible(bool visible)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(visible);
		}
	}

	// Update
	void Update () 
	{
		m_fTimeoutTimer += Time.unscaledDeltaTime;

		if (m_BlankingCounter >= 0)
		{
			// Starting at 3, the children stay hidden for three Updates and appear on the fourth
			// (counter 2, 1, 0, -1). After that the counter stays at -1.
			if (--m_BlankingCounter < 0)
			{
				SetLoadingScreenVisible(true);
			}
		}
		
		switch (m_State)
		{
		case eState.INIT:
			{
				// Min returns exactly m_DelayLoadingTime, so the equality below does trigger. The
				// timeout timer is held to the same cap during this delay.
				m_fTimer = Mathf.Min(m_fTimer + Time.deltaTime, m_DelayLoadingTime);
				
				m_fTimeoutTimer = Mathf.Min(m_fTimeoutTimer, m_DelayLoadingTime);

				if (m_fTimer == m_DelayLoadingTime)
				{
					m_State = eState.SHADERS;
					m_LoadingProgress = SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
					// With activation off, the async load stalls at progress 0.9 until allowed.
					m_LoadingProgress.allowSceneActivation = false;
				}
			}
			break;

		case eState.SHADERS:
			// Warm-up waits until loading is past half. The ShaderVariants asset is optional.
			if (m_LoadingProgress.progress > 0.5f)
			{
				ShaderVariantCollection pSVC = Resources.Load<ShaderVariantCollection> ("ShaderVariants");
				if (pSVC != null)
				{
					pSVC.WarmUp();
				}

				m_State = eState.WAIT_FOR_LOAD;
			}
			break;
		
		case eState.WAIT_FOR_LOAD:
			// 0.9 is the progress Unity reports while waiting for activation, so the exact
			// comparison is met.
			if(!m_LoadingProgress.allowSceneActivation && m_LoadingProgress.progress == 0.9f)
			{
                m_LoadingProgress.allowSceneActivation = true;
			}

			if (m_LoadingProgress.isDone)
			{
				if(!m_LoadTimeLogged) 
				{
					Main.AnalyticsManager.LogAppLoadTime(m_nSessions == 0);
					m_LoadTimeLogged = true;
				}

				// If our remote timer value isn't set, set it.
				if (!m_bSetRemoteQuality)
				{
					var remoteTimer = Main.TweakablesManager.GetQualityRemoteTimer(Main.QualityManager.GetQualityLevel());
					// The remote value replaces the default only when positive, and is read only
					// once.
					m_fTimeoutTimeEnd = (remoteTimer > 0f) ? remoteTimer : m_fTimeoutTimeEnd;
					m_bSetRemoteQuality = true;

				}

				//--- A cross-promo shows first: the main scene is activated once it has finished.
				if (m_bShowCrossPromo)
				{
					m_State = eState.CROSS_PROMO_WAIT;
					break;
				}

				SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));
				SceneManager.UnloadSceneAsync("Loading");

				m_State = eState.MAIN_SCENE;
			}
			break;

		case eState.CROSS_PROMO_WAIT:
			if (!Main.AdFrameworkInterface.IsActive())
			{
				SceneManager.SetActiveScene(SceneManager.GetSceneByName("Main"));
				SceneManager.UnloadSceneAsync("Loading");
				
				m_State = eState.MAIN_SCENE;
				
				//--- Cross-Promo is eating up some of our cooldown time, so make up for it.
				Main.AdFrameworkInterface.SetInterstitialBlockTime(10);
			}
			break;
		
		case eState.MAIN_SCENE:
			if (m_LoadingProgress.isDone)
			{
				m_State = eState.DONE;
			}
			break;
		}
		
		// The bar is elapsed unscaled time over the timeout, clamped to 0.05..1, not actual load
		// progress. For example, 3s of 10 gives 0.3.
		m_ProgressSlider.value = Mathf.Clamp(m_fTimeoutTimer / m_fTimeoutTimeEnd, 0.05f, 1);
	}

	//--- Tidy-up.
	private void OnDestroy()
	{
		// Marks the promo finished even if it never ran.
		m_CrossPromoFinished = true;
	}
}
