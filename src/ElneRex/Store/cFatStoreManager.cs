/*
 * Unity component that sets up the Soomla store at startup and gives the rest of the game one
 * place to query and change the store. Awake puts itself and the currency, category and item
 * monitors on Main, subscribes to purchase events, and builds name-to-index lookups for the icon
 * lists. Start initialises the store and then listens for reachability changes. Price refreshes
 * and purchases are gated by two flags that outside code sets through
 * SetMarketItemRefreshInProgress and MarketItemsHaveBeenRefreshed. The remaining methods read
 * names, costs and balances from StoreInfo and StoreInventory, and announce restores and free
 * grants through static events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Soomla;
using Soomla.Store;
using Soomla.Profile;
using Facebook.Unity;

namespace ElneRex.Store
{
	public class cFatStoreManager : MonoBehaviour
	{
		/// <summary>
		/// Set from outside through SoomlaHasBeenInitialised; this class only reports it back.
		/// </summary>
		private bool m_SoomlaInitialised;
		private bool m_UseSoomlaProfile;
		/// <summary>
		/// False until SetMarketItemRefreshInProgress(false) is called, and RefreshMarketDetails
		/// clears it after issuing a request, so each call of that setter allows at most one
		/// request.
		/// </summary>
		bool m_ReadyForMarketItemRefreshRequest;
		/// <summary>
		/// Set only by MarketItemsHaveBeenRefreshed and never cleared; StartPurchaseAttempt refuses
		/// purchases while it is false.
		/// </summary>
		bool m_HasRefreshedStoreMarketPrices;

		public enum eCurrencyIconSizes
		{
			CURRENCY_ICON_SMALL, //will be used in shop icons
			CURRENCY_ICON_MEDIUM, //will be used in shop icons
			CURRENCY_ICON_LARGE, //will be used in shop icons
		}
		public List<cCurrencyIcons>			m_CurrencyIcons = new List<cCurrencyIcons>();
		public Dictionary<string, int>		m_CurrencyIconLookup = new Dictionary<string, int>();

		public List<cIAPIcons>				m_IAPIcons = new List<cIAPIcons>();
		public Dictionary<string, int>		m_IAPIconLookup = new Dictionary<string, int>();

		private int m_EconomySaveStructureVersion;

		void Awake()
		{
			Main.FatStoreManager = this;

			Main.InAppPurchasing = new cInAppPurchaseMonitor();

			Main.Coins = new cCurrencyDealer("currency_coins");
			Main.LockerKeys = new cBoundedCurrencyDealer("currency_lcoker_keys", 3);

			Main.Characters = new cSingleSelectionCategory(FatStore.CHARACTERS_CATEGORY);
			Main.NoAds = new cSimpleStoreItem("remove_adverts_01");

			Main.InAppPurchasing.Subscribe(onInAppPurchaseEvent);

			// Maps each name to the list index of its first entry. The index advances for
			// duplicates too, so later entries keep their true positions: names [coins, gems,
			// coins] give coins→0 and gems→1.
			int index = 0;
			foreach(cCurrencyIcons u in m_CurrencyIcons)
			{
				if(!m_CurrencyIconLookup.ContainsKey(u.GetCurrencyName()))
					m_CurrencyIconLookup.Add(u.GetCurrencyName(), index);
				++index;
			}

			index = 0;
			foreach(cIAPIcons u in m_IAPIcons)
			{
				if(!m_IAPIconLookup.ContainsKey(u.GetSoomlaID()))
					m_IAPIconLookup.Add(u.GetSoomlaID(), index);
				++index;
			}
		}

		void Start ()
		{
			SetupStore();
			// Subscribed after SetupStore, so no refresh request can be made before
			// SoomlaStore.Initialize has been called here.
			RalsaTro.OnReachabilityChanged += this.RefreshMarketDetails;
		}

		// If we're online, request market item price information.
		void RefreshMarketDetails(RalsaTro.eOnlineStatus status, bool bWasOffline)
		{
			// Any status other than ONLINE_STATUS_NONE counts as online. A request is skipped once
			// prices are known, or while the previous request has not been released by
			// SetMarketItemRefreshInProgress(false).
			if(status != RalsaTro.eOnlineStatus.ONLINE_STATUS_NONE && !m_HasRefreshedStoreMarketPrices && m_ReadyForMarketItemRefreshRequest)
			{
				try
				{
					SoomlaStore.RefreshMarketItemsDetails();
					// Cleared only after the call returns, so a request that throws leaves the
					// flag set and the next reachability change retries.
					m_ReadyForMarketItemRefreshRequest = false;
				}
				catch(Exception ex)
				{
					Debug.LogException(ex);
				}
			}
		}

		public void SetMarketItemRefreshInProgress(bool inProgress)
		{
			m_ReadyForMarketItemRefreshRequest = !inProgress;
		}

		public void MarketItemsHaveBeenRefreshed()
		{
			m_HasRefreshedStoreMarketPrices = true;
		}

		/// <summary>
		/// Each icon getter returns null for a currency name that is not in the lookup.
		/// </summary>
		public Texture2D GetCurrencyIcon(string currencyName, eCurrencyIconSizes iconSize)
		{
			if(m_CurrencyIconLookup.ContainsKey(currencyName))
				return m_CurrencyIcons[m_CurrencyIconLookup[currencyName]].GetCurrencyIcon(iconSize);

			return null;
		}

		public Texture2D GetCurrencyIconSmall(string currencyName)
		{
			if(m_CurrencyIconLookup.ContainsKey(currencyName))
				return m_CurrencyIcons[m_CurrencyIconLookup[currencyName]].GetIconSmall();

			return null;
		}

		public Texture2D GetCurrencyIconMedium(string currencyName)
		{
			if(m_CurrencyIconLookup.ContainsKey(currencyName))
				return m_CurrencyIcons[m_CurrencyIconLookup[currencyName]].GetIconMedium();

			return null;
		}

		public Texture2D GetCurrencyIconLarge(string currencyName)
		{
			if(m_CurrencyIconLookup.ContainsKey(currencyName))
				return m_CurrencyIcons[m_CurrencyIconLookup[currencyName]].GetIconLarge();

			return null;
		}

		public Texture2D GetIAPIcon(string soomlaId)
		{
			if(m_IAPIconLookup.ContainsKey(soomlaId))
				return m_IAPIcons[m_IAPIconLookup[soomlaId]].GetTexture();

			return null;
		}

		public void GetIAPIcon(string soomlaId, out Texture2D tex)
		{
			if(m_IAPIconLookup.ContainsKey(soomlaId))
				m_IAPIcons[m_IAPIconLookup[soomlaId]].GetTexture(out tex);
			else
				tex = null;
		}
		
		/// <summary>
		/// Returns an empty string for a null or empty id, or when StoreInfo returns null. With
		/// translate set, the item's Name is used as the localisation term and the method returns
		/// whatever TryGetTranslation writes out.
		/// </summary>
		public string GetItemName(string soomlaItemID, bool translate = false)
		{
			if(string.IsNullOrEmpty(soomlaItemID))
				return string.Empty;
			
			VirtualItem item = StoreInfo.GetItemByItemId(soomlaItemID);
			if(item == null) return string.Empty;

			if(translate)
			{
				string translated = string.Empty;
				I2.Loc.LocalizationManager.TryGetTranslation (item.Name, out translated);
				return translated;
			}
			
			return item.Name;
		}
		
		public string GetItemDescription(string soomlaItemID, bool translate = false)
		{
			if(string.IsNullOrEmpty(soomlaItemID))
				return string.Empty;
			
			VirtualItem item = StoreInfo.GetItemByItemId(soomlaItemID);
			if(item == null) return string.Empty;
			
			if(translate)
			{
				string translated = string.Empty;
				I2.Loc.LocalizationManager.TryGetTranslation (item.Description, out translated);
				return translated;
			}
			
			return item.Description;
		}
		
		/// <summary>
		/// Returns the id of the virtual item that pays for this item, or an empty string for
		/// market items and for ids that are not purchasable.
		/// </summary>
		public string GetItemCurrencyID(string soomlaItemID)
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(soomlaItemID) as PurchasableVirtualItem;
			if(item == null) return string.Empty;
			if(item.PurchaseType is PurchaseWithMarket) return string.Empty;

			return (item.PurchaseType as PurchaseWithVirtualItem).TargetItemId;
		}

		public virtual string GetItemCost(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if(item == null) return string.Empty;

			if(item.PurchaseType is PurchaseWithMarket)
			{
				if (giveMarketItemsForFree()) 
				{
					return I2.Loc.ScriptLocalization.UI_General.FreeIAP;
				}

				// The key is "RealMoney_", then the item id, then the line terminator that
				// AppendLine adds; saved prices are found only if this exact form is kept.
				StringBuilder keyBuilder = new StringBuilder();
				keyBuilder.Append("RealMoney_").AppendLine(itemId);

				string value = (item.PurchaseType as PurchaseWithMarket).MarketItem.MarketPriceAndCurrency;

				// MarketItem.MarketPriceAndCurrency might be
				// blank so try and record the MarketPriceAndCurrency in persistent
				// storage so we can use that instead.
				if (string.IsNullOrEmpty(value)) 
				{
					// When there is no live price, falls back to the last saved price, or to "N/A"
					// if none was saved.
					if(PlayerPrefs.HasKey(keyBuilder.ToString()))
						return PlayerPrefs.GetString(keyBuilder.ToString());
					else
						return "N/A";
				}
				else if (!PlayerPrefs.HasKey(keyBuilder.ToString()))
				{
					PlayerPrefs.SetString(keyBuilder.ToString(), value);
					PlayerPrefs.Save();
				}

				// Rewrites the saved price whenever the market reports a different string, so the
				// fallback follows the latest known price.
				if(string.Compare(PlayerPrefs.GetString(keyBuilder.ToString()), value) != 0)
				{
					PlayerPrefs.SetString(keyBuilder.ToString(), value);
					PlayerPrefs.Save();
				}

				return value;
			}
			else if (item.PurchaseType is PurchaseWithVirtualItem)
			{
				// Formatted with the current culture, so 1500 shows as 1,500 under an English
				// culture.
				return (item.PurchaseType as PurchaseWithVirtualItem).Amount.ToString("#,##0");
			}
			return string.Empty;
		}

		/// <summary>
		/// Checked by GetItemCost and StartPurchaseAttempt. When it is true, market items are
		/// labelled free and granted through StoreInventory.GiveItem instead of being bought.
		/// </summary>
		private bool giveMarketItemsForFree()
		{
			return false;
		}

		/// <summary>
		/// Numeric counterpart of GetItemCost: the market price for real-money items, the currency
		/// amount for virtual-priced items, and 0.0 for unknown or non-purchasable ids.
		/// </summary>
		public virtual double GetItemCostAsDouble(string itemId)
		{
			PurchasableVirtualItem item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if(item == null) return 0.0;
			
			if(item.PurchaseType is PurchaseWithMarket)
			{
				return (item.PurchaseType as PurchaseWithMarket).MarketItem.Price;
			}
			else if (item.PurchaseType is PurchaseWithVirtualItem)
			{
				return (item.PurchaseType as PurchaseWithVirtualItem).Amount;
			}
			return 0.0;
		}

		/// <summary>
		/// True only when the item is purchasable and its purchase type is PurchaseWithMarket; null
		/// and non-purchasable items give false.
		/// </summary>
		public bool IsRealMoneyPurchase(VirtualItem item)
		{
			PurchasableVirtualItem pvItem = item as PurchasableVirtualItem;
			if(pvItem == null) return false;

			if(pvItem.PurchaseType is PurchaseWithMarket) 
			{
				return true;
			}

			if(pvItem.PurchaseType is PurchaseWithVirtualItem)
			{
				return false;
			}

			return false;
		}

		public bool IsRealMoneyPurchase(string itemId)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			if(item == null) return false;

			PurchasableVirtualItem pvItem = item as PurchasableVirtualItem;
			if(pvItem == null) return false;

			if(pvItem.PurchaseType is PurchaseWithMarket) 
			{
				return true;
			}

			if(pvItem.PurchaseType is PurchaseWithVirtualItem)
			{
				return false;
			}

			return false;
		}

		private void SetupStore()
		{
			StoreEventHandler storeEventHandler = new StoreEventHandler ();

			FatStore store = new FatStore();

			// Kept so that GetEconomySaveStructureVersion can report the version of the store
			// definition this session was initialised with.
			m_EconomySaveStructureVersion = store.GetVersion();

			SoomlaStore.Initialize(store);


			// Check whether we should use Soomla::Profile (if its events component is present in the scene).
			ProfileEvents profileEvents = GameObject.FindObjectOfType<ProfileEvents>();
			
			if(profileEvents != null) 
			{
				m_UseSoomlaProfile = true;
				SoomlaProfile.Initialize();
			}
		}

		public int GetEconomySaveStructureVersion()
		{
			return m_EconomySaveStructureVersion;
		}

		public void SoomlaHasBeenInitialised()
		{
			m_SoomlaInitialised = true;
		}

		public bool HasSoomlaBeenInitialised()
		{
			return m_SoomlaInitialised;
		}

		public bool UsingProfileComponent()
		{
			return m_UseSoomlaProfile;
		}

		/// <summary>
		/// Closes the in-progress page only when the stopped purchase matches the id that
		/// StartPurchaseAttempt last recorded; a stop for any other item leaves the page up.
		/// </summary>
		private void onInAppPurchaseEvent(cInAppPurchaseMonitor.EventType eventType, string itemId)
		{
			if(cInAppPurchaseMonitor.EventType.PURCHASE_STOPPING == eventType)
			{
				if(Main.UIManager.IsPageActive(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN))
				{
					if(itemId == m_PurchaseAttemptItemId)
					{
						Main.UIManager.HidePage (cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
					}
				}
			}
		}

		private string m_PurchaseAttemptItemId = string.Empty;

		public void StartPurchaseAttempt(string itemId)
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);

			// Recorded first; onInAppPurchaseEvent compares stop events against this id.
			m_PurchaseAttemptItemId = itemId;

			// Don't allow another purchase attempt if there's already one for a given LifetimeVG good.
			if(item is LifetimeVG)
			{
				if(GetItemBalance(itemId) > 0) return;
			}

			bool should_show_popup = IsRealMoneyPurchase(item);

			if (should_show_popup && giveMarketItemsForFree()) {
				// Give the item for free and stop here.
				StoreInventory.GiveItem (itemId, 1);
			} else {
				// Until MarketItemsHaveBeenRefreshed has been called, every purchase request,
				// virtual-currency ones included, returns here with no feedback.
				if (!m_HasRefreshedStoreMarketPrices)
					return;

				// A virtual-currency purchase the player cannot afford throws
				// InsufficientFundsException, which is swallowed, so nothing happens;
				// CanAffordItem can be checked beforehand.
				try 
				{
					StoreInventory.BuyItem (itemId);
					// The page is shown only after BuyItem returns without throwing, and never a
					// second time.
					if (should_show_popup && !Main.UIManager.IsPageActive (cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN))
						Main.UIManager.ShowPage (cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
				} 
				catch (InsufficientFundsException) 
				{
				}
			}
		}

		public void RestorePurchases()
		{
			// Listeners hear that the restore has started before the request is sent;
			// RestorePurchasesComplete raises the matching end event.
			OnStartMarketRestore.Invoke();
			SoomlaStore.RestoreTransactions();
		}

		public void CancelPurchases()
		{
			SoomlaStore.CancelTransactions();
		}

		public void RestorePurchasesComplete(bool status)
		{
			OnEndMarketRestore.Invoke();
		}

		// Give for free but update the UI.
		private void GiveCurrencyForFree(string currencyId, int amount, string why)
		{
			StoreInventory.GiveItem(currencyId, amount);
			OnGiveCurrencyForFree.Invoke(currencyId, amount, why);
		}
		
		public void GiveItemForFree(VirtualItem item, int amount, string why, bool bSilent = false)
		{
			if(item != null)
			{
				// This is an exact type test: only items whose runtime type is VirtualCurrency go
				// through GiveCurrencyForFree and its event, and every other type raises
				// OnGiveItemForFree.
				if(item.GetType() == typeof(VirtualCurrency))
				{
					GiveCurrencyForFree(item.ItemId, amount, why);
				}
				else
				{
					StoreInventory.GiveItem(item.ItemId, amount);
					OnGiveItemForFree.Invoke(item.ItemId, why, bSilent);
				}
			}
		}
		
		public void GiveItemForFree(string itemId, int amount, string why, bool bSilent = false)
		{
			// Ids the store does not know are logged and ignored instead of letting
			// VirtualItemNotFoundException propagate.
			try
			{
				VirtualItem item = StoreInfo.GetItemByItemId(itemId);
				GiveItemForFree(item, amount, why, bSilent);
			}
			catch(VirtualItemNotFoundException)
			{
				Debug.Log ("GiveItemForFree : virtual item '" + itemId + "' not found in store");
			}
		}
		
		public void TakeItem(VirtualGood item, int amount = 1, string why = "")
		{
			if(item != null)
			{
				StoreInventory.TakeItem(item.ItemId, amount);
			}
		}
		
		public void TakeItem(string itemId, int amount = 1, string why = "")
		{
			VirtualItem item = StoreInfo.GetItemByItemId(itemId);
			if(item != null)
			{
				StoreInventory.TakeItem(itemId, amount);
			}
		}
		
		public bool CanAffordItem(VirtualGood vg)
		{
			if(vg.PurchaseType is PurchaseWithMarket) return true;

			// Non-market goods are treated as priced in a virtual item. For a cost of 250 in the
			// target currency, a balance of 200 gives false and a balance of 250 gives true.
			int cost = (vg.PurchaseType as PurchaseWithVirtualItem).Amount;

			// Item is free. Always allow purchase.
			if(cost == 0) return true;

			string targetItemId = (vg.PurchaseType as PurchaseWithVirtualItem).TargetItemId;
			
			int balance = GetItemBalance (targetItemId);

			if(balance >= cost)
			{
				return true;
			}
			return false;
		}
		
		public bool CanAffordItem(VirtualCurrencyPack cp)
		{
			// Market items with IAP.
			return true;
		}

		public bool CanAffordItem(string currencyId, int amountNeeded)
		{
			int balance = GetItemBalance (currencyId);
			if(balance >= amountNeeded)
			{
				return true;
			}
			return false;
		}
		
		public int GetItemBalance(VirtualGood vg)
		{
			if(vg != null)
			{
				return GetItemBalance(vg.ItemId);

			}
			else
			{
				return 0;
			}
		}
		
		public int GetItemBalance(string itemId)
		{
			return StoreInventory.GetItemBalance(itemId);
		}

		/// <summary>
		/// Initialised to empty delegates so Invoke can be called when no one has subscribed.
		/// </summary>
		public static Action OnStartMarketRestore 			= delegate {};
		public static Action OnEndMarketRestore 			= delegate {};

		public static Action<string, int, string> OnGiveCurrencyForFree = delegate {};
		public static Action<string, string, bool> OnGiveItemForFree = delegate {};
	}
}
