/*
 * Base asset for unlockable themes: it records how a theme unlocks and, on editor validation,
 * derives the ID and hash that save data uses to find the theme.
 */
using UnityEngine;

public class cBaseTheme : ScriptableObject
{
	[HideInInspector] public int m_iHash = 0;

	[Header("Unlock Method")]
	public eUnlockMethod		m_eUnlockMethod = eUnlockMethod.VideoLottery;

    [HideInInspector] public string m_sID = string.Empty;

    protected virtual void OnEnable()
	{
		
	}

	public bool GetIsSocialMediaUnlock()
	{
		switch(m_eUnlockMethod)
		{
			case eUnlockMethod.FacebookLike:
			case eUnlockMethod.InstgramLike:
			case eUnlockMethod.TwitterLike: 
			{
				return true;
			}
		}

		return false;
	}
	
	public bool IsStoreItem()
	{
		return (m_eUnlockMethod != eUnlockMethod.DefaultUnlocked);
	}

	public virtual void OnValidate()
    {
        m_sID = this.name;
        // CRC32 of the UTF-8 asset name, cast to int; renaming the asset changes both the ID and
        // the hash.
        m_iHash = (int)new ElneRex.Crc32().ComputeChecksum(System.Text.Encoding.UTF8.GetBytes(m_sID));
	}
}
