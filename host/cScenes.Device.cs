using UnityEngine;

// A development build's debug tools in the "Main" scene: the IMGUI debug bar with its FPS window.
public static partial class cScenes
{
	private static void BuildDevice()
	{
		if (!Debug.isDebugBuild)
		{
			return;
		}
		cIMGUIBar bar = new GameObject("DebugBar").AddComponent<cIMGUIBar>();
		bar.m_DefaultMaterial = new Material((Shader)null);
		GameObject window = new GameObject("FPSWindow");
		window.transform.SetParent(bar.transform, false);
		window.AddComponent<cFPS_Window>().m_eWindowType = cIMGUIBar.eModes.FPS;
	}
}
