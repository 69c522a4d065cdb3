/*
 * Holds the cat theme assets and reconciles them with the player's save records, matching the two
 * only by m_iHash. Start runs Initialize, which unlocks every DefaultUnlocked theme and marks it
 * as seen, saves, and builds common and rare lists of locked VideoLottery themes.
 * GetRandomLockedCat draws from those lists. The lists hold indexes into m_CatThemes and change
 * only when RefreshLockedCatThemes runs, not when UnlockCatTheme does. All lookups are linear
 * scans.
 */
using UnityEngine;
using System.Collections.Generic;
using ElneRex;

public class cThemeManager : MonoBehaviour
{
    private bool m_bInitialized = false;

    public delegate void CatThemeUnlocked(cCatTheme newTheme);
    /// <summary>
    /// Raised by UnlockCatTheme after the save record has changed.
    /// </summary>
    public static event CatThemeUnlocked OnCatThemeUnlocked;
	
    [Header("Cat Themes")]
    public List<cCatTheme> 		m_CatThemes = new List<cCatTheme>();
	private List<int> m_CommonLockedThemeIndexes = new List<int>();
	private List<int> m_RareLockedThemeIndexes = new List<int>();

    [DebugMenuField("Themes", "Log themes to console", true)]
    public bool m_bLogUnlockedThemes = false;

	/// <summary>
	/// Registering in Awake lets other components reach Main.ThemeManager before any Start runs.
	/// </summary>
	private void Awake()
    {
        Main.ThemeManager = this;
	}	
	
	private void Start()
	{
        Initialize();
	}
    
	public void Initialize()
	{
	    for(int I = 0, count = m_CatThemes.Count; I < count; I++)
	    {
	        // Null entries are skipped, and themes already unlocked are left alone, so the event
	        // fires only for newly unlocked themes.
	        if(m_CatThemes[I] != null && m_CatThemes[I].m_eUnlockMethod == eUnlockMethod.DefaultUnlocked && !IsCatThememUnlocked(m_CatThemes[I]))
	        {
	            UnlockCatTheme(m_CatThemes[I]);

				//We don't want to show a microTransaction for these in 
				Main.SaveDataPlayer.SetCatThemeSeenInStore(m_CatThemes[I]);
	        }
	    }

	    // One save after the loop covers every theme unlocked in it.
	    Main.SaveDataManager.SaveGame(); //Just to save any new Themes.

		//Refresh locked Themes
		RefreshLockedCatThemes();

	    // Update does nothing until this flag is set.
	    m_bInitialized = true;
	}

	void Update()
	{
	    if(!m_bInitialized)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            UnlockAll();
        }

        // Set from the debug menu and cleared at once, so the dump runs for one frame and logs the
        // ID of each theme whose hash matches a save record.
        if (m_bLogUnlockedThemes)
        {
            m_bLogUnlockedThemes = false;

            List<cSaveDataComponent_Player.cThemeSaveData> catList = Main.SaveDataPlayer.GetCatThemesList();

            for (int i = 0; i < catList.Count; i++)
            {
                for (int j = 0; j < m_CatThemes.Count; j++)
                {
                    if (catList[i].m_iHash == m_CatThemes[j].m_iHash)
                    {
                        DebugExtensions.LogThemes("Cats Unlocked: " + m_CatThemes[j].m_sID);
                    }
                }
            }
        }
    }

    [DebugMenuMethod("Themes", "Unlock All themes", eDebugMenuType.ACTION)]
    private void UnlockAll()
    {
        UnlockAllCatThemes();
    }

	
	void UnlockAllCatThemes()
	{
		
	}

	public void UnlockCatTheme(cCatTheme theme)
    {
        // Only the save data and the event are touched here; the locked-index lists keep their old
        // contents.
        Main.SaveDataPlayer.UnlockCatTheme(theme);

        if (OnCatThemeUnlocked != null)
        {
            OnCatThemeUnlocked(theme);
        }
    }

	public int GetLockedCatCount()
	{
		return m_CommonLockedThemeIndexes.Count + m_RareLockedThemeIndexes.Count;
	}

	public void RefreshLockedCatThemes()
	{
		m_CommonLockedThemeIndexes.Clear();
		m_RareLockedThemeIndexes.Clear();

		List<cSaveDataComponent_Player.cThemeSaveData> catList = Main.SaveDataPlayer.GetCatThemesList();

		for(int I = 0; I < m_CatThemes.Count; I++)
		{
			if(m_CatThemes[I].m_eUnlockMethod == eUnlockMethod.VideoLottery)
			{
				// A theme with no save record counts as unlocked here, so only a record with
				// m_bUnlocked false puts a VideoLottery theme into a pool.
				bool bIsUnlocked = true;

				for(int C = 0; C < catList.Count; C++)
				{
					if(m_CatThemes[I].m_iHash == catList[C].m_iHash)
					{
						if(catList[C].m_bUnlocked == false)
						{
							bIsUnlocked = false;
						}

						break;
					}
				}

				if(bIsUnlocked == false)
				{
					if(m_CatThemes[I].m_bRareSkin == false)
					{
						m_CommonLockedThemeIndexes.Add(I);
					}
					else
					{
						m_RareLockedThemeIndexes.Add(I);
					}
				}
			}
		}
	}

	public cCatTheme GetRandomLockedCat()
	{
		// Rare is chosen when rare themes remain and a random value in 0..1 is at or below the
		// rare curve at SkinUnlocksSinceRare, or when no common theme remains. For example, if the
		// curve gives 0.25 after three common unlocks, the rare chance is 25%.
		bool bGetRare = (m_RareLockedThemeIndexes.Count > 0 && UnityEngine.Random.value <= Main.CatStackManager.m_Configuration.m_RareSkinUnlockCurve.Evaluate(Main.SaveDataPlayer.SkinUnlocksSinceRare)) || m_CommonLockedThemeIndexes.Count == 0; 

		if(bGetRare == true && m_RareLockedThemeIndexes.Count > 0)
		{
			// The counter restarts after a rare pick and grows on common picks only while rare
			// themes remain; neither list drops the theme it returns.
			Main.SaveDataPlayer.SkinUnlocksSinceRare = 0;

			return m_CatThemes[m_RareLockedThemeIndexes[UnityEngine.Random.Range(0, m_RareLockedThemeIndexes.Count)]];
		}
		else if(m_CommonLockedThemeIndexes.Count > 0)
		{
			//Only update the SkinsSinceRare if there are any to get, otherwise we'd break the player
			if(m_RareLockedThemeIndexes.Count > 0)
			{
				Main.SaveDataPlayer.SkinUnlocksSinceRare++;
			}

			return m_CatThemes[m_CommonLockedThemeIndexes[UnityEngine.Random.Range(0, m_CommonLockedThemeIndexes.Count)]];
		}

		// Both pools empty gives null.
		return null;
	}
	
	public cCatTheme GetCatThemeFromID(int iIDHash)
	{
		for(int I = 0; I < m_CatThemes.Count; I++)
		{
			if(iIDHash == m_CatThemes[I].m_iHash)
			{
				return m_CatThemes[I];
			}
		}

		return null;
	}

    public int GetCatThemeIndex(cCatTheme CatTheme)
    {
		for(int I = 0; I < m_CatThemes.Count; I++)
		{
			if(CatTheme.m_iHash == m_CatThemes[I].m_iHash)
			{
				return I;
			}
		}

		// Returns -1 when no theme shares the hash.
		return -1;
	}

	public bool IsCatThememUnlocked(cCatTheme CatTheme)
	{
		List<cSaveDataComponent_Player.cThemeSaveData> catList = Main.SaveDataPlayer.GetCatThemesList();

		for(int I = 0; I < catList.Count; I++)
		{
			if(CatTheme.m_iHash == catList[I].m_iHash)
			{
				return catList[I].m_bUnlocked;
			}
		}

		// Unlike RefreshLockedCatThemes, a theme without a save record reports as locked here.
		return false;
	}

	public bool HasCatThemeBeenSeenInStore(cCatTheme CatTheme)
	{
		List<cSaveDataComponent_Player.cThemeSaveData> catList = Main.SaveDataPlayer.GetCatThemesList();

		for(int I = 0; I < catList.Count; I++)
		{
			if(CatTheme.m_iHash == catList[I].m_iHash)
			{
				return catList[I].m_bSeenInStore;
			}
		}

		return false;
	}

	public cCatTheme GetCatThemeFromIndex(int index)
    {
        if(index >= 0 && index < m_CatThemes.Count)
        {
			return m_CatThemes[index];
		}

		return null;
	}

	public int GetCatCount()
	{
		return m_CatThemes.Count;
	}

	public int GetStoreCatCount()
	{
		int count = 0;
		for(int I = 0; I < m_CatThemes.Count; I++)
		{
			if(m_CatThemes[I].IsStoreItem())
			{
				count++;
			}
		}

		return count;
	}

	public int GetUnlockedStoreCatCount()
	{
		int count = 0;
		for(int I = 0; I < m_CatThemes.Count; I++)
		{
			if(m_CatThemes[I].IsStoreItem() && IsCatThememUnlocked(m_CatThemes[I]))
			{
				count++;
			}
		}

		return count;
	}

	public int GetVideosWatchedForCat(int ID)
	{
		var cats = Main.SaveDataPlayer.GetCatThemesList();

		for (int i = 0; i < cats.Count; i++)
		{
			if (ID == cats[i].m_iHash)
			{
				return cats[i].m_iVideosWatched;
			}
		}

		// A hash with no save record logs an error and counts as zero videos.
		Debug.LogErrorFormat("[Theme Manager] Failed to get videos watched for Cat ID: {0}!", ID);
		return 0;
	}

	public void IncreaseVideosWatchedForCat(int ID)
	{
		var cats = Main.SaveDataPlayer.GetCatThemesList();

		for (int i = 0; i < cats.Count; i++)
		{
			if (ID == cats[i].m_iHash)
			{
				// Changes the record in the save list in place; no save is triggered here.
				cats[i].m_iVideosWatched++;
				return;
			}
		}

		Debug.LogErrorFormat("[Theme Manager] Failed to increase video watched count for Cat ID: {0}!", ID);
	}

	public List<int> GetAvailableStackableIndexes(GameEnums.eStackableType type)
	{
		// Collects, in list order, the indexes of unlocked themes of the given stackable type; the
		// result is empty when none match.
		List<int> indexes = new List<int>();
		for(int i = 0; i < m_CatThemes.Count; i++)
		{
			if(m_CatThemes[i].m_StackableType == type &&
			   IsCatThememUnlocked(m_CatThemes[i]))
			{
				indexes.Add(i);
			}
		}
		return indexes;
	}
}
