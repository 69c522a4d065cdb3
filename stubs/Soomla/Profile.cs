// Stand-in for the Soomla Profile SDK (Soomla.Profile): plain sign-in service. Nothing logs in here: a login answers
// cancelled, IsLoggedIn is false, a logout finishes at once. ProfileEvents is the scene component holding the events.
using System;
using UnityEngine;

namespace Soomla.Profile
{
	public class Provider
	{
		readonly string m_Name;
		Provider(string name) { m_Name = name; }
		public override string ToString() { return m_Name; }

		public static readonly Provider FACEBOOK = new Provider("facebook");
	}

	public enum SocialActionType { UPDATE_STATUS, UPDATE_STORY, UPLOAD_IMAGE, GET_CONTACTS, GET_FEED, INVITE }

	public class UserProfile
	{
		public Provider Provider;
	}

	public static class SoomlaProfile
	{
		public static void Initialize()
		{
			ProfileEvents.OnSoomlaProfileInitialized();
		}

		/// <summary>
		/// The provider argument is ignored and the answer is false for every provider, whereas
		/// Soomla asks that provider's own SDK whether a user is signed in.
		/// </summary>
		public static bool IsLoggedIn(Provider provider) { return false; }

		public static void Login(Provider provider, string payload = "")
		{
			ProfileEvents.OnLoginCancelled(provider, false, payload);
		}

		public static void Logout(Provider provider)
		{
			ProfileEvents.OnLogoutFinished(provider);
		}
	}

	public class ProfileEvents : MonoBehaviour
	{
		public static Action OnSoomlaProfileInitialized = delegate {};
		public static Action<UserProfile, bool, string> OnLoginFinished = delegate {};
		public static Action<Provider, bool, string> OnLoginCancelled = delegate {};
		public static Action<Provider, string, bool, string> OnLoginFailed = delegate {};
		public static Action<Provider> OnLogoutFinished = delegate {};
		public static Action<Provider, string> OnLogoutFailed = delegate {};
		public static Action<Provider, SocialActionType, string> OnSocialActionStarted = delegate {};
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate {};
		public static Action<Provider, SocialActionType, string> OnSocialActionCancelled = delegate {};
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate {};
	}
}
