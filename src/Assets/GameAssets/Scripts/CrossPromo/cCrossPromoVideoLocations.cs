using System;
using System.Collections.Generic;
using UnityEngine;

// Where cross-promo videos can show: the catalog tags this game asks for and the per-location settings
public class cCrossPromoVideoLocations : MonoBehaviour
{
	[Serializable]
	public class cXProLocationInfo
	{
		public string m_Location;
	}

	public List<string> m_RemoteTags = new List<string>();
	public List<cXProLocationInfo> m_Locations = new List<cXProLocationInfo>();
	public bool m_bDisabledOnNoAds = true;

	[HideInInspector]
	public string m_LastActiveLocation = string.Empty;

	public cXProLocationInfo GetLocationInfo(string location)
	{
		return m_Locations.Find(info => info.m_Location == location);
	}
}
