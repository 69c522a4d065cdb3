/*
 * Holds icon textures for the store UI as serializable classes that can be edited in the Unity
 * inspector. cIAPIcons pairs one texture with an ID string and hands the texture back either as a
 * return value or through an out parameter. cCurrencyIcons keeps small, medium and large textures
 * for each currency name and picks one by the size enum.
 */
using UnityEngine;
using Soomla.Store;

namespace ElneRex.Store
{
    [System.Serializable]
	public class cIAPIcons
	{
		public Texture2D m_Icon;
		public string m_SoomlaID = string.Empty;

		public cIAPIcons()
		{
		}

		public string GetSoomlaID()
		{
			return m_SoomlaID;
		}

		public Texture2D GetTexture()
		{
			return m_Icon;
		}

		public void GetTexture(out Texture2D tex)
		{
			tex = m_Icon;
		}
	}

    [System.Serializable]
	public class cCurrencyIcons
	{
		[Tooltip("This should match the currency type name used in soomla")]
		public string m_CurrencyName = string.Empty;
		public Texture2D m_IconSmall;
		public Texture2D m_IconMedium;
		public Texture2D m_IconLarge;

		public cCurrencyIcons()
		{
		}

		public string GetCurrencyName()
		{
			return m_CurrencyName;
		}

		public Texture2D GetCurrencyIcon(cFatStoreManager.eCurrencyIconSizes iconSize)
		{
			switch(iconSize)
			{
			case cFatStoreManager.eCurrencyIconSizes.CURRENCY_ICON_SMALL:
				return GetIconSmall();

			case cFatStoreManager.eCurrencyIconSizes.CURRENCY_ICON_MEDIUM:
				return GetIconMedium();

			case cFatStoreManager.eCurrencyIconSizes.CURRENCY_ICON_LARGE:
				return GetIconLarge();

			}
			// Any size value other than the three listed cases yields null, as does a slot with no
			// texture assigned.
			return null;
		}

		public Texture2D GetIconSmall()
		{
			return m_IconSmall;
		}

		public Texture2D GetIconMedium()
		{
			return m_IconMedium;
		}

		public Texture2D GetIconLarge()
		{
			return m_IconLarge;
		}
	}
}
