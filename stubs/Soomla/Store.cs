// Stand-in for the Soomla Store SDK (Soomla.Store): a real local virtual economy. SoomlaStore.Initialize reads the
// game's IStoreAssets into StoreInfo; StoreInventory keeps balances and equipped goods in PlayerPrefs and raises
// StoreEvents as Soomla does. Virtual-currency purchases take the price and give the item. The market (real money)
// never charges: a market purchase is started, then answered cancelled a moment later; restore finds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
	public static class SoomlaStore
	{
		public static bool Initialized { get; private set; }

		/// <summary>For tests only: when true, a market purchase answers paid. Off by default; nothing in the game or host sets it.</summary>
		public static bool TestMarketAnswer;

		public static bool Initialize(IStoreAssets storeAssets)
		{
			if (Initialized)
			{
				StoreEvents.OnUnexpectedStoreError(0);
				Debug.LogError("SOOMLA SoomlaStore: SoomlaStore is already initialized. You can't initialize it twice!");
				return false;
			}
			StoreEvents.Initialize();
			StoreInfo.SetStoreAssets(storeAssets);
			Initialized = true;
			// Billing is always reported as supported, where the real store reports whether
			// billing works on the device.
			StoreEvents.OnBillingSupported();
			StoreEvents.OnSoomlaStoreInitialized();
			RefreshMarketItemsDetails();
			return true;
		}

		/// <summary>For tests only: forgets the initialisation and the catalogue, as a fresh start of the app would.</summary>
		public static void TestReset() { Initialized = false; StoreInfo.SetStoreAssets(null); }

		static SoomlaStore() { Engine.Resetting += TestReset; }

		// The market's details of each real-money item: its catalogue price in US dollars.
		public static void RefreshMarketItemsDetails()
		{
			StoreEvents.OnMarketItemsRefreshStarted();
			List<MarketItem> items = new List<MarketItem>();
			foreach (PurchasableVirtualItem pvi in StoreInfo.Purchasables())
			{
				PurchaseWithMarket pwm = pvi.PurchaseType as PurchaseWithMarket;
				if (pwm == null) continue;
				// The price is the catalogue Price shown in US dollars, with no market query: a
				// Price of 0.99 gives "$0.99". The real store gives the player's local price and
				// currency.
				pwm.MarketItem.MarketPriceAndCurrency = "$" + pwm.MarketItem.Price.ToString("0.00", CultureInfo.InvariantCulture);
				pwm.MarketItem.MarketCurrencyCode = "USD";
				items.Add(pwm.MarketItem);
			}
			StoreEvents.OnMarketItemsRefreshFinished(items);
		}

		public static void RestoreTransactions()
		{
			StoreEvents.OnRestoreTransactionsStarted();
			// Restore finds nothing but still finishes with success 30 frames later, where the
			// real store asks the market for past purchases.
			StoreEvents.Later(() => StoreEvents.OnRestoreTransactionsFinished(true));
		}

		// Nothing is held open: every market purchase is answered on its own.
		public static void CancelTransactions() {}

		internal static void BuyMarketItem(PurchasableVirtualItem pvi, string payload)
		{
			StoreEvents.OnMarketPurchaseStarted(pvi);
			StoreEvents.Later(() =>
			{
				if (!TestMarketAnswer)
				{
					StoreEvents.OnMarketPurchaseCancelled(pvi);
					return;
				}
				StoreEvents.OnMarketPurchase(pvi, payload, new Dictionary<string, string>());
				pvi.Give(1);
				StoreEvents.OnItemPurchased(pvi, payload);
			});
		}
	}

	public static class StoreInfo
	{
		public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();
		public static List<VirtualGood> Goods = new List<VirtualGood>();
		public static List<VirtualCurrencyPack> CurrencyPacks = new List<VirtualCurrencyPack>();
		public static List<VirtualCategory> Categories = new List<VirtualCategory>();
		static Dictionary<string, VirtualItem> s_Items = new Dictionary<string, VirtualItem>();
		static Dictionary<string, VirtualCategory> s_GoodsCategories = new Dictionary<string, VirtualCategory>();

		internal static void SetStoreAssets(IStoreAssets assets)
		{
			Currencies = new List<VirtualCurrency>(assets != null ? assets.GetCurrencies() : new VirtualCurrency[0]);
			Goods = new List<VirtualGood>(assets != null ? assets.GetGoods() : new VirtualGood[0]);
			CurrencyPacks = new List<VirtualCurrencyPack>(assets != null ? assets.GetCurrencyPacks() : new VirtualCurrencyPack[0]);
			Categories = new List<VirtualCategory>(assets != null ? assets.GetCategories() : new VirtualCategory[0]);
			s_Items.Clear();
			s_GoodsCategories.Clear();
			foreach (VirtualItem item in Currencies) s_Items[item.ItemId] = item;
			foreach (VirtualItem item in Purchasables()) s_Items[item.ItemId] = item;
			foreach (VirtualCategory category in Categories)
				foreach (string goodItemId in category.GoodItemIds) s_GoodsCategories[goodItemId] = category;
		}

		internal static IEnumerable<PurchasableVirtualItem> Purchasables()
		{
			foreach (VirtualGood good in Goods) yield return good;
			foreach (VirtualCurrencyPack pack in CurrencyPacks) yield return pack;
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (itemId != null && s_Items.TryGetValue(itemId, out item)) return item;
			throw new VirtualItemNotFoundException("ItemId", itemId);
		}

		public static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
		{
			VirtualCategory category;
			if (goodItemId != null && s_GoodsCategories.TryGetValue(goodItemId, out category)) return category;
			throw new VirtualItemNotFoundException("GoodItemId", goodItemId);
		}
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId, string payload = "")
		{
			PurchasableVirtualItem pvi = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
			if (pvi == null) throw new VirtualItemNotFoundException("ItemId", itemId);
			pvi.Buy(payload);
		}

		public static int GetItemBalance(string itemId) { return StoreInfo.GetItemByItemId(itemId).GetBalance(); }
		public static void GiveItem(string itemId, int amount) { StoreInfo.GetItemByItemId(itemId).Give(amount); }
		public static void TakeItem(string itemId, int amount) { StoreInfo.GetItemByItemId(itemId).Take(amount); }

		public static bool IsVirtualGoodEquipped(string goodItemId)
		{
			return PlayerPrefs.GetInt(EquippedKey((EquippableVG)StoreInfo.GetItemByItemId(goodItemId)), 0) == 1;
		}

		// Equipping one good of the CATEGORY model unequips the others of its category (GLOBAL: every other good).
		public static void EquipVirtualGood(string goodItemId)
		{
			EquippableVG good = (EquippableVG)StoreInfo.GetItemByItemId(goodItemId);
			if (good.GetBalance() < 1) throw new NotEnoughGoodsException(goodItemId);
			List<string> others = new List<string>();
			if (good.Equipping == EquippableVG.EquippingModel.CATEGORY) others.AddRange(StoreInfo.GetCategoryForVirtualGood(goodItemId).GoodItemIds);
			else if (good.Equipping == EquippableVG.EquippingModel.GLOBAL) foreach (VirtualGood vg in StoreInfo.Goods) others.Add(vg.ItemId);
			foreach (string id in others)
			{
				VirtualItem other;
				try { other = StoreInfo.GetItemByItemId(id); } catch (VirtualItemNotFoundException) { continue; }
				if (other != good && other is EquippableVG && IsVirtualGoodEquipped(id)) UnEquipVirtualGood(id);
			}
			SetEquipped(good, true);
			StoreEvents.OnGoodEquipped(good);
		}

		public static void UnEquipVirtualGood(string goodItemId)
		{
			EquippableVG good = (EquippableVG)StoreInfo.GetItemByItemId(goodItemId);
			SetEquipped(good, false);
			StoreEvents.OnGoodUnEquipped(good);
		}

		/// <summary>
		/// Balances sit in PlayerPrefs under these plain keys, where the real Soomla keeps them in
		/// its own storage.
		/// </summary>
		static string BalanceKey(string itemId) { return "soomla.balance." + itemId; }
		static string EquippedKey(VirtualItem good) { return "soomla.equipped." + good.ItemId; }
		static void SetEquipped(EquippableVG good, bool equipped) { PlayerPrefs.SetInt(EquippedKey(good), equipped ? 1 : 0); PlayerPrefs.Save(); }

		internal static int Balance(string itemId) { return PlayerPrefs.GetInt(BalanceKey(itemId), 0); }

		// Adds delta (negative takes; a balance never goes below 0) and raises the balance-changed event.
		internal static int ChangeBalance(VirtualItem item, int delta, bool notify)
		{
			int old = Balance(item.ItemId);
			int balance = Math.Max(0, old + delta);
			PlayerPrefs.SetInt(BalanceKey(item.ItemId), balance);
			PlayerPrefs.Save();
			if (notify)
			{
				if (item is VirtualCurrency) StoreEvents.OnCurrencyBalanceChanged((VirtualCurrency)item, balance, balance - old);
				else if (item is VirtualGood) StoreEvents.OnGoodBalanceChanged((VirtualGood)item, balance, balance - old);
			}
			return balance;
		}
	}

	// Soomla's event hub: a GameObject "StoreEvents" (kept across scenes) whose static delegates the game subscribes to.
	public class StoreEvents : MonoBehaviour
	{
		static StoreEvents s_Instance;

		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate {};
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate {};
		public static Action<EquippableVG> OnGoodEquipped = delegate {};
		public static Action<EquippableVG> OnGoodUnEquipped = delegate {};
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade = delegate {};
		public static Action OnBillingSupported = delegate {};
		public static Action OnBillingNotSupported = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate {};
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate {};
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate {};
		public static Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred = delegate {};
		public static Action<int> OnUnexpectedStoreError = delegate {};
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate {};
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate {};
		public static Action OnRestoreTransactionsStarted = delegate {};
		public static Action<bool> OnRestoreTransactionsFinished = delegate {};
		public static Action OnMarketItemsRefreshStarted = delegate {};
		public static Action<string> OnMarketItemsRefreshFailed = delegate {};
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate {};
		public static Action OnSoomlaStoreInitialized = delegate {};
		public static Action OnIabServiceStarted = delegate {};
		public static Action OnIabServiceStopped = delegate {};

		public static void Initialize()
		{
			if (s_Instance != null) return;
			GameObject go = new GameObject("StoreEvents");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<StoreEvents>();
		}

		// The market answers asynchronously: run the answer half a second (30 frames) later.
		internal static void Later(Action answer)
		{
			if (s_Instance == null) answer();
			else s_Instance.StartCoroutine(AfterFrames(30, answer));
		}

		static IEnumerator AfterFrames(int frames, Action answer)
		{
			for (int i = 0; i < frames; i++) yield return null;
			answer();
		}
	}
}
