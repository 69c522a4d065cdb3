using UnityEngine;

namespace ElneRex {
	internal static class URLBuilder {
		private const string app_format_android = "market://details?id={0}";
		private const string app_format_web = "http://play.google.com/store/apps/details?id={0}";
		
		public static void ShowMoreGames() {
			Application.OpenURL("market://search?q=pub:ElneRex");
		}
		
		/// <summary>
		/// Builds the store link for the running app's own identifier, whatever ralsaTro holds.
		/// </summary>
		public static string GetAppInStoreURL(RalsaTro ralsaTro) {
			return GetAppInStoreURL(Application.identifier);
		}
		
		/// <summary>
		/// This will deeplink to open the application in the store on devices.
		/// </summary>
		/// <returns>The app in store URL.</returns>
		/// <param name="identifier">App identifier.</param>
		public static string GetAppInStoreURL(string identifier) {
			// The market scheme opens the store app itself rather than a browser, so this link
			// suits devices only.
			return string.Format(app_format_android, identifier);
		}
		
		/// <summary>
		/// This function will not deeplink to 'open in app'. This will be a normal hyperlink which will
		/// be freely sharable and you can use it internally within the game Ie, "Tell a friend".
		/// </summary>
		/// <returns>The share app URL.</returns>
		/// <param name="ralsaTro">Ralsatro.</param>
		public static string GetShareAppURL(RalsaTro ralsaTro){
			// A plain web link, so friends can open it in a browser on any device.
			return string.Format(app_format_web, Application.identifier);
		}
	}
}
