/*
 * Tracks one virtual category in which a single good is selected at a time, and tells observers
 * which goods are unlocked, which become locked and which is selected. Selection follows the
 * store's equipped good: Select asks the store to equip, and onGoodEquipped updates the selection
 * and notifies. A starting item counts as unlocked even at zero balance, and it is granted and
 * selected if nothing else is selected. On connecting, the category is refreshed, the first
 * equipped good becomes the selection, the starting item is provided silently, and current
 * observers receive the ALREADY_* events.
 */
using System;
using UnityEngine;
using Soomla.Store;

public class cSingleSelectionCategory : cSoomlaMonitor 
{
	public enum EventType
	{
		ALREADY_UNLOCKED,
		NEWLY_UNLOCKED,
		NEWLY_LOCKED,
		ALREADY_SELECTED,
		NEWLY_SELECTED,
	}

	public delegate void Observer(EventType eventType, string itemId);

	private VirtualCategory category;

	private string startingItemId;
	private string selectedItemId;
	private string equippedItemId;

	private Observer observers = delegate { };

	public cSingleSelectionCategory(VirtualCategory category)
	{
		this.category = category;
	}

	#region Properties

	public string StartingItem
	{
		set
		{
			if(startingItemId != value)
			{
				if(connectedToStore)
				{
					// The old starting item counted as unlocked only because it was the starting
					// item, so it is announced as locked if its balance is below 1.
					if(startingItemId != null)
					{
						if(StoreInventory.GetItemBalance(startingItemId) < 1)
						{
							observers(EventType.NEWLY_LOCKED, startingItemId);
						}
					}
				}
				startingItemId = value;
				if(connectedToStore)
				{
					ProvideStartingItem(true);
				}
			}
		}
		get
		{
			return startingItemId;
		}
	}

	public string SelectedItem
	{
		get
		{
			return selectedItemId;
		}
	}

	#endregion

	public void Subscribe(Observer observer)
	{
		if(connectedToStore)
		{
			NotifyAlreadyUnlocked(observer);
			NotifySelected(observer, EventType.ALREADY_SELECTED);
		}
		observers += observer;
	}
	
	public void Unsubscribe(Observer observer)
	{
		observers -= observer;
	}

	public void Select(string itemId)
	{
		if(!CheckStoreConnection())
		{
			return;
		}

		if(MatchToEntryInCategory(itemId) == null)
		{
			Debug.LogException(new Exception("Item " + itemId + " not found in category " + category.Name));
		}

		if(StoreInventory.GetItemBalance(itemId) < 1)
		{
			Debug.LogException(new Exception("Item " + itemId + " in category " + category.Name + " is locked"));
		}

		StoreInventory.EquipVirtualGood(itemId);
	}

	private void onGoodBalanceChanged(
		VirtualGood vg, int balance, int amountAdded)
	{
		string itemId = MatchToEntryInCategory(vg.ItemId);
		if(itemId != null)
		{		
			bool wasAbove0 = (balance > amountAdded);
			bool isAbove0 = (balance > 0);
			// The starting item is left out here because it is reported as unlocked whatever its
			// balance.
			if(itemId != startingItemId)
			{
				if(!wasAbove0 && isAbove0)
				{
					observers(EventType.NEWLY_UNLOCKED, itemId);
				}
				else if(wasAbove0 && !isAbove0)
				{
					observers(EventType.NEWLY_LOCKED, itemId);
				}
			}
			if(equippedItemId == null)
			{
				// Sometimes (happens with Product Screen in sim) we gain an unequipped item before we know what we're equipping. 
				// So let's do a mulligan and retry once we know what's really selected.
				if(isAbove0 && selectedItemId == itemId)
				{
					StoreInventory.EquipVirtualGood(selectedItemId);
				}
			}
		}
	}

	private void onGoodEquipped(EquippableVG vg)
	{
		string itemId = MatchToEntryInCategory(vg.ItemId);
		if(itemId != null)
		{
			// Only a change of equipped good matters here. NEWLY_SELECTED fires only when the
			// selection differs, so it does not fire when ProvideStartingItem has already set the
			// selection to this id.
			if(equippedItemId != itemId)
			{
				equippedItemId = itemId;
				if(selectedItemId != equippedItemId)
				{
					selectedItemId = equippedItemId;
					NotifySelected(observers, EventType.NEWLY_SELECTED);
				}
			}
		}
	}

	protected override void ConnectToStore()
	{
		// about to search - so very likely to throw UnknownItemException. So we have to update it.
		category = GetUpdatedCategory(category);
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		StoreEvents.OnGoodEquipped += onGoodEquipped;

		// The first equipped good found in category order becomes both the equipped and the
		// selected good.
		for(int i = 0, iMax = category.GoodItemIds.Count; i < iMax; ++i)
		{
			string itemId = category.GoodItemIds[i];
			if(StoreInventory.IsVirtualGoodEquipped(itemId))
			{
				equippedItemId = itemId;
				selectedItemId = itemId;
				break;
			}
		}
		// Runs silently because the ALREADY_* notifications that follow already cover the starting
		// item and the selection.
		ProvideStartingItem(false);
		NotifyAlreadyUnlocked(observers);
		NotifySelected(observers, EventType.ALREADY_SELECTED);
	}

	private string MatchToEntryInCategory(string suppliedId)
	{
		for(int i = 0, iMax = category.GoodItemIds.Count; i < iMax; ++i)
		{
			string entryId = category.GoodItemIds[i];
			if(entryId == suppliedId)
			{
				return entryId;
			}
		}
		return null;
	}

	private void NotifyAlreadyUnlocked(Observer observer)
	{
		for(int i = 0, iMax = category.GoodItemIds.Count; i < iMax; ++i)
		{
			string itemId = category.GoodItemIds[i];
			if(itemId == startingItemId || StoreInventory.GetItemBalance(itemId) > 0)
			{
				observer(EventType.ALREADY_UNLOCKED, itemId);
			}
		}
	}

	private void NotifySelected(Observer observer, EventType eventType)
	{
		if(selectedItemId != null)
		{
			observer(eventType, selectedItemId);
		}
	}

	private void ProvideStartingItem(bool notify)
	{
		// Can happen when this is called from the setter mid-game, and before we have any store content
		if(startingItemId != null)
		{
			string itemId = MatchToEntryInCategory(startingItemId);
			if(itemId != null)
			{
				bool alreadyGained = StoreInventory.GetItemBalance(itemId) > 0;
				if(!alreadyGained)
				{
					StoreInventory.GiveItem(itemId, 1);
					if(notify)
					{
						observers(EventType.NEWLY_UNLOCKED, itemId);
					}
				}
				if(selectedItemId == null)
				{
					selectedItemId = startingItemId;
					// A good granted just above is not equipped here. onGoodBalanceChanged equips
					// it when its balance change is reported, because equippedItemId is still null
					// and the good matches the selection.
					if (alreadyGained)
					{
						StoreInventory.EquipVirtualGood(selectedItemId);
					}
					
					if(notify)
					{
						observers(EventType.NEWLY_SELECTED, itemId);
					}
				}
			}
		}
	}
}
