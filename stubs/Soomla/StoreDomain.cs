// Stand-in for the Soomla Store SDK (Soomla, Soomla.Store): the catalogue types a game's IStoreAssets is built from
// (currencies, currency packs, goods, categories, purchase types). Balances live in PlayerPrefs (see Store.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla
{
	public abstract class SoomlaEntity<T>
	{
		public string Name;
		public string Description;
		protected string _id;
		public string ID { get { return _id; } }

		protected SoomlaEntity(string id, string name, string description) { _id = id; Name = name; Description = description; }
	}
}

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal) : base("Virtual item was not found when searching with " + lookupBy + "=" + lookupVal) {}
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId) : base("You tried to buy with itemId: " + itemId + " but you don't have enough funds to buy it.") {}
	}

	public class NotEnoughGoodsException : Exception
	{
		public NotEnoughGoodsException(string itemId) : base("You tried to use or equip " + itemId + " but you don't have any of it.") {}
	}

	public abstract class VirtualItem : Soomla.SoomlaEntity<VirtualItem>
	{
		protected VirtualItem(string name, string description, string itemId) : base(itemId, name, description) {}
		public string ItemId { get { return _id; } }

		// Give/Take return the balance after the change; notify raises the balance-changed event.
		public abstract int Give(int amount, bool notify = true);
		public abstract int Take(int amount, bool notify = true);
		public virtual int GetBalance() { return StoreInventory.Balance(ItemId); }
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) {}
		public override int Give(int amount, bool notify = true) { return StoreInventory.ChangeBalance(this, amount, notify); }
		public override int Take(int amount, bool notify = true) { return StoreInventory.ChangeBalance(this, -amount, notify); }
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			PurchaseType.AssociatedItem = this;
		}

		public virtual bool CanBuy() { return true; }
		public void Buy(string payload) { if (CanBuy()) PurchaseType.Buy(payload); }
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		// A pack has no balance of its own: giving it gives its currency.
		public override int GetBalance() { return 0; }
		public override int Give(int amount, bool notify = true) { return StoreInfo.GetItemByItemId(CurrencyItemId).Give(CurrencyAmount * amount, notify); }
		public override int Take(int amount, bool notify = true) { return StoreInfo.GetItemByItemId(CurrencyItemId).Take(CurrencyAmount * amount, notify); }
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {}
		public override int Give(int amount, bool notify = true) { return StoreInventory.ChangeBalance(this, amount, notify); }
		public override int Take(int amount, bool notify = true) { return StoreInventory.ChangeBalance(this, -amount, notify); }
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {}
	}

	// Owned once: balance is 0 or 1.
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {}

		public override bool CanBuy() { return GetBalance() < 1; }
		public override int Give(int amount, bool notify = true) { return GetBalance() < 1 && amount > 0 ? base.Give(1, notify) : GetBalance(); }
		public override int Take(int amount, bool notify = true) { return GetBalance() > 0 && amount > 0 ? base.Take(1, notify) : GetBalance(); }
	}

	public class EquippableVG : LifetimeVG
	{
		public enum EquippingModel { LOCAL, CATEGORY, GLOBAL }
		public EquippingModel Equipping;

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			Equipping = equippingModel;
		}

		public override int Take(int amount, bool notify = true)
		{
			int balance = base.Take(amount, notify);
			if (balance == 0 && StoreInventory.IsVirtualGoodEquipped(ItemId)) StoreInventory.UnEquipVirtualGood(ItemId);
			return balance;
		}
	}

	/// <summary>
	/// Here an upgrade only stores the three ids: giving or taking it changes just its own 0-or-1
	/// balance, as for any LifetimeVG, and CanBuy never looks at PrevItemId. In Soomla, giving an
	/// upgrade also makes it the current upgrade of the good named by GoodItemId, taking it falls
	/// back to the previous level, and it can be bought only when the previous level is the current
	/// one.
	/// </summary>
	public class UpgradeVG : LifetimeVG
	{
		public string GoodItemId, NextItemId, PrevItemId;

		public UpgradeVG(string goodItemId, string nextItemId, string prevItemId, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			GoodItemId = goodItemId; NextItemId = nextItemId; PrevItemId = prevItemId;
		}
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds) { Name = name; GoodItemIds = goodItemIds; }
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		// Filled when the market items' details are refreshed.
		public string MarketPriceAndCurrency = "";
		public string MarketCurrencyCode = "";

		public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
	}

	public abstract class PurchaseType
	{
		public PurchasableVirtualItem AssociatedItem;
		public abstract void Buy(string payload);
	}

	// Paid with real money through the market: the market here never charges (see SoomlaStore).
	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }
		public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }

		public override void Buy(string payload)
		{
			StoreEvents.OnItemPurchaseStarted(AssociatedItem);
			SoomlaStore.BuyMarketItem(AssociatedItem, payload);
		}
	}

	// Paid with an amount of another virtual item (usually a currency).
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }

		public override void Buy(string payload)
		{
			StoreEvents.OnItemPurchaseStarted(AssociatedItem);
			VirtualItem target = StoreInfo.GetItemByItemId(TargetItemId);
			if (target.GetBalance() < Amount) throw new InsufficientFundsException(TargetItemId);
			target.Take(Amount);
			AssociatedItem.Give(1);
			StoreEvents.OnItemPurchased(AssociatedItem, payload);
		}
	}
}
