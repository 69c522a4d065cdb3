/*
 * Holds shared preference keys and helpers for layers and number and time text. The formatting
 * helpers write into the static m_SpeedString buffer and clear it first, so the TMP_Text and
 * GetFormattedTime overloads share one buffer and each call overwrites the text left by the
 * previous one.
 */
using UnityEngine;
using TMPro;

public static class cGlobalData {

	public static int		Layer_UI = LayerMask.NameToLayer("UI");
	
	// Preferences
	public const string	PREF_KEY_QUALITY_LEVEL			= "prefs_key_quality_level";
	public const string PREFS_KEY_RUNS_PER_SESSION		= "prefs_key_runs_per_session";
	public const string PREFS_BOARD_STORE_SCROLL		= "prefs_board_store_scroll";
	
	public const string	PREF_KEY_BATTERY_SAVER			= "prefs_key_battery_saver";
	// End
	public static void SetLayerRecursively(Transform objectTransform, int newLayer)
	{
		// Sets the layer on the object, then on each child depth-first.
		objectTransform.gameObject.layer = newLayer;
		
		Transform child = null;
		for (int i = 0, n = objectTransform.childCount ; i < n ; i++)
		{
			child = objectTransform.GetChild(i);
			if (child != null)
			{
				SetLayerRecursively(child, newLayer);
			}
		}
	}

	public static cSpeedString 	m_SpeedString = new cSpeedString(64);	
	
	static private void FormatNumber(int number, cSpeedString speedString)
	{
		
		speedString.Clear();
		speedString.Append(number);
		
		int decimalPointIndex = speedString.string_builder.Length;
		
		// Commas are inserted from the right so earlier insertions do not shift the positions
		// still to come. Example: 1234567 gives "1,234,567". The loop bound of 1 for negatives
		// keeps a comma from going after the minus sign: -1234 gives "-1,234", and -123 stays
		// "-123".
		for (int i = decimalPointIndex - 3; i > (number < 0 ? 1 : 0); i -= 3)
		{
			speedString.string_builder.Insert(i, ",");	
		}
		

	}

	public static void SetFormattedNumber(TMP_Text textObject, int number)
	{
		
		FormatNumber(number, m_SpeedString);
		
		textObject.SetText(m_SpeedString.string_base);
	}


    public static void SetFormattedNumber(cSpeedString speedString, int number)
    {

        FormatNumber(number, speedString);     

    }

    static private void FormatTime(float seconds, bool bIncludeHours = true) {
		// Rounds up, so 59.2 seconds shows as one minute: "00:01:00".
		int intSeconds	= Mathf.CeilToInt(seconds);
		int nMinutes	= intSeconds / 60;
		int nHours		= nMinutes / 60;

		m_SpeedString.Clear();
		
		// Example: 3725 s gives 62 minutes and 1 hour, leaving 5 seconds and 2 minutes, so
		// "01:02:05". In this branch hours are always printed, whatever bIncludeHours says.
		if (nMinutes >= 60) {
			intSeconds -= nMinutes * 60;
			nMinutes -= nHours * 60;
			
			if (nHours < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(nHours);
			m_SpeedString.Append(":");
			
			if (nMinutes < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(nMinutes);
			m_SpeedString.Append(":");
			
			if (intSeconds < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(intSeconds);
		} else if (intSeconds >= 60) {
			intSeconds -= nMinutes * 60;
			
			// Under an hour, the "00:" hours field is added only when bIncludeHours is set, so 75
			// s gives "00:01:15" or "01:15".
			if (bIncludeHours) {m_SpeedString.Append("00:");};
		
			if (nMinutes < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(nMinutes);
			m_SpeedString.Append(":");
			
			if (intSeconds < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(intSeconds);			
		} else {
			m_SpeedString.Append(bIncludeHours ? "00:00:" : "00:");
			
			if (intSeconds < 10) {m_SpeedString.Append("0");}
			m_SpeedString.Append(intSeconds);
		}
	}

	public static void SetFormattedTime(TMPro.TMP_Text textObject, float seconds, bool bIncludeHours = true) {
        FormatTime(seconds, bIncludeHours);
		
		textObject.SetText(m_SpeedString.string_base);
	}
    
    public static string GetFormattedTime(float seconds, bool bIncludeHours = true)
    {
        FormatTime(seconds, bIncludeHours);

        return m_SpeedString.string_base;
       
    }

    
}
