/*
 * Tracks which items have market purchases under way by listening to Soomla store events, and
 * passes purchase starts, purchase stops and finished price refreshes to observers. An id is added
 * when its purchase starts. It is removed with a PURCHASE_STOPPING notice when the purchase
 * completes, is cancelled or is deferred, and an unexpected store error clears all ids. Observers
 * that subscribe while connected first receive the ids in progress and a PRICES_CAN_BE_QUERIED
 * notice.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;

public class cInAppPurchaseMonitor : cSoomlaMonitor
{
	public enum EventType
	{
		ALREADY_IN_PROGRESS,
		PURCHASE_STARTING,
		PURCHASE_STOPPING,
		PRICES_CAN_BE_QUERIED,
		PRICES_REFRESHED
	}

	public delegate void Observer(EventType eventType, string itemId);
	
	private Observer observers = delegate { };
	private List<string> inProgress = new List<string>();

	public void Subscribe(Observer observer)
	{
		if(connectedToStore)
		{
			for(int i = 0, iMax = inProgress.Count; i < iMax; ++i)
			{
				observer(EventType.ALREADY_IN_PROGRESS, inProgress[i]);
			}
			observer(EventType.PRICES_CAN_BE_QUERIED, null);
		}
		observers += observer;
	}
	
	public void Unsubscribe(Observer observer)
	{
		observers -= observer;
	}

	public List<string> KnownToBeInProgress
	{
		get { return inProgress; }
	}

	private void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
	{
		PurchaseStopping(pvi.ItemId);
	}
	
	private void onMarketPurchaseDeferred(PurchasableVirtualItem pvi, string payload)
	{
		PurchaseStopping(pvi.ItemId);
	}
	
	private void onMarketPurchase(
		PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		PurchaseStopping(pvi.ItemId);
	}

	private void onMarketPurchaseStarted(PurchasableVirtualItem pvi)
	{
		string itemId = pvi.ItemId;
		// Repeated start events for the same id are ignored, so each id appears once and observers
		// hear a single PURCHASE_STARTING.
		if(!inProgress.Contains(itemId))
		{
			inProgress.Add(itemId);
			observers(EventType.PURCHASE_STARTING, itemId);
		}
	}

	private void PurchaseStopping(string itemId)
	{
		if(inProgress.Contains(itemId))
		{
			inProgress.Remove(itemId);
			observers(EventType.PURCHASE_STOPPING, itemId);
		}
	}

	private void onUnexpectedStoreError(int errorCode)
	{
		// Could be better
		List<string> confirmedInProgress = inProgress;
		int count = confirmedInProgress.Count;
		if(count > 0)
		{
			// Swapped for a fresh list before notifying, so observers that read
			// KnownToBeInProgress during the callbacks already see it empty.
			inProgress = new List<string>();
			for(int i = 0; i < count; ++i)
			{
				observers(EventType.PURCHASE_STOPPING, confirmedInProgress[i]);
			}
		}
	}

	private void onMarketItemsRefreshFinished(List<MarketItem> marketItems)
	{
		observers(EventType.PRICES_REFRESHED, null);
	}

	protected override void ConnectToStore()
	{
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnMarketPurchaseDeferred += onMarketPurchaseDeferred;
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;

		observers(EventType.PRICES_CAN_BE_QUERIED, null);
	}
}
