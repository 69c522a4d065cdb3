using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// One UI page (on the page root). cUIManager shows and hides it by its ePage; a show or hide
// runs a short transition in unscaled time, during which the page is "transitioning".
public class cPage : MonoBehaviour
{
	public enum ePage
	{
		INVALID,
		TITLE_SCREEN,
		GENERIC_TITLE_SCREEN,
		HUD_SCREEN,
		F_T_U_E_SCREEN,
		CONTINUE_SCREEN,
		PAUSE_SCREEN,
		STACK_SCORING_SCREEN,
		RESULTS_SCREEN,
		U_I_BACKGROUND_SCREEN,
		CHALLENGE_SCREEN,
		CAT_DETAILS_SCREEN,
		UNLOCK_SCREEN,
		GIFT_BOX_SCREEN,
		STORE_SCREEN,
		PRIVACY_SCREEN,
		NO_ADVERTS_SCREEN,
		VIDEO_LOADING_SCREEN,
		PURCHASE_IN_PROGRESS_SCREEN,
		ELNEREX_MESSAGE_SCREEN,
		FRAMERATE_OVERLAY_SCREEN,
		CREDITS_SCREEN
	}

	public ePage m_Page = ePage.INVALID;
	public float m_fTransitionTime = 0.25f;

	private bool m_bShown;
	private bool m_bTransitioning;
	private float m_fTransitionTimer;
	private int m_nShownCount;

	public void Init()
	{
		m_bShown = gameObject.activeSelf;
	}

	public bool IsShown()
	{
		return m_bShown;
	}

	public bool IsTransitioning()
	{
		return m_bTransitioning;
	}

	public int GetShownCount()
	{
		return m_nShownCount;
	}

	public void Show(bool bTransition)
	{
		if (m_bShown)
		{
			return;
		}

		m_bShown = true;
		m_nShownCount++;
		gameObject.SetActive(true);
		StartTransition(bTransition);
	}

	public void Hide(bool bTransition)
	{
		if (!m_bShown)
		{
			return;
		}

		m_bShown = false;
		StartTransition(bTransition);
	}

	// Driven by cUIManager every frame in unscaled time (a paused game still transitions its pages)
	public void UpdateTransition(float fDeltaTime)
	{
		if (!m_bTransitioning)
		{
			return;
		}

		m_fTransitionTimer -= fDeltaTime;
		if (m_fTransitionTimer <= 0.0f)
		{
			EndTransition();
		}
	}

	public void SetButtonsInteractable(bool bInteractable)
	{
		Button[] buttons = GetComponentsInChildren<Button>(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].interactable = bInteractable;
		}
	}

	// Every button under the page; callers check activeInHierarchy when they use the list
	public void GetButtonsRectTransforms(ref List<RectTransform> buttonTransforms)
	{
		Button[] buttons = GetComponentsInChildren<Button>(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			RectTransform rectTransform = buttons[i].GetComponent<RectTransform>();
			if (rectTransform != null && !buttonTransforms.Contains(rectTransform))
			{
				buttonTransforms.Add(rectTransform);
			}
		}
	}

	private void StartTransition(bool bTransition)
	{
		m_bTransitioning = true;
		m_fTransitionTimer = bTransition ? m_fTransitionTime : 0.0f;
		SendTransitionMessage("OnPageTransitionStarted");

		if (m_fTransitionTimer <= 0.0f)
		{
			EndTransition();
		}
	}

	private void EndTransition()
	{
		m_bTransitioning = false;
		m_fTransitionTimer = 0.0f;

		SendTransitionMessage("OnPageTransitionEnded");

		if (m_bShown)
		{
			SendTransitionMessage("OnTransitionInEnded");
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	// As SendMessage with DontRequireReceiver, to the page's screens on it and under it
	private void SendTransitionMessage(string sMessage)
	{
		MonoBehaviour[] behaviours = GetComponentsInChildren<MonoBehaviour>(true);
		for (int i = 0; i < behaviours.Length; i++)
		{
			MethodInfo method = behaviours[i].GetType().GetMethod(sMessage,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(behaviours[i], null);
			}
		}
	}
}
