/*
 * Tracks whether the player owns one store good by watching its balance changes, and tells
 * observers when ownership is gained or lost. Observers present when the store connects, or
 * subscribing afterwards, hear ALREADY_GAINED if the good is already owned.
 */
using Soomla.Store;

public class cSimpleStoreItem : cSoomlaMonitor
{
	public enum EventType
	{
		ALREADY_GAINED,
		NEWLY_GAINED,
		NEWLY_LOST,
	}
	
	public delegate void Observer(EventType eventType);
	
	private readonly string itemID;
	private bool owned;

	private Observer observers = delegate { };

	public cSimpleStoreItem(string itemID)
	{
		this.itemID = itemID;
	}

	public void Subscribe(Observer observer)
	{
		if(connectedToStore)
		{
			NotifyAlreadyOwned(observer);
		}
		observers += observer;
	}
	
	public void Unsubscribe(Observer observer)
	{
		observers -= observer;
	}

	public bool Owned
	{
		get { return owned; }
	}

	private void onGoodBalanceChanged(
		VirtualGood vg, int balance, int amountAdded)
	{
		if(vg.ItemId == itemID)
		{
			// The previous balance is balance minus amountAdded. A balance of 1 after adding 1 was
			// 0, which gives NEWLY_GAINED; a balance of 0 after adding -1 was 1, which gives
			// NEWLY_LOST.
			bool wasAbove0 = (balance > amountAdded);
			bool isAbove0 = (balance > 0);
			owned = isAbove0;
			if(!wasAbove0 && isAbove0)
			{
				observers(EventType.NEWLY_GAINED);
			}
			else if(wasAbove0 && !isAbove0)
			{
				observers(EventType.NEWLY_LOST);
			}
		}
	}

	protected override void ConnectToStore()
	{
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		owned = StoreInventory.GetItemBalance(itemID) > 0;
		NotifyAlreadyOwned(observers);
	}

	private void NotifyAlreadyOwned(Observer observer)
	{
		if(owned)
		{
			observer(EventType.ALREADY_GAINED);
		}
	}
}
