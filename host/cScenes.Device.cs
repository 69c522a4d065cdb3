using UnityEngine;

// The device's side of the scenes: the native bridge's object takes the name the native callbacks are sent to
// ("RalsaTro"), and a development build has the IMGUI debug bar with its FPS window in the "Main" scene.
public static partial class cScenes
{
	private static void BuildDevice()
	{
		Get<ElneRex.RalsaTro>().gameObject.name = "RalsaTro";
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
