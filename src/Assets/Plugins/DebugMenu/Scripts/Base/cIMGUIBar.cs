using UnityEngine;

// The debug top bar (6% of the screen): one button per child window to show or hide it, then draws the open windows
public class cIMGUIBar : MonoBehaviour
{
	public enum eModes
	{
		FPS,
	}

	public Material m_DefaultMaterial;

	private cWindowBase[] m_Windows;
	private bool[] m_bShowing;

	void Awake()
	{
		m_Windows = GetComponentsInChildren<cWindowBase>(true);
		m_bShowing = new bool[m_Windows.Length];
		foreach (cWindowBase window in m_Windows)
		{
			window.SetParent(this);
		}
	}

	void OnGUI()
	{
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height * 0.06f), string.Empty);

		GUILayout.BeginHorizontal();
		for (int i = 0; i < m_Windows.Length; i++)
		{
			if (GUILayout.Button(m_Windows[i].GetWindowName()))
			{
				m_bShowing[i] = !m_bShowing[i];
				if (m_bShowing[i])
				{
					m_Windows[i].ShowWindow();
				}
				else
				{
					m_Windows[i].HideWindow();
				}
			}
		}
		GUILayout.EndHorizontal();

		foreach (cWindowBase window in m_Windows)
		{
			window.DrawBase();
		}
	}
}
