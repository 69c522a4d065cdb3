/*
 * Exposes localized text through static read-only properties. Each property passes one fixed key
 * string to LocalizationManager.GetTranslation and returns that call's result unchanged. The
 * nested static classes only group the properties: their names mirror the slash-separated prefix
 * of the keys they hold, with the separators flattened to underscores. Nothing here holds state or
 * caches a value, so every property read performs a new lookup, and this code imposes no call
 * order of its own. Property names are identifier-safe spellings of the last key segment; the
 * string literal, not the property name, decides which entry is requested.
 */
namespace I2.Loc
{
	/// <summary>
	/// Has no fields and no constructor; every member is a getter that forwards to
	/// LocalizationManager.GetTranslation. Because a getter runs its lookup again on each read,
	/// text read after the current language changes comes from the new lookup. A caller that stores
	/// a returned string keeps the text it got at the time of the read until it reads the property
	/// again. The lookup is by exact string, so changing a literal's case, spacing or punctuation
	/// changes which entry is requested, while renaming a property changes nothing at run time.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// The two keys in this outer class have no slash, so they sit at the top level of the key
		/// space rather than under a category prefix. Callers reach them as
		/// ScriptLocalization.App_Name with no nested class in between.
		/// </summary>
		public static string App_Name { get {return LocalizationManager.GetTranslation("App_Name");} }
		/// <summary>
		/// Read like any other entry: one GetTranslation call per access, with the key passed
		/// exactly as written here.
		/// </summary>
		public static string ExtraCharacters { get {return LocalizationManager.GetTranslation("ExtraCharacters");} }

		/// <summary>
		/// Holds keys whose prefix is the single segment "Fonts/". Any deeper path under Fonts gets
		/// its own sibling class with a longer flattened name instead of a class nested inside this
		/// one.
		/// </summary>
		public static class Fonts
		{
			/// <summary>
			/// The hyphen in the key segment "PassionOne-Bold" cannot appear in a C# identifier, so
			/// the property spells it with an underscore. The key keeps the hyphen, and that hyphen
			/// is what the lookup uses. The property returns a plain string like every other entry;
			/// how callers use it is not shown here.
			/// </summary>
			public static string PassionOne_Bold { get {return LocalizationManager.GetTranslation("Fonts/PassionOne-Bold");} }
			/// <summary>
			/// Follows the same mapping: key segment "VarelaRound-Regular" becomes the property
			/// VarelaRound_Regular.
			/// </summary>
			public static string VarelaRound_Regular { get {return LocalizationManager.GetTranslation("Fonts/VarelaRound-Regular");} }
		}

		/// <summary>
		/// The key prefix here is three segments deep, "Fonts/Materials/PassionOne-Bold/". The
		/// class name joins all three with underscores and turns the hyphen into an underscore as
		/// well. It is declared beside Fonts, not inside it, so it is reached as
		/// ScriptLocalization.Fonts_Materials_PassionOne_Bold.
		/// </summary>
		public static class Fonts_Materials_PassionOne_Bold
		{
			/// <summary>
			/// The space in the key segment "Default White" becomes an underscore in the property
			/// name. The lookup still sends the key with its space.
			/// </summary>
			public static string Default_White { get {return LocalizationManager.GetTranslation("Fonts/Materials/PassionOne-Bold/Default White");} }
			public static string Grey_Underlay { get {return LocalizationManager.GetTranslation("Fonts/Materials/PassionOne-Bold/Grey Underlay");} }
			public static string Orange_Underlay { get {return LocalizationManager.GetTranslation("Fonts/Materials/PassionOne-Bold/Orange Underlay");} }
			/// <summary>
			/// This is the only key in this group whose last segment is a single word, so the
			/// property name matches it exactly.
			/// </summary>
			public static string Prize { get {return LocalizationManager.GetTranslation("Fonts/Materials/PassionOne-Bold/Prize");} }
		}

		/// <summary>
		/// Two entries under the "Sharing/" prefix. Each read returns a fresh lookup result, so
		/// callers that later fill values into this text should read it at the moment they build
		/// the final message.
		/// </summary>
		public static class Sharing
		{
			/// <summary>
			/// The key segment is already a valid identifier, so the property name and the key's
			/// last segment are spelled the same.
			/// </summary>
			public static string ShareHighscore { get {return LocalizationManager.GetTranslation("Sharing/ShareHighscore");} }
			public static string ShareScore { get {return LocalizationManager.GetTranslation("Sharing/ShareScore");} }
		}

		/// <summary>
		/// Seventeen entries under "Spotlight/": one alternate name, one description and keywords
		/// numbered 1 to 15 without zero padding. This class exposes no indexer or collection, so
		/// code that wants every keyword has to read each property by name.
		/// </summary>
		public static class Spotlight
		{
			/// <summary>
			/// The key keeps its trailing digit, which is legal in an identifier, so no renaming
			/// happens here.
			/// </summary>
			public static string AlternateName1 { get {return LocalizationManager.GetTranslation("Spotlight/AlternateName1");} }
			public static string Description { get {return LocalizationManager.GetTranslation("Spotlight/Description");} }
			public static string Keyword1 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword1");} }
			/// <summary>
			/// The keyword properties are listed in text order, so Keyword10 through Keyword15 come
			/// before Keyword2. Declaration order has no effect on lookups.
			/// </summary>
			public static string Keyword10 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword10");} }
			public static string Keyword11 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword11");} }
			public static string Keyword12 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword12");} }
			public static string Keyword13 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword13");} }
			public static string Keyword14 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword14");} }
			public static string Keyword15 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword15");} }
			/// <summary>
			/// Reads "Spotlight/Keyword2". This key has no leading zero, unlike the two-digit
			/// numbering used in UI_ItemInfo.
			/// </summary>
			public static string Keyword2 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword2");} }
			public static string Keyword3 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword3");} }
			public static string Keyword4 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword4");} }
			public static string Keyword5 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword5");} }
			public static string Keyword6 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword6");} }
			public static string Keyword7 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword7");} }
			public static string Keyword8 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword8");} }
			public static string Keyword9 { get {return LocalizationManager.GetTranslation("Spotlight/Keyword9");} }
		}

		/// <summary>
		/// Inside ScriptLocalization the simple name System binds to this nested class and not to
		/// the framework namespace. Any code added within ScriptLocalization that needs the
		/// namespace must write global::System. Code outside the class is unaffected because it
		/// reaches this class as ScriptLocalization.System.
		/// </summary>
		public static class System
		{
			/// <summary>
			/// The key segments in this class are already valid identifiers, so the property names
			/// repeat them exactly, capitals and underscores included. Only the "System/" prefix is
			/// dropped from the name.
			/// </summary>
			public static string GP_GAMEHELPER_FAIL_01 { get {return LocalizationManager.GetTranslation("System/GP_GAMEHELPER_FAIL_01");} }
			public static string GP_GAMEHELPER_ISSUE_01 { get {return LocalizationManager.GetTranslation("System/GP_GAMEHELPER_ISSUE_01");} }
			public static string GP_GAMEHELPER_LICENSE_ERROR_01 { get {return LocalizationManager.GetTranslation("System/GP_GAMEHELPER_LICENSE_ERROR_01");} }
			public static string GP_GAMEHELPER_MISCONFIGURED_01 { get {return LocalizationManager.GetTranslation("System/GP_GAMEHELPER_MISCONFIGURED_01");} }
			public static string GP_GAMEHELPER_UNKNOWN_ERROR_01 { get {return LocalizationManager.GetTranslation("System/GP_GAMEHELPER_UNKNOWN_ERROR_01");} }
			/// <summary>
			/// Reads its own key under the "System/" prefix. A similar-sounding entry in UI_General
			/// has a different key and is a separate lookup.
			/// </summary>
			public static string SYS_CANCEL_01 { get {return LocalizationManager.GetTranslation("System/SYS_CANCEL_01");} }
			public static string SYS_ERR_01 { get {return LocalizationManager.GetTranslation("System/SYS_ERR_01");} }
			public static string SYS_FB_UPDATE_BODY_01 { get {return LocalizationManager.GetTranslation("System/SYS_FB_UPDATE_BODY_01");} }
			public static string SYS_FB_UPDATE_BUTTON_01 { get {return LocalizationManager.GetTranslation("System/SYS_FB_UPDATE_BUTTON_01");} }
			public static string SYS_FB_UPDATE_BUTTON_02 { get {return LocalizationManager.GetTranslation("System/SYS_FB_UPDATE_BUTTON_02");} }
			public static string SYS_FB_UPDATE_HEADING_01 { get {return LocalizationManager.GetTranslation("System/SYS_FB_UPDATE_HEADING_01");} }
			/// <summary>
			/// The three numbered SYS_NEW_VERSION entries are distinct keys. This code does not
			/// combine them, and each must be read separately.
			/// </summary>
			public static string SYS_NEW_VERSION_01 { get {return LocalizationManager.GetTranslation("System/SYS_NEW_VERSION_01");} }
			public static string SYS_NEW_VERSION_02 { get {return LocalizationManager.GetTranslation("System/SYS_NEW_VERSION_02");} }
			public static string SYS_NEW_VERSION_03 { get {return LocalizationManager.GetTranslation("System/SYS_NEW_VERSION_03");} }
			public static string SYS_NOTIF_01 { get {return LocalizationManager.GetTranslation("System/SYS_NOTIF_01");} }
			public static string SYS_NOTIF_02 { get {return LocalizationManager.GetTranslation("System/SYS_NOTIF_02");} }
			/// <summary>
			/// Its key differs from SYS_NOTIF_02 only by the "_GP" suffix. The two are separate
			/// entries, and reading one never falls back to the other within this code.
			/// </summary>
			public static string SYS_NOTIF_02_GP { get {return LocalizationManager.GetTranslation("System/SYS_NOTIF_02_GP");} }
			public static string SYS_NOTNOW_01 { get {return LocalizationManager.GetTranslation("System/SYS_NOTNOW_01");} }
			public static string SYS_OK_01 { get {return LocalizationManager.GetTranslation("System/SYS_OK_01");} }
			/// <summary>
			/// Each numbered purchase entry has its own key. Adding a fourth means adding both the
			/// term in the translation data and a matching property here.
			/// </summary>
			public static string SYS_PUR_ERR_01 { get {return LocalizationManager.GetTranslation("System/SYS_PUR_ERR_01");} }
			public static string SYS_PUR_ERR_02 { get {return LocalizationManager.GetTranslation("System/SYS_PUR_ERR_02");} }
			public static string SYS_PUR_ERR_03 { get {return LocalizationManager.GetTranslation("System/SYS_PUR_ERR_03");} }
			public static string SYS_RK_BUT_01 { get {return LocalizationManager.GetTranslation("System/SYS_RK_BUT_01");} }
			public static string SYS_RK_BUT_02 { get {return LocalizationManager.GetTranslation("System/SYS_RK_BUT_02");} }
			public static string SYS_RK_ERR_01 { get {return LocalizationManager.GetTranslation("System/SYS_RK_ERR_01");} }
			public static string SYS_RK_ERR_02 { get {return LocalizationManager.GetTranslation("System/SYS_RK_ERR_02");} }
			public static string SYS_SAVE_01 { get {return LocalizationManager.GetTranslation("System/SYS_SAVE_01");} }
			public static string SYS_SETTINGS_01 { get {return LocalizationManager.GetTranslation("System/SYS_SETTINGS_01");} }
			public static string SYS_SHARE_IMAGE { get {return LocalizationManager.GetTranslation("System/SYS_SHARE_IMAGE");} }
			public static string SYS_SHARE_OTHER { get {return LocalizationManager.GetTranslation("System/SYS_SHARE_OTHER");} }
			public static string SYS_SHARE_TEXT { get {return LocalizationManager.GetTranslation("System/SYS_SHARE_TEXT");} }
			public static string SYS_WALL_SAVE_ERR_01 { get {return LocalizationManager.GetTranslation("System/SYS_WALL_SAVE_ERR_01");} }
			/// <summary>
			/// This is the last entry under "System/". Its key has no suffix beyond the number,
			/// like most of this group.
			/// </summary>
			public static string SYS_WARNING_01 { get {return LocalizationManager.GetTranslation("System/SYS_WARNING_01");} }
		}

		/// <summary>
		/// The two-segment prefix "UI/Adverts/" is flattened to the class name UI_Adverts. The same
		/// rule names every UI_ class that follows.
		/// </summary>
		public static class UI_Adverts
		{
			public static string BottomDescription { get {return LocalizationManager.GetTranslation("UI/Adverts/BottomDescription");} }
			public static string DisableAdsDescription { get {return LocalizationManager.GetTranslation("UI/Adverts/DisableAdsDescription");} }
			/// <summary>
			/// UI_General also has a NoThanks property, but its key is "UI/General/NoThanks". The
			/// same property name in two classes reads two different entries, so the enclosing
			/// class name matters when choosing which one to use.
			/// </summary>
			public static string NoThanks { get {return LocalizationManager.GetTranslation("UI/Adverts/NoThanks");} }
			public static string RemoveAdsTitle { get {return LocalizationManager.GetTranslation("UI/Adverts/RemoveAdsTitle");} }
			/// <summary>
			/// Several classes declare a Title property. Each reads "Title" under its own prefix,
			/// so they are unrelated lookups.
			/// </summary>
			public static string Title { get {return LocalizationManager.GetTranslation("UI/Adverts/Title");} }
			public static string TopDescription { get {return LocalizationManager.GetTranslation("UI/Adverts/TopDescription");} }
		}

		/// <summary>
		/// Twelve entries under "UI/Challenges/". Each key segment already starts with "Challenge_"
		/// and is used unchanged as the property name.
		/// </summary>
		public static class UI_Challenges
		{
			/// <summary>
			/// The property name equals the last key segment exactly, underscores and all, because
			/// that segment is already a valid identifier.
			/// </summary>
			public static string Challenge_Checkpoints_Reached { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Checkpoints_Reached");} }
			public static string Challenge_Height { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height");} }
			public static string Challenge_Height_In_Row { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height_In_Row");} }
			public static string Challenge_Height_Total { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height_Total");} }
			public static string Challenge_Height_Using_Max_Stack_Count { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height_Using_Max_Stack_Count");} }
			public static string Challenge_Height_Using_Non_Rotated_Cats { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height_Using_Non_Rotated_Cats");} }
			/// <summary>
			/// Only the text for the key comes from here. Any number the caller shows alongside it
			/// has to be supplied by the calling code.
			/// </summary>
			public static string Challenge_Height_Within_Seconds { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Height_Within_Seconds");} }
			public static string Challenge_Level_Up_Total { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Level_Up_Total");} }
			public static string Challenge_Stack_Cats { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Stack_Cats");} }
			public static string Challenge_Stack_Cats_Under_Height { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Stack_Cats_Under_Height");} }
			public static string Challenge_Stack_Different_Cats { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Stack_Different_Cats");} }
			public static string Challenge_Unlock_Cats_Total { get {return LocalizationManager.GetTranslation("UI/Challenges/Challenge_Unlock_Cats_Total");} }
		}

		/// <summary>
		/// The prefix "UI/ChallengeScreen/" is different from "UI/Challenges/". The two classes
		/// hold separate keys even though their names start the same way.
		/// </summary>
		public static class UI_ChallengeScreen
		{
			public static string NewChallenges { get {return LocalizationManager.GetTranslation("UI/ChallengeScreen/NewChallenges");} }
		}

		public static class UI_CharacterUnlocked
		{
			/// <summary>
			/// Reads "UI/CharacterUnlocked/Description". The Description properties in Spotlight
			/// and UI_DetailsScreen read other keys.
			/// </summary>
			public static string Description { get {return LocalizationManager.GetTranslation("UI/CharacterUnlocked/Description");} }
		}

		public static class UI_Continue
		{
			/// <summary>
			/// Both entries sit under "UI/Continue/". The single entry under "UI/ContinueScreen/"
			/// has its own class just below.
			/// </summary>
			public static string CountDown_Go { get {return LocalizationManager.GetTranslation("UI/Continue/CountDown_Go");} }
			public static string TapToSkip { get {return LocalizationManager.GetTranslation("UI/Continue/TapToSkip");} }
		}

		public static class UI_ContinueScreen
		{
			/// <summary>
			/// The sole key under "UI/ContinueScreen/"; the prefix alone earns it a separate class.
			/// </summary>
			public static string SecondChance { get {return LocalizationManager.GetTranslation("UI/ContinueScreen/SecondChance");} }
		}

		public static class UI_Credits
		{
			/// <summary>
			/// UI_Credits holds only the keys directly under "UI/Credits/". Deeper paths go to the
			/// two classes that follow.
			/// </summary>
			public static string FontsTitle { get {return LocalizationManager.GetTranslation("UI/Credits/FontsTitle");} }
			public static string Title { get {return LocalizationManager.GetTranslation("UI/Credits/Title");} }
		}

		/// <summary>
		/// Covers the three-segment prefix "UI/Credits/AllInOne/". Like the other deeper paths, it
		/// is a sibling class whose name joins the segments with underscores.
		/// </summary>
		public static class UI_Credits_AllInOne
		{
			public static string LorroVia { get {return LocalizationManager.GetTranslation("UI/Credits/AllInOne/LorroVia");} }
			public static string StaffNames { get {return LocalizationManager.GetTranslation("UI/Credits/AllInOne/StaffNames");} }
		}

		public static class UI_Credits_Staff
		{
			/// <summary>
			/// The only key under "UI/Credits/Staff/". The property is named Fonts and reads
			/// "UI/Credits/Staff/Fonts", which has nothing to do with the Fonts class above.
			/// </summary>
			public static string Fonts { get {return LocalizationManager.GetTranslation("UI/Credits/Staff/Fonts");} }
		}

		public static class UI_Deals
		{
			/// <summary>
			/// The key segment "Remove Ads" has a space, replaced by an underscore in the property
			/// name. The next key, "Remove Adverts", is a different entry.
			/// </summary>
			public static string Remove_Ads { get {return LocalizationManager.GetTranslation("UI/Deals/Remove Ads");} }
			public static string Remove_Adverts { get {return LocalizationManager.GetTranslation("UI/Deals/Remove Adverts");} }
			/// <summary>
			/// Trace of the name mapping for "Remove Adverts (line break)": the first space becomes
			/// "_", the opening parenthesis another "_", the inner space "_" and the closing
			/// parenthesis a final "_". That gives Remove_Adverts__line_break_, with the double
			/// underscore coming from the space and parenthesis side by side.
			/// </summary>
			public static string Remove_Adverts__line_break_ { get {return LocalizationManager.GetTranslation("UI/Deals/Remove Adverts (line break)");} }
			/// <summary>
			/// Also reads a key under "UI/Deals/". Its segment has no spaces, so the property name
			/// copies it directly.
			/// </summary>
			public static string RemoveAdsDescription { get {return LocalizationManager.GetTranslation("UI/Deals/RemoveAdsDescription");} }
			/// <summary>
			/// The exclamation mark in "SALE!" is not allowed in an identifier, so the property
			/// ends in an underscore. The key sent to the lookup still ends in "!".
			/// </summary>
			public static string SALE_ { get {return LocalizationManager.GetTranslation("UI/Deals/SALE!");} }
		}

		public static class UI_DetailsScreen
		{
			/// <summary>
			/// Same property name as other Description entries, but the key is
			/// "UI/DetailsScreen/Description", so it reads its own entry.
			/// </summary>
			public static string Description { get {return LocalizationManager.GetTranslation("UI/DetailsScreen/Description");} }
		}

		public static class UI_FreeGiftScreen
		{
			public static string AwardDoubled { get {return LocalizationManager.GetTranslation("UI/FreeGiftScreen/AwardDoubled");} }
			public static string FreeGift { get {return LocalizationManager.GetTranslation("UI/FreeGiftScreen/FreeGift");} }
			/// <summary>
			/// Each space in "Tap To Open" becomes an underscore, giving Tap_To_Open. Capitals are
			/// kept as they are in the key.
			/// </summary>
			public static string Tap_To_Open { get {return LocalizationManager.GetTranslation("UI/FreeGiftScreen/Tap To Open");} }
		}

		public static class UI_FTUE
		{
			/// <summary>
			/// Four entries under "UI/FTUE/". The prefix is kept as written in the class name
			/// UI_FTUE.
			/// </summary>
			public static string DragAndHold { get {return LocalizationManager.GetTranslation("UI/FTUE/DragAndHold");} }
			public static string ReleaseToDrop { get {return LocalizationManager.GetTranslation("UI/FTUE/ReleaseToDrop");} }
			public static string StackTheItems { get {return LocalizationManager.GetTranslation("UI/FTUE/StackTheItems");} }
			public static string TapToRotate { get {return LocalizationManager.GetTranslation("UI/FTUE/TapToRotate");} }
		}

		public static class UI_General
		{
			/// <summary>
			/// The largest group of short shared labels, all under "UI/General/". Each getter still
			/// makes its own lookup call.
			/// </summary>
			public static string Collect { get {return LocalizationManager.GetTranslation("UI/General/Collect");} }
			/// <summary>
			/// The question mark in "Continue?" becomes a trailing underscore in Continue_. The
			/// lookup sends the question mark.
			/// </summary>
			public static string Continue_ { get {return LocalizationManager.GetTranslation("UI/General/Continue?");} }
			public static string Distance { get {return LocalizationManager.GetTranslation("UI/General/Distance");} }
			/// <summary>
			/// Despite its name, this property is not string.Empty. It returns whatever
			/// GetTranslation gives for the key "UI/General/Empty".
			/// </summary>
			public static string Empty { get {return LocalizationManager.GetTranslation("UI/General/Empty");} }
			public static string FreeIAP { get {return LocalizationManager.GetTranslation("UI/General/FreeIAP");} }
			public static string GameOver { get {return LocalizationManager.GetTranslation("UI/General/GameOver");} }
			public static string Go { get {return LocalizationManager.GetTranslation("UI/General/Go");} }
			public static string HighscoreValue { get {return LocalizationManager.GetTranslation("UI/General/HighscoreValue");} }
			public static string Laterbutton { get {return LocalizationManager.GetTranslation("UI/General/Laterbutton");} }
			/// <summary>
			/// The key segment "NA" is used unchanged as the property name. No expansion happens
			/// anywhere in this class.
			/// </summary>
			public static string NA { get {return LocalizationManager.GetTranslation("UI/General/NA");} }
			public static string NewHighscore { get {return LocalizationManager.GetTranslation("UI/General/NewHighscore");} }
			public static string NextButton { get {return LocalizationManager.GetTranslation("UI/General/NextButton");} }
			/// <summary>
			/// No and Yes are separate keys. This code does not pair them or choose between them.
			/// </summary>
			public static string No { get {return LocalizationManager.GetTranslation("UI/General/No");} }
			public static string NoThanks { get {return LocalizationManager.GetTranslation("UI/General/NoThanks");} }
			public static string NotNowButton { get {return LocalizationManager.GetTranslation("UI/General/NotNowButton");} }
			public static string OKButton { get {return LocalizationManager.GetTranslation("UI/General/OKButton");} }
			public static string Off { get {return LocalizationManager.GetTranslation("UI/General/Off");} }
			public static string On { get {return LocalizationManager.GetTranslation("UI/General/On");} }
			public static string Open { get {return LocalizationManager.GetTranslation("UI/General/Open");} }
			public static string Play { get {return LocalizationManager.GetTranslation("UI/General/Play");} }
			/// <summary>
			/// The key segment is all capitals, and the property keeps that spelling exactly.
			/// </summary>
			public static string READY { get {return LocalizationManager.GetTranslation("UI/General/READY");} }
			public static string Score { get {return LocalizationManager.GetTranslation("UI/General/Score");} }
			public static string Share { get {return LocalizationManager.GetTranslation("UI/General/Share");} }
			public static string StageCount { get {return LocalizationManager.GetTranslation("UI/General/StageCount");} }
			public static string Swap { get {return LocalizationManager.GetTranslation("UI/General/Swap");} }
			public static string TryAgain { get {return LocalizationManager.GetTranslation("UI/General/TryAgain");} }
			public static string Watch { get {return LocalizationManager.GetTranslation("UI/General/Watch");} }
			public static string Yes { get {return LocalizationManager.GetTranslation("UI/General/Yes");} }
		}

		/// <summary>
		/// Seventy-two entries: Description01 to Description36 and Name01 to Name36, numbered with
		/// two digits. There is no indexed accessor, so code that selects by number must switch
		/// over these properties or build the key itself. For example, "UI/ItemInfo/Name" +
		/// 7.ToString("00") gives "UI/ItemInfo/Name07", the same key Name07 reads.
		/// </summary>
		public static class UI_ItemInfo
		{
			/// <summary>
			/// The zero padding is part of the key. "UI/ItemInfo/Description1" would be a different
			/// key from the one this property reads.
			/// </summary>
			public static string Description01 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description01");} }
			public static string Description02 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description02");} }
			public static string Description03 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description03");} }
			public static string Description04 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description04");} }
			public static string Description05 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description05");} }
			public static string Description06 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description06");} }
			public static string Description07 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description07");} }
			public static string Description08 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description08");} }
			public static string Description09 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description09");} }
			public static string Description10 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description10");} }
			public static string Description11 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description11");} }
			public static string Description12 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description12");} }
			public static string Description13 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description13");} }
			public static string Description14 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description14");} }
			public static string Description15 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description15");} }
			public static string Description16 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description16");} }
			public static string Description17 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description17");} }
			public static string Description18 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description18");} }
			public static string Description19 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description19");} }
			public static string Description20 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description20");} }
			public static string Description21 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description21");} }
			public static string Description22 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description22");} }
			public static string Description23 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description23");} }
			public static string Description24 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description24");} }
			public static string Description25 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description25");} }
			public static string Description26 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description26");} }
			public static string Description27 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description27");} }
			public static string Description28 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description28");} }
			public static string Description29 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description29");} }
			public static string Description30 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description30");} }
			public static string Description31 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description31");} }
			public static string Description32 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description32");} }
			public static string Description33 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description33");} }
			public static string Description34 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description34");} }
			public static string Description35 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description35");} }
			/// <summary>
			/// The highest description number here is 36. A higher number has no property in this
			/// class.
			/// </summary>
			public static string Description36 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Description36");} }
			/// <summary>
			/// The Name properties use the same 01 to 36 numbers as the descriptions, but this code
			/// does not link a name to a description; each is an independent lookup.
			/// </summary>
			public static string Name01 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name01");} }
			public static string Name02 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name02");} }
			public static string Name03 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name03");} }
			public static string Name04 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name04");} }
			public static string Name05 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name05");} }
			public static string Name06 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name06");} }
			public static string Name07 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name07");} }
			public static string Name08 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name08");} }
			public static string Name09 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name09");} }
			public static string Name10 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name10");} }
			public static string Name11 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name11");} }
			public static string Name12 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name12");} }
			public static string Name13 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name13");} }
			public static string Name14 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name14");} }
			public static string Name15 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name15");} }
			public static string Name16 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name16");} }
			public static string Name17 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name17");} }
			public static string Name18 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name18");} }
			public static string Name19 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name19");} }
			public static string Name20 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name20");} }
			public static string Name21 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name21");} }
			public static string Name22 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name22");} }
			public static string Name23 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name23");} }
			public static string Name24 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name24");} }
			public static string Name25 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name25");} }
			public static string Name26 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name26");} }
			public static string Name27 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name27");} }
			public static string Name28 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name28");} }
			public static string Name29 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name29");} }
			public static string Name30 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name30");} }
			public static string Name31 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name31");} }
			public static string Name32 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name32");} }
			public static string Name33 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name33");} }
			public static string Name34 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name34");} }
			public static string Name35 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name35");} }
			/// <summary>
			/// The last numbered entry here. A 37th item needs both a new term and new properties,
			/// since nothing in this class produces keys beyond 36.
			/// </summary>
			public static string Name36 { get {return LocalizationManager.GetTranslation("UI/ItemInfo/Name36");} }
		}

		public static class UI_LoadingScreen
		{
			/// <summary>
			/// The only key under "UI/LoadingScreen/". "UI/LoadingVideoScreen/" is a different
			/// prefix with its own class.
			/// </summary>
			public static string Loading { get {return LocalizationManager.GetTranslation("UI/LoadingScreen/Loading");} }
		}

		public static class UI_LoadingVideoScreen
		{
			/// <summary>
			/// Two entries under "UI/LoadingVideoScreen/". Each is read separately.
			/// </summary>
			public static string LoadingVideo { get {return LocalizationManager.GetTranslation("UI/LoadingVideoScreen/LoadingVideo");} }
			public static string PleaseWait { get {return LocalizationManager.GetTranslation("UI/LoadingVideoScreen/PleaseWait");} }
		}

		public static class UI_NotificationScreen
		{
			/// <summary>
			/// Three entries under "UI/NotificationScreen/". The property names match the key
			/// segments exactly.
			/// </summary>
			public static string AllowButton { get {return LocalizationManager.GetTranslation("UI/NotificationScreen/AllowButton");} }
			public static string Notifications { get {return LocalizationManager.GetTranslation("UI/NotificationScreen/Notifications");} }
			public static string NotifyFreeGift { get {return LocalizationManager.GetTranslation("UI/NotificationScreen/NotifyFreeGift");} }
		}

		public static class UI_Privacy
		{
			/// <summary>
			/// Four entries under "UI/Privacy/". The SettingsScreen class has a separate Privacy
			/// property with its own key.
			/// </summary>
			public static string BodyText { get {return LocalizationManager.GetTranslation("UI/Privacy/BodyText");} }
			public static string PolicyAgree { get {return LocalizationManager.GetTranslation("UI/Privacy/PolicyAgree");} }
			public static string PolicyButton { get {return LocalizationManager.GetTranslation("UI/Privacy/PolicyButton");} }
			public static string Title { get {return LocalizationManager.GetTranslation("UI/Privacy/Title");} }
		}

		public static class UI_Purchasing
		{
			/// <summary>
			/// The only key under "UI/Purchasing/". Its last segment repeats the prefix word, and
			/// so does the property name.
			/// </summary>
			public static string Purchasing { get {return LocalizationManager.GetTranslation("UI/Purchasing/Purchasing");} }
		}

		public static class UI_QualityScreen
		{
			/// <summary>
			/// Seven entries under "UI/QualityScreen/". Every segment starts with "Quality" and is
			/// used unchanged as the property name.
			/// </summary>
			public static string QualityCancel { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityCancel");} }
			public static string QualityDesc { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityDesc");} }
			public static string QualityDone { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityDone");} }
			public static string QualityHigh { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityHigh");} }
			public static string QualityLow { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityLow");} }
			public static string QualityMed { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualityMed");} }
			/// <summary>
			/// The property name QualitySettings is written the same as the segment in its key. It
			/// only reads that text.
			/// </summary>
			public static string QualitySettings { get {return LocalizationManager.GetTranslation("UI/QualityScreen/QualitySettings");} }
		}

		public static class UI_RateMeScreen
		{
			/// <summary>
			/// UI_FreeGiftScreen also has a FreeGift property, but this one reads
			/// "UI/RateMeScreen/FreeGift", so the two can return different text.
			/// </summary>
			public static string FreeGift { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/FreeGift");} }
			public static string HavingFun { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/HavingFun");} }
			public static string IDontLikeIt { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/IDontLikeIt");} }
			public static string RateButtonNo { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/RateButtonNo");} }
			public static string RateButtonYes { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/RateButtonYes");} }
			public static string RateMe { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/RateMe");} }
			/// <summary>
			/// The key segment keeps its mixed casing, "WillgiveAGift", and the property matches it
			/// letter for letter.
			/// </summary>
			public static string WillgiveAGift { get {return LocalizationManager.GetTranslation("UI/RateMeScreen/WillgiveAGift");} }
		}

		public static class UI_Results
		{
			/// <summary>
			/// Two entries under "UI/Results/".
			/// </summary>
			public static string DoubleXP { get {return LocalizationManager.GetTranslation("UI/Results/DoubleXP");} }
			/// <summary>
			/// The spaces in "TAP TO CONTINUE" become underscores, and the capitals are kept,
			/// giving TAP_TO_CONTINUE.
			/// </summary>
			public static string TAP_TO_CONTINUE { get {return LocalizationManager.GetTranslation("UI/Results/TAP TO CONTINUE");} }
		}

		public static class UI_SettingsScreen
		{
			/// <summary>
			/// A C# identifier cannot start with a digit, so the key segment "3DTouch" is exposed
			/// as _3DTouch. The leading underscore exists only in the property name and not in the
			/// key.
			/// </summary>
			public static string _3DTouch { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/3DTouch");} }
			public static string Achievements { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Achievements");} }
			public static string BatterySaver { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/BatterySaver");} }
			public static string Credits { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Credits");} }
			public static string GameCenter { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/GameCenter");} }
			/// <summary>
			/// The space in "Google Play" becomes an underscore. Neighbouring entries such as
			/// GameCenter have no space and keep their names unchanged.
			/// </summary>
			public static string Google_Play { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Google Play");} }
			public static string HapticFeedback { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/HapticFeedback");} }
			public static string LanguageSelect { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/LanguageSelect");} }
			public static string Leaderboard { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Leaderboard");} }
			public static string Music { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Music");} }
			public static string Privacy { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Privacy");} }
			public static string ReplayKit { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/ReplayKit");} }
			public static string Restore { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Restore");} }
			public static string SFX { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/SFX");} }
			/// <summary>
			/// The property Settings reads "UI/SettingsScreen/Settings". The QualityScreen entry
			/// QualitySettings reads a different key.
			/// </summary>
			public static string Settings { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/Settings");} }
			/// <summary>
			/// SignIn and SignOut are separate keys. This code does not pick between them.
			/// </summary>
			public static string SignIn { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/SignIn");} }
			public static string SignOut { get {return LocalizationManager.GetTranslation("UI/SettingsScreen/SignOut");} }
		}

		public static class UI_Store
		{
			/// <summary>
			/// Five entries under "UI/Store/". Each is read separately, like every other group.
			/// </summary>
			public static string Active { get {return LocalizationManager.GetTranslation("UI/Store/Active");} }
			public static string Follow { get {return LocalizationManager.GetTranslation("UI/Store/Follow");} }
			public static string Free { get {return LocalizationManager.GetTranslation("UI/Store/Free");} }
			public static string Like { get {return LocalizationManager.GetTranslation("UI/Store/Like");} }
			public static string Title { get {return LocalizationManager.GetTranslation("UI/Store/Title");} }
		}

		public static class UI_TitleScreen
		{
			/// <summary>
			/// The colon in "Best:" cannot appear in an identifier, so the property ends in an
			/// underscore, while the key keeps the colon.
			/// </summary>
			public static string Best_ { get {return LocalizationManager.GetTranslation("UI/TitleScreen/Best:");} }
			public static string NoAdsTwoLines { get {return LocalizationManager.GetTranslation("UI/TitleScreen/NoAdsTwoLines");} }
			/// <summary>
			/// "TAP TO PLAY" and "TAP TO START" are distinct keys. The underscore mapping keeps
			/// their property names distinct too.
			/// </summary>
			public static string TAP_TO_PLAY { get {return LocalizationManager.GetTranslation("UI/TitleScreen/TAP TO PLAY");} }
			public static string TAP_TO_START { get {return LocalizationManager.GetTranslation("UI/TitleScreen/TAP TO START");} }
		}

		public static class UI_UnlockScreen
		{
			/// <summary>
			/// Two entries under "UI/UnlockScreen/".
			/// </summary>
			public static string ExtraPrize { get {return LocalizationManager.GetTranslation("UI/UnlockScreen/ExtraPrize");} }
			public static string ItemUnlocked { get {return LocalizationManager.GetTranslation("UI/UnlockScreen/ItemUnlocked");} }
		}

		public static class UI_Video
		{
			/// <summary>
			/// UI_Video holds only keys directly under "UI/Video/". The deeper "UI/Video/Fallback/"
			/// path has its own sibling class below.
			/// </summary>
			public static string UnavailableDescription { get {return LocalizationManager.GetTranslation("UI/Video/UnavailableDescription");} }
			public static string UnavailableTitle { get {return LocalizationManager.GetTranslation("UI/Video/UnavailableTitle");} }
			public static string VideoNoVideo { get {return LocalizationManager.GetTranslation("UI/Video/VideoNoVideo");} }
			public static string VideoSkip { get {return LocalizationManager.GetTranslation("UI/Video/VideoSkip");} }
			public static string VideoUnavailable { get {return LocalizationManager.GetTranslation("UI/Video/VideoUnavailable");} }
		}

		/// <summary>
		/// Covers the three-segment prefix "UI/Video/Fallback/". It sits next to UI_Video rather
		/// than inside it.
		/// </summary>
		public static class UI_Video_Fallback
		{
			/// <summary>
			/// "Default" with a capital D is an ordinary identifier, unlike the keyword default, so
			/// the key segment needs no renaming.
			/// </summary>
			public static string Default { get {return LocalizationManager.GetTranslation("UI/Video/Fallback/Default");} }
		}

		/// <summary>
		/// Two entries under "UI/Xpro/". The class name keeps the key segment's spelling unchanged.
		/// </summary>
		public static class UI_Xpro
		{
			public static string Ad { get {return LocalizationManager.GetTranslation("UI/Xpro/Ad");} }
			/// <summary>
			/// The last property in the class. Like all the others, it returns the result of a
			/// single GetTranslation call on its fixed key.
			/// </summary>
			public static string PlayNow { get {return LocalizationManager.GetTranslation("UI/Xpro/PlayNow");} }
		}
	}
}
