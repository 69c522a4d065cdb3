/*
 * Looks up a configured story by ID, parses its JSON, overwrites the chosen values and posts it
 * with FB.FeedShare. The string overload wraps one replacement pair in a dictionary and forwards
 * it to the dictionary overload, which does all the work. A relative image name is resolved
 * against the remote data path before imageKey is appended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;

namespace ElneRex.ZendeNor.IxraBex
{
	// Shares the stories set up here through the Facebook feed dialog; the answer goes to cFacebookManager.ShareStoryCallback
	public class cFBSharing : MonoBehaviour
	{
		[Serializable]
		public class cFBStory
		{
			[Tooltip ("The unique ID of the story, used to track it on the FB server side")]
			public string	m_StoryID		= string.Empty;

			[Tooltip ("The story as JSON: og:url, og:title, og:caption, og:description and og:image (a file in the remote data fbstories/img folder, or a full URL)")]
			public string	m_StoryJSON		= "{}";
		}

		public List<cFBStory>	m_Stories	= new List<cFBStory> ();

		public void ShareStory (string storyID, string replaceSource, string replaceWith, string imageKey, string toPlayerID)
		{
			Dictionary<string, string> replaceDict = new Dictionary<string, string> ();
			// A null or empty replaceSource means no replacement, and replaceWith is then ignored.
			if (!string.IsNullOrEmpty (replaceSource))
			{
				replaceDict.Add (replaceSource, replaceWith);
			}
			ShareStory (storyID, ref replaceDict, imageKey, toPlayerID);
		}

		// replaceDict: story JSON values to change, by name
		public void ShareStory (string storyID, ref Dictionary<string, string> replaceDict, string imageKey, string toPlayerID)
		{
			// The first story whose ID matches exactly (case-sensitive) is used; an unknown ID
			// logs an error and nothing is shared.
			cFBStory story = m_Stories.Find (s => string.Compare (s.m_StoryID, storyID) == 0);
			if (story == null)
			{
				cFacebookUtil.LogError ("No story with the ID " + storyID);
				return;
			}

			// Story JSON that does not parse to an object is treated as an empty one, so every
			// field reads as an empty string.
			IDictionary json = Json.Deserialize (story.m_StoryJSON) as IDictionary ?? new Dictionary<string, object> ();
			if (replaceDict != null)
			{
				foreach (KeyValuePair<string, string> pair in replaceDict)
				{
					json[pair.Key] = pair.Value;
				}
			}

			string url = GetValue (json, "og:url");
			string image = GetValue (json, "og:image");
			Uri picture = null;
			if (!string.IsNullOrEmpty (image))
			{
				// An image with no "://" is a file name: "trophy.png" becomes the fbstories path
				// plus "trophy.png", and imageKey is then appended to the result.
				if (!image.Contains ("://") && Main.RemoteDataManager != null)
				{
					image = Main.RemoteDataManager.GetComponentPathFBStories () + image;
				}
				picture = new Uri (image + imageKey);
			}

			// An empty og:url sends no link at all rather than an empty one.
			FB.FeedShare (toPlayerID, string.IsNullOrEmpty (url) ? null : new Uri (url), GetValue (json, "og:title"), GetValue (json, "og:caption"),
						  GetValue (json, "og:description"), picture, string.Empty, Main.FacebookManager.ShareStoryCallback);
		}

		private static string GetValue (IDictionary json, string key)
		{
			// A missing key reads as null through the IDictionary indexer and becomes an empty
			// string.
			object value = json[key];
			return ((value != null) ? value.ToString () : string.Empty);
		}
	}
}
