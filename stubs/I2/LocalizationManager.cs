// Stand-in for I2 Localization (I2.Loc): LocalizationManager reads the terms file shipped with the game
// (Resources/I2Languages.json: its languages, and each term's text per language), keeps the current language
// (saved in PlayerPrefs as I2 does), translates terms (falling back to the first language when a text is empty),
// and replaces {[NAME]} parameters through the registered ILocalizationParamsManagers. Localize is I2's
// component that puts a term's translation into the text of its GameObject.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}

	// Marks a string field as holding a term (an inspector drop-down in I2).
	public class TermsPopup : PropertyAttribute
	{
		public string Filter { get; private set; }
		public TermsPopup(string filter = "") { Filter = filter; }
	}

	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();
		public static event OnLocalizeCallback OnLocalizeEvent;

		public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

		static List<string> s_Names, s_Codes;

		// A restart starts again from the terms file and the saved language
		static LocalizationManager() { Engine.Resetting += () => { s_Terms = null; ParamManagers.Clear(); OnLocalizeEvent = null; }; }

		static Dictionary<string, string[]> s_Terms;
		static int s_Current = -1;

		static void Load()
		{
			if (s_Terms != null) return;
			s_Names = new List<string>();
			s_Codes = new List<string>();
			s_Terms = new Dictionary<string, string[]>();
			TextAsset asset = Resources.Load<TextAsset>("I2Languages");
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				Debug.LogError("I2 Localization: the terms file Resources/I2Languages.json was not found");
				return;
			}
			JObject data = JObject.Parse(asset.text);
			foreach (JObject language in data["Languages"])
			{
				s_Names.Add((string)language["Name"]);
				s_Codes.Add((string)language["Code"]);
			}
			foreach (JProperty term in ((JObject)data["Terms"]).Properties())
				s_Terms[term.Name] = term.Value.ToObject<string[]>();

			// Startup language: the one chosen before, else the device's, else the first.
			s_Current = s_Names.IndexOf(PlayerPrefs.GetString("I2 Language", ""));
			if (s_Current < 0) s_Current = s_Names.IndexOf(Application.systemLanguage.ToString());
			if (s_Current < 0) s_Current = s_Names.Count > 0 ? 0 : -1;
		}

		public static string CurrentLanguage
		{
			get { Load(); return s_Current >= 0 ? s_Names[s_Current] : string.Empty; }
			set { Load(); SetLanguage(s_Names.IndexOf(value)); }
		}

		public static string CurrentLanguageCode
		{
			get { Load(); return s_Current >= 0 ? s_Codes[s_Current] : string.Empty; }
			set { Load(); SetLanguage(IndexOfCode(value)); }
		}

		static int IndexOfCode(string code)
		{
			int index = s_Codes.IndexOf(code);
			if (index < 0 && code != null)
			{
				// "fr-CA" matches "fr", as I2 does.
				string main = code.Split('-')[0];
				index = s_Codes.FindIndex(c => c.Split('-')[0] == main);
			}
			return index;
		}

		static void SetLanguage(int index)
		{
			if (index < 0 || index == s_Current) return;
			s_Current = index;
			PlayerPrefs.SetString("I2 Language", s_Names[index]);
			if (OnLocalizeEvent != null) OnLocalizeEvent();
		}

		public static List<string> GetAllLanguages() { Load(); return new List<string>(s_Names); }

		public static string GetLanguageCode(string language)
		{
			Load();
			int index = s_Names.IndexOf(language);
			return index >= 0 ? s_Codes[index] : string.Empty;
		}

		// False, with a null translation, when the term is unknown or has no text.
		public static bool TryGetTranslation(string Term, out string Translation)
		{
			Load();
			Translation = null;
			string[] texts;
			if (string.IsNullOrEmpty(Term) || s_Current < 0 || !s_Terms.TryGetValue(Term, out texts)) return false;
			if (s_Current < texts.Length && !string.IsNullOrEmpty(texts[s_Current])) Translation = texts[s_Current];
			else if (texts.Length > 0 && !string.IsNullOrEmpty(texts[0])) Translation = texts[0];
			return Translation != null;
		}

		public static string GetTranslation(string Term)
		{
			string translation;
			TryGetTranslation(Term, out translation);
			return translation;
		}

		public static string GetTermTranslation(string Term) { return GetTranslation(Term); }

		// Replaces each {[NAME]} whose value a params manager knows.
		public static void ApplyLocalizationParams(ref string translation)
		{
			if (translation == null) return;
			int index = 0;
			while (true)
			{
				int start = translation.IndexOf("{[", index, StringComparison.Ordinal);
				if (start < 0) return;
				int end = translation.IndexOf("]}", start, StringComparison.Ordinal);
				if (end < 0) return;
				string value = GetLocalizationParam(translation.Substring(start + 2, end - start - 2));
				if (value == null) { index = end + 2; continue; }
				translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
				index = start + value.Length;
			}
		}

		public static string GetLocalizationParam(string ParamName)
		{
			foreach (ILocalizationParamsManager manager in ParamManagers)
			{
				string value = manager.GetParameterValue(ParamName);
				if (value != null) return value;
			}
			return null;
		}
	}

	// I2's Localize component: shows its term's translation (parameters applied) in the TextMeshPro or UI Text of its
	// GameObject, when enabled and whenever the language changes.
	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;

		public string Term { get { return mTerm; } set { SetTerm(value); } }

		public void SetTerm(string primary)
		{
			mTerm = primary;
			OnLocalize();
		}

		void OnEnable() { LocalizationManager.OnLocalizeEvent += OnLocalize; OnLocalize(); }
		void OnDisable() { LocalizationManager.OnLocalizeEvent -= OnLocalize; }

		public void OnLocalize()
		{
			string translation;
			if (!LocalizationManager.TryGetTranslation(mTerm, out translation)) return;
			LocalizationManager.ApplyLocalizationParams(ref translation);
			TMPro.TMP_Text tmp = GetComponent<TMPro.TMP_Text>();
			if (tmp != null) { tmp.text = translation; return; }
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null) text.text = translation;
		}
	}
}
