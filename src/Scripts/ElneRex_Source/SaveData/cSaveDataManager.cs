using System;
using UnityEngine;

namespace ElneRex.SaveData
{
	// Loads and saves every cSaveDataComponent on this GameObject, each to its own file (its SaveKey).
	// Its Awake must run after the components' Awake (they set their defaults) and before any script reads save data.
	public class cSaveDataManager : MonoBehaviour
	{
		public static event Action OnGameDataSaved;

		private cSaveDataComponent[] m_Components;
		private int m_iLoaded = 0;

		void Awake()
		{
			Main.SaveDataManager = this;
			DontDestroyOnLoad(gameObject);

			m_Components = GetComponents<cSaveDataComponent>();
			for (m_iLoaded = 0; m_iLoaded < m_Components.Length; )
			{
				cSaveDataComponent component = m_Components[m_iLoaded++];
				component.LoadFile(GetFileName(component));
			}
		}

		private static string GetFileName(cSaveDataComponent component)
		{
			return string.IsNullOrEmpty(component.SaveKey) ? component.GetType().Name : component.SaveKey;
		}

		// Saves the components loaded so far (all of them once Awake is done)
		public void SaveGame()
		{
			for (int i = 0; i < m_iLoaded; i++)
			{
				Save(m_Components[i]);
			}
			if (OnGameDataSaved != null)
			{
				OnGameDataSaved();
			}
		}

		public void SaveGame(cSaveDataComponent component)
		{
			Save(component);
			if (OnGameDataSaved != null)
			{
				OnGameDataSaved();
			}
		}

		private void Save(cSaveDataComponent component)
		{
			try
			{
				component.SaveFile(GetFileName(component));
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to save " + GetFileName(component) + ": " + e.Message);
			}
		}
	}
}
