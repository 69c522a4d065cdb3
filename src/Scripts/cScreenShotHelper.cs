using UnityEngine;

// On the UI camera: takes the screenshot of what is on screen (kept by RalsaTro, read back with GetScreenshot)
// for the job of the button that will use it
public class cScreenShotHelper : MonoBehaviour
{
	public cButton.eButton m_LastScreenshotFor = cButton.eButton.NONE;

	public Texture2D TakeScreenshot(cButton.eButton screenshotFor)
	{
		// Set before capturing, so whoever reads the screenshot can tell which button asked for
		// it.
		m_LastScreenshotFor = screenshotFor;
		return Main.RalsaTro.TakeScreenshot();
	}
}
