/*
 * Builds Graph API request paths and turns Graph JSON answers into flat string dictionaries or
 * lists. The readers go through GetDictionary and GetString, which pass nulls along, so a missing
 * field or an answer that is not a JSON object yields empty values.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace ElneRex.ZendeNor.IxraBex
{
	// Graph API paths and the reading of Graph API answers for cFacebookManager
	public static class cFacebookUtil
	{
		// redirect=false makes the Graph answer {"data":{"url":...}} rather than the image itself
		public static string GetPictureURL (string facebookID, int width, int height)
		{
			// Example: ("123", 64, 64) gives
			// "/123/picture?type=square&width=64&height=64&redirect=false".
			return ("/" + facebookID + "/picture?type=square&width=" + width + "&height=" + height + "&redirect=false");
		}

		public static void Log (string message)
		{
			Debug.Log ("[Facebook] " + message);
		}

		public static void LogError (string message)
		{
			Debug.LogError ("[Facebook] " + message);
		}

		// {"id":..,"first_name":..,"last_name":..}
		public static Dictionary<string, string> DeserializeJSONProfile (string response)
		{
			// All three keys are always in the result, empty when the field or the whole object is
			// missing.
			IDictionary profile = Json.Deserialize (response) as IDictionary;

			Dictionary<string, string> result = new Dictionary<string, string> ();
			result["id"] = GetString (profile, "id");
			result["first_name"] = GetString (profile, "first_name");
			result["last_name"] = GetString (profile, "last_name");
			return (result);
		}

		// The "data" list of the friends (or invitable_friends) field; empty if there is none
		public static List<object> DeserializeJSONFriends (string response)
		{
			IDictionary root = Json.Deserialize (response) as IDictionary;
			// The "friends" object is preferred; "invitable_friends" is read only when there is no
			// "friends" object.
			IDictionary friends = GetDictionary (root, "friends") ?? GetDictionary (root, "invitable_friends");

			List<object> data = (friends != null) ? friends["data"] as List<object> : null;
			return (data ?? new List<object> ());
		}

		// "installed" is only sent (as true) for friends who play the game
		public static Dictionary<string, string> GetFriendAtIndex (List<object> friends, int index)
		{
			// An index outside the list, or an entry that is not an object, gives all four keys
			// with empty values; a JSON true for "installed" becomes "True" through bool.ToString.
			IDictionary friend = (index >= 0 && index < friends.Count) ? friends[index] as IDictionary : null;

			Dictionary<string, string> result = new Dictionary<string, string> ();
			result["id"] = GetString (friend, "id");
			result["first_name"] = GetString (friend, "first_name");
			result["last_name"] = GetString (friend, "last_name");
			result["installed"] = GetString (friend, "installed");
			return (result);
		}

		// {"id":..,"name":..,"picture":{"data":{"url":..}}}
		public static Dictionary<string, string> GetInvitableFriendAtIndex (List<object> friends, int index)
		{
			IDictionary friend = (index >= 0 && index < friends.Count) ? friends[index] as IDictionary : null;
			// Unlike GetFriendAtIndex, a bad index or a non-object entry gives null here, so
			// callers must check for it.
			if (friend == null)
			{
				return (null);
			}

			Dictionary<string, string> result = new Dictionary<string, string> ();
			result["id"] = GetString (friend, "id");
			result["name"] = GetString (friend, "name");
			// A missing level anywhere in picture.data.url gives an empty image_url.
			result["image_url"] = GetString (GetDictionary (GetDictionary (friend, "picture"), "data"), "url");
			return (result);
		}

		public static string DeserializePictureURLString (string response)
		{
			// Reads the answer to a GetPictureURL request; the result is empty if any part is
			// missing.
			return (GetString (GetDictionary (Json.Deserialize (response) as IDictionary, "data"), "url"));
		}

		private static IDictionary GetDictionary (IDictionary dict, string key)
		{
			// MiniJSON objects are Dictionary<string, object>, whose IDictionary indexer returns
			// null for a missing key; a value that is not an object also gives null.
			return ((dict != null) ? dict[key] as IDictionary : null);
		}

		private static string GetString (IDictionary dict, string key)
		{
			object value = (dict != null) ? dict[key] : null;
			return ((value != null) ? value.ToString () : string.Empty);
		}
	}
}
