/*
 * Keeps a per-session list of history entries, each tagged with a category index, and exposes them
 * to a viewer through a filtered display list. Categories are created lazily the first time a name
 * is seen, taking a colour from the inspector lookup table or staying grey. Whenever category
 * enablement changes, RebuildDisplayList recomputes which entries are visible and raises
 * m_Event_OnDisplayListRebuilt. Readers then ask GetHistoryCount for the number of visible rows
 * and fetch each row's text and colour by display index. LogMenu, LogPurchase and LogCurrency
 * forward to LogCustom with a fixed category name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUserHistoryManager : MonoBehaviour
{
	[Serializable]
	private class cDebugActionSaveData
	{
		public List<cHistoryEntry> list = new List<cHistoryEntry>();
	}

	/// <summary>
	/// Holds the entry list; Awake creates an empty one if nothing has been assigned.
	/// </summary>
	cDebugActionSaveData m_Data;

	[Serializable]
	private class cHistoryEntry
	{
		public string m_sTimeStamp;
		public string m_sCategory;
		public string m_sContents;

		[NonSerialized]
		public int m_iCategoryID; // See "m_Categories" list - Id into that list.
	}

	private class cCategories
	{
		public string 	m_sCategoryName;
		public bool 	m_bEnabled = true;
		public Color 	m_CategoryColor = Color.grey;
	}

	[Serializable]
	public struct ColorLookups
	{
		public string m_sCategoryName; // String contents must match one of the categories we use (call to LogCustom or one of the fixed categories)
		public Color m_Color;
	}

	public ColorLookups[] m_ColourLookups;
	public bool m_bShowTimeStamps = true;

	public event Action m_Event_OnMessageAdded;
	public event Action m_Event_OnDisplayListRebuilt;

	/// <summary>
	/// The position in this list is the category ID stored in each entry's m_iCategoryID; nothing
	/// here removes categories, so an ID stays valid once handed out.
	/// </summary>
	private List<cCategories> m_Categories = new List<cCategories>();
	/// <summary>
	/// Holds indices into m_Data.list for entries whose category is enabled, in list order; e.g.
	/// with four entries and entry 1's category disabled, it becomes [0, 2, 3].
	/// </summary>
	private List<int> m_DisplayList = new List<int>();

	// Can only access display list via an API. This way we can enable and disable categories with some filtering

	public void Awake()
	{
		Main.UserHistoryManager = this;

        if (m_Data == null)
        {
            m_Data = new cDebugActionSaveData(); 
        }
    }

	/// <summary>
	/// Linear search by exact name; an unknown name is appended through AddCategory, so every name
	/// resolves to some ID.
	/// </summary>
	private int GetCategory( string sID )
	{
		for( int i = 0, iLength = m_Categories.Count; i < iLength; ++i )
		{
			if( m_Categories[i].m_sCategoryName == sID )
			{
				return i;
			}
		}

		return AddCategory( sID );
	}

	private int AddCategory( string sID )
	{
		cCategories entry = new cCategories();

		// Look up a color for this category
		for( int i = 0, iLength = m_ColourLookups.Length; i < iLength; ++i )
		{
			if( sID == m_ColourLookups[i].m_sCategoryName )
			{
				entry.m_CategoryColor = m_ColourLookups[i].m_Color; // Colour lookup for this category name
				break;
			}
		}

		entry.m_sCategoryName = sID;
		m_Categories.Add( entry );
		// The new category's ID is its index, the last slot after the Add.
		return m_Categories.Count - 1;
	}

	public void LogMenu( string sAction )
	{
        LogCustom("Menu", sAction);

    }

    public void LogPurchase( string sAction )
	{
        LogCustom("Purchase", sAction);
    }

	public void LogCurrency( string sAction )
	{
        LogCustom("Currency", sAction);
    }
    

    public void LogCustom( string sCategory, string sAction )
	{
	}

	public void Update()
	{
	}

	public void RebuildDisplayList()
	{
		m_DisplayList.Clear();
		for( int i = 0; i < m_Data.list.Count; ++i )
		{
			if( GetIsCategoryEnabled( m_Data.list[i].m_iCategoryID ) )
			{
				m_DisplayList.Add( i );
			}
		}
		if( m_Event_OnDisplayListRebuilt != null )
		{
			m_Event_OnDisplayListRebuilt();
		}
	}

	public int GetIDFromDisplayIndex( int iIndex )
	{
		// No bounds check: iIndex must be below GetHistoryCount() or the list indexer throws.
		return m_DisplayList[iIndex];
	}

	public string GetHistoryLine( int iDisplayIndex )
	{
		int iElementID = GetIDFromDisplayIndex( iDisplayIndex );
		if( iElementID >= 0 && iElementID < m_Data.list.Count )
		{
			// With timestamps on, the line shows the timestamp and drops the category name; with
			// them off, the category name takes its place.
			if( m_bShowTimeStamps )
			{
				return m_Data.list[iElementID].m_sTimeStamp + ":  > " + m_Data.list[iElementID].m_sContents;
			}
			return m_Data.list[iElementID].m_sCategory + ": " + m_Data.list[iElementID].m_sContents;
		}
		return string.Empty;
	}

	public Color GetHistoryLineColor( int iDisplayIndex )
	{
		int iElementID = GetIDFromDisplayIndex( iDisplayIndex );
		if( iElementID >= 0 && iElementID < m_Data.list.Count )
		{
			return GetCategoryColor( m_Data.list[iElementID].m_iCategoryID );
		}
		return Color.grey;
	}

	public string GetCategoryName( int iCategoryID )
	{
		if( iCategoryID >= 0 && iCategoryID < m_Categories.Count )
		{
			return m_Categories[iCategoryID].m_sCategoryName;
		}
		return "UNKNOWN";
	}

	public Color GetCategoryColor( int iCategoryID )
	{
		if( iCategoryID >= 0 && iCategoryID < m_Categories.Count )
		{
			return m_Categories[iCategoryID].m_CategoryColor;
		}
		return Color.grey;
	}

	public bool GetIsCategoryEnabled( int iCategoryID )
	{
		if( iCategoryID >= 0 && iCategoryID < m_Categories.Count )
		{
			return m_Categories[iCategoryID].m_bEnabled;
		}
		// An out-of-range ID counts as enabled, so such entries stay visible rather than vanish.
		return true; // Something's wrong - just enable this one anyway
	}

	public void SetCategoryEnabled( int iCategoryID, bool bEnabled )
	{
		if( iCategoryID >= 0 && iCategoryID < m_Categories.Count )
		{
			m_Categories[iCategoryID].m_bEnabled = bEnabled;
		}
		// The display list is rebuilt even when the ID is out of range.
		RebuildDisplayList();
	}

	public void SetAllCategoriedEnabled( bool bEnabled )
	{
		foreach( cCategories pair in m_Categories )
		{
			pair.m_bEnabled = bEnabled;
		}
		RebuildDisplayList();
	}

	public int GetHistoryCount()
	{
		// This is the number of visible rows, not the total number of stored entries.
		return m_DisplayList.Count;
	}

	public int GetCategoryCount()
	{
		return m_Categories.Count;
	}

	private string GetDataPath()
	{
		return Application.persistentDataPath + @"/debugactions.json";
	}
}
