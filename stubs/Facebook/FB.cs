// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a sign-in service that nobody signs in to. FB.Init
// succeeds; logins, shares, app requests and invites answer cancelled; Graph calls answer with an error; no app link.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult {}
	public interface IGraphResult : IResult {}
	public interface IShareResult : IResult {}
	public interface IAppRequestResult : IResult {}
	public interface IAppInviteResult : IResult {}
	public interface IAppLinkResult : IResult { string Url { get; } }

	class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult, IAppInviteResult, IAppLinkResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
		public string Url { get; set; }

		public static Result Cancel() { return new Result { Cancelled = true, RawResult = "{\"cancelled\":true}" }; }
	}

	public class AccessToken
	{
		public string UserId { get; private set; }
		// Null while nobody is logged in (always, here).
		public static AccessToken CurrentAccessToken { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		static FB() { Engine.Resetting += () => IsInitialized = false; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (IsInitialized)
			{
				Debug.LogWarning("FB.Init() has already been called.  You only need to call this once and only once.");
				return;
			}
			IsInitialized = true;
			// Calls onInitComplete at once, inside Init; the real SDK calls it back later, once
			// its native side has started.
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// Does nothing here, while the real SDK logs an app activation.
		/// </summary>
		public static void ActivateApp() {}
		public static void LogOut() {}

		/// <summary>
		/// No login dialog opens and the permissions are ignored: the callback gets a cancelled
		/// result at once.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(Result.Cancel());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(Result.Cancel());
		}

		/// <summary>
		/// No Graph request is made: whatever the query, the callback gets this error, as if nobody
		/// were logged in.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			const string message = "An active access token must be used to query information about the current user.";
			if (callback != null) callback(new Result { Error = message, RawResult = "{\"error\":{\"message\":\"" + message + "\",\"type\":\"OAuthException\",\"code\":2500}}" });
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			API(query, method, callback, (IDictionary<string, string>)null);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null) callback(Result.Cancel());
		}

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null) callback(Result.Cancel());
		}

		// The app was not opened through a deep link.
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			if (callback != null) callback(new Result { RawResult = "{}", Url = string.Empty });
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				if (callback != null) callback(Result.Cancel());
			}
		}
	}
}
