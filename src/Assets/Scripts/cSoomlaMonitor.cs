using UnityEngine;
using Soomla.Store;

public abstract class cSoomlaMonitor
{
	// INSTANCE
	protected bool connectedToStore;

	protected abstract void ConnectToStore();

	public cSoomlaMonitor()
	{
		// Register for the SOOMLA store init event.
		StoreEvents.OnSoomlaStoreInitialized += onStoreInitialized;
	}

	// event handlers
	private void onStoreInitialized()
	{
		if (!connectedToStore)
		{
			// Unsubscribes on the first init so ConnectToStore runs only once per instance.
			StoreEvents.OnSoomlaStoreInitialized -= onStoreInitialized;

			// Set before ConnectToStore so CheckStoreConnection passes inside it.
			connectedToStore = true;
			ConnectToStore();
		}
	}

	protected bool CheckStoreConnection()
	{
		if (!connectedToStore) {
			Debug.LogException (new System.Exception("Store not initialized"));
			return false;
		}

		return true;
	}

	protected static VirtualCategory GetUpdatedCategory(VirtualCategory initialCategory)
	{
		// Look up the category currently registered in the store info by name
		foreach (VirtualCategory category in StoreInfo.Categories) 
		{
			// Matches by name only. With no match, the passed category is returned unchanged.
			if (category.Name == initialCategory.Name) {
				return category;
			}
		}

		return initialCategory;
	}
}
