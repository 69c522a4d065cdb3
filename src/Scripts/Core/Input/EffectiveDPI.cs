using UnityEngine;

namespace ElneRex
{
	//Screen density used to scale touch distances (Screen.dpi is 0 when the device does not report it)
	public static class EffectiveDPI
	{
		//cInputManager's swipe lengths are tuned for this density
		public const float msc_fDefaultDPI = 212.0f;

		public static float Value
		{
			get
			{
				// Screen.dpi can be 0, so fall back to the default to keep swipe distances above
				// zero.
				float fDPI = Screen.dpi;
				return (fDPI > 0.0f) ? fDPI : msc_fDefaultDPI;
			}
		}
	}
}
