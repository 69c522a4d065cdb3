/*
 * Polls the native social agent's login state every m_CheckFrequency seconds and writes the
 * matching caption into whichever of a legacy UI Text or TextMeshPro label is assigned. Start
 * shows the logged-out caption, then forces an immediate check. After that, text is rewritten only
 * when the polled state flips, so the labels are not reassigned every poll.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace ElneRex.ZendeNor
{
	public class cNativeSocialLoginStatusDisplay : MonoBehaviour
	{
		public string	m_NotLoggedInText      = "Log In";
		public string	m_LoggedInText 		= "Open";
		public string	m_LoggingInText 	= "Logging In";

		public Text 	m_UnityLoginTextComponent;
		public TextMeshProUGUI m_TMProLoginTextComponent;

		public float	m_CheckFrequency = 0.5f;

		private float				m_Timer;
		private bool				m_IsLoggedIn;

		void Start ()
		{
			// With neither label assigned, the default text and first check are skipped, but
			// Update keeps polling and SetText writes nothing.
			if (m_UnityLoginTextComponent == null && m_TMProLoginTextComponent == null)
			{
				Debug.LogError ("No Text connected to GameCenter Login Component");
			}
			else
			{
				SetupDefault ();
				ForceImmediateRefresh ();
			}
		}

		// Update is called once per frame
		void Update ()
		{
			DoUpdate ();
		}

		void DoUpdate ()
		{
			m_Timer += Time.deltaTime;
			// At 60 frames per second and the default 0.5, a check runs about every 30 frames.
			if (m_Timer >= m_CheckFrequency)
			{
				NativeSocialAgent NativeAgent = cNativeSocial.Agent;
				m_Timer = 0.0f;

				if (NativeAgent.IsLoggedIn () == true)
				{
					if (m_IsLoggedIn == false)
					{
						SetText (m_LoggedInText);
						m_IsLoggedIn = true;
					}
				}
				else
				{
					if (m_IsLoggedIn == true)
					{
						SetText (m_NotLoggedInText);
						m_IsLoggedIn = false;
					}
				}
			}
		}

		/// <summary>
		/// Setting the timer to the full period makes this DoUpdate call pass the threshold and
		/// query the agent now.
		/// </summary>
		public void ForceImmediateRefresh ()
		{
			m_Timer = m_CheckFrequency;
			DoUpdate ();
		}

		void SetupDefault ()
		{
			SetText (m_NotLoggedInText);
			m_IsLoggedIn = false;
		}

		private void SetText (string text)
		{
			// Both labels are updated when both are assigned.
			if (m_TMProLoginTextComponent != null)
			{
				m_TMProLoginTextComponent.text = text;
			}

			if (m_UnityLoginTextComponent != null)
			{
				m_UnityLoginTextComponent.text = text;
			}
		}
	}
}
