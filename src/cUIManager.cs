using System.Collections.Generic;
using UnityEngine;

// On the UI root: owns the pages under it (inactive ones too) and wakes every IAwake under it.
// Runs early in the script execution order, so that other Awakes find the Main.X the OnAwakes set.
public class cUIManager : MonoBehaviour
{
	public Camera m_UICamera;

	private static bool s_bSafeAreaSet;
	private static float s_fSafeLeft;
	private static float s_fSafeTop;
	private static float s_fSafeRight;
	private static float s_fSafeBottom;

	private Dictionary<cPage.ePage, cPage> m_Pages = new Dictionary<cPage.ePage, cPage>();
	private List<cPage> m_PageList = new List<cPage>();

	private RectTransform m_CanvasTransform;

	private void Awake()
	{
		Main.UIManager = this;

		Canvas canvas = GetComponentInChildren<Canvas>(true);
		m_CanvasTransform = (canvas != null) ? canvas.rootCanvas.GetComponent<RectTransform>() : GetComponent<RectTransform>();

		cPage[] pages = GetComponentsInChildren<cPage>(true);
		for (int i = 0; i < pages.Length; i++)
		{
			if (m_Pages.ContainsKey(pages[i].m_Page))
			{
				Debug.LogError("Duplicate page -> " + pages[i].m_Page, pages[i]);
				continue;
			}

			pages[i].Init();
			m_Pages.Add(pages[i].m_Page, pages[i]);
			m_PageList.Add(pages[i]);
		}

		MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
		for (int i = 0; i < behaviours.Length; i++)
		{
			IAwake awake = behaviours[i] as IAwake;
			if (awake != null)
			{
				awake.OnAwake();
			}
		}

		RecalculateUIBorders();
	}

	private void Update()
	{
		float fDeltaTime = Time.unscaledDeltaTime;
		for (int i = 0; i < m_PageList.Count; i++)
		{
			m_PageList[i].UpdateTransition(fDeltaTime);
		}
	}

	public void ShowPage(cPage.ePage page, bool bTransition = true)
	{
		cPage uiPage = TryGetPage(page);
		if (uiPage == null)
		{
			Debug.LogWarning("Page not found -> " + page);
			return;
		}

		uiPage.Show(bTransition);
	}

	public void HidePage(cPage.ePage page, bool bTransition = true)
	{
		cPage uiPage = TryGetPage(page);
		if (uiPage != null)
		{
			uiPage.Hide(bTransition);
		}
	}

	public bool IsPageActive(cPage.ePage page)
	{
		cPage uiPage = TryGetPage(page);
		return uiPage != null && uiPage.IsShown();
	}

	public cPage TryGetPage(cPage.ePage page)
	{
		cPage uiPage;
		m_Pages.TryGetValue(page, out uiPage);
		return uiPage;
	}

	public int GetActivePageCount()
	{
		int count = 0;
		for (int i = 0; i < m_PageList.Count; i++)
		{
			if (m_PageList[i].IsShown())
			{
				count++;
			}
		}
		return count;
	}

	public int GetPageShownCount(cPage.ePage page)
	{
		cPage uiPage = TryGetPage(page);
		return (uiPage != null) ? uiPage.GetShownCount() : 0;
	}

	public bool IsTransitioning()
	{
		for (int i = 0; i < m_PageList.Count; i++)
		{
			if (m_PageList[i].IsTransitioning())
			{
				return true;
			}
		}
		return false;
	}

	// Height of the root canvas in canvas units (the screen height over the canvas scale)
	public float GetCanvasHeight()
	{
		Canvas.ForceUpdateCanvases();

		if (m_CanvasTransform != null && m_CanvasTransform.rect.height > 0.0f)
		{
			return m_CanvasTransform.rect.height;
		}
		return Screen.height;
	}

	// The screen or its resolution changed: keep the pages inside the safe area, in the canvas's current units
	public void RecalculateUIBorders()
	{
		if (!s_bSafeAreaSet || Screen.height <= 0)
		{
			return;
		}

		float fScale = GetCanvasHeight() / Screen.height;
		for (int i = 0; i < m_PageList.Count; i++)
		{
			// Only pages stretched over the whole canvas are inset
			RectTransform pageTransform = m_PageList[i].GetComponent<RectTransform>();
			if (pageTransform == null || pageTransform.anchorMin != Vector2.zero || pageTransform.anchorMax != Vector2.one)
			{
				continue;
			}

			pageTransform.offsetMin = new Vector2(s_fSafeLeft, s_fSafeBottom) * fScale;
			pageTransform.offsetMax = new Vector2(-s_fSafeRight, -s_fSafeTop) * fScale;
		}
	}

	// Native callback (RalsaTro.onSafeAreaChanged): screen insets in pixels
	public static void SetSafeAreas(float fLeft, float fTop, float fRight, float fBottom)
	{
		s_bSafeAreaSet = true;
		s_fSafeLeft = fLeft;
		s_fSafeTop = fTop;
		s_fSafeRight = fRight;
		s_fSafeBottom = fBottom;

		if (Main.UIManager != null)
		{
			Main.UIManager.RecalculateUIBorders();
		}
	}
}
