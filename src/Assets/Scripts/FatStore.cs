using System.Collections.Generic;
using Soomla.Store;

namespace ElneRex.Store {
	
	/// <summary>
	/// Supplies the currencies, goods, packs and categories that SOOMLA loads at initialisation.
	/// Only items returned by the Get methods below are registered as such.
	/// </summary>
	public class FatStore : IStoreAssets {
		
		// VERSION OF THIS ASSET SCHEMA
		public int GetVersion() {
			// Raise this whenever any definition in this class changes, so the store replaces the
			// asset data it kept from an earlier run.
			return 15;
		}
		
		/// <summary>
		/// Gets the currencies that should be added to the SOOMLA store.
		/// </summary>
		/// <returns>The currencies.</returns>
		public VirtualCurrency[] GetCurrencies(){
			return new VirtualCurrency[]{COINS_CURRENCY, LOCKER_KEYS_CURRENCY, GIVEN_STARTING_COINS_CURRENCY};
		}
		
		/// <summary>
		/// Gets the goods that should be added to the SOOMLA store.
		/// </summary>
		/// <returns>The goods.</returns>
		public VirtualGood[] GetGoods(){
			return new VirtualGood[]{REMOVE_ADVERTS_01_GOOD, DEAL_PACK_COIN_DOUBLER_GOOD, CHARACTER_TEMPLATE};
		}
		
		/// <summary>
		/// Gets the currency packs that should be added to the SOOMLA store.
		/// </summary>
		/// <returns>The currency packs.</returns>
		public VirtualCurrencyPack[] GetCurrencyPacks(){
			return new VirtualCurrencyPack[]{COIN_PACK_SMALL_GOOD, COIN_PACK_MEDIUM_GOOD, COIN_PACK_LARGE_GOOD, COIN_PACK_HUGE_GOOD, COIN_PACK_HUMONGOUS_GOOD};
		}
		
		/// <summary>
		/// Gets the categories that should be added to the SOOMLA store.
		/// </summary>
		/// <returns>The categories.</returns>
		public VirtualCategory[] GetCategories(){
			return new VirtualCategory[]{DEALS_CATEGORY, DOORS_CATEGORY, ADVERTS_CATEGORY, CHARACTERS_CATEGORY, COINPACKS_CATEGORY};
		}
		

		// CURRENCY
		public const string COINS_CURRENCY_ITEM_ID	= "currency_coins";
		/// <summary>
		/// Item IDs key the saved balances, so changing an existing ID leaves a player's earlier
		/// balance under the old key. The door good below names this currency by a literal string,
		/// which must stay identical to this value.
		/// </summary>
		public const string LOCKER_KEYS_CURRENCY_ITEM_ID	= "currency_lcoker_keys";
		public const string GIVEN_STARTING_COINS_CURRENCY_ITEM_ID	= "currency_coins_starting";
		
		public static VirtualCurrency COINS_CURRENCY = new VirtualCurrency (
			"Coins",
			"",
			COINS_CURRENCY_ITEM_ID
		);

		public static VirtualCurrency LOCKER_KEYS_CURRENCY = new VirtualCurrency (
			"Locker Keys",
			"",
			LOCKER_KEYS_CURRENCY_ITEM_ID
		);
		
		public static VirtualCurrency GIVEN_STARTING_COINS_CURRENCY = new VirtualCurrency (
			"Given Starting Coins",
			"",
			GIVEN_STARTING_COINS_CURRENCY_ITEM_ID
		);
		
		// CURRENCY PACKS
		public const string COIN_PACK_SMALL_ITEM_ID 		= "btemplate_coinpacksmall";
		/// <summary>
		/// The product ID must match the product registered in the platform's market. The item ID
		/// is only used inside the game. The two share a value here, but they need not, as the
		/// remove-adverts product shows.
		/// </summary>
		public const string COIN_PACK_SMALL_PRODUCT_ID 		= "btemplate_coinpacksmall";

		public const string COIN_PACK_MEDIUM_ITEM_ID 		= "btemplate_coinpackmedium";
		public const string COIN_PACK_MEDIUM_PRODUCT_ID 	= "btemplate_coinpackmedium";

		public const string COIN_PACK_LARGE_ITEM_ID 		= "btemplate_coinpacklarge";
		public const string COIN_PACK_LARGE_PRODUCT_ID 		= "btemplate_coinpacklarge";
		
		public const string COIN_PACK_HUGE_ITEM_ID 			= "btemplate_coinpackhuge";
		public const string COIN_PACK_HUGE_PRODUCT_ID 		= "btemplate_coinpackhuge";
		
		public const string COIN_PACK_HUMONGOUS_ITEM_ID 	= "btemplate_coinpackhumongous";
		public const string COIN_PACK_HUMONGOUS_PRODUCT_ID 	= "btemplate_coinpackhumongous";

		/// <summary>
		/// The name repeats the amount as text, so change both together. Each pack adds its amount
		/// to the coins balance; buying the small pack once adds 20 coins. The currency string must
		/// equal COINS_CURRENCY_ITEM_ID.
		/// </summary>
		public static VirtualCurrencyPack COIN_PACK_SMALL_GOOD = new VirtualCurrencyPack (
			"20",										// name
			"",                                         // description
			COIN_PACK_SMALL_ITEM_ID,                    // item id
			20,                                         // number of currencies in the pack
			"currency_coins",                   // the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_SMALL_PRODUCT_ID, 1.99)
		);
		
		public static VirtualCurrencyPack COIN_PACK_MEDIUM_GOOD = new VirtualCurrencyPack (
			"95",										// name
			"",                                         // description
			COIN_PACK_MEDIUM_ITEM_ID,                    // item id
			95,                                         // number of currencies in the pack
			"currency_coins",                   // the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_MEDIUM_PRODUCT_ID, 1.99)
		);
		
		public static VirtualCurrencyPack COIN_PACK_LARGE_GOOD = new VirtualCurrencyPack (
			"195",										// name
			"",                                         // description
			COIN_PACK_LARGE_ITEM_ID,                    // item id
			195,                                         // number of currencies in the pack
			"currency_coins",                   // the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_LARGE_PRODUCT_ID, 1.99)
		);
		
		public static VirtualCurrencyPack COIN_PACK_HUGE_GOOD = new VirtualCurrencyPack (
			"475",										// name
			"",                                         // description
			COIN_PACK_HUGE_ITEM_ID,                    // item id
			475,                                         // number of currencies in the pack
			"currency_coins",                   // the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_HUGE_PRODUCT_ID, 1.99)
		);
		
		public static VirtualCurrencyPack COIN_PACK_HUMONGOUS_GOOD = new VirtualCurrencyPack (
			"1000",										// name
			"",                                         // description
			COIN_PACK_HUMONGOUS_ITEM_ID,                    // item id
			1000,                                         // number of currencies in the pack
			"currency_coins",                   // the currency associated with this pack
			new PurchaseWithMarket(COIN_PACK_HUMONGOUS_PRODUCT_ID, 1.99)
		);

		
		// GOODS
		public const string DOOR_OPEN_01_ITEM_ID = "door_open_01";

		public static VirtualGood DOOR_OPEN_01_GOOD = new SingleUseVG (
			"Door Open",										// name
			"Open a Door",                                         // description
			DOOR_OPEN_01_ITEM_ID,                    // item id
			new PurchaseWithVirtualItem("currency_lcoker_keys", 1)
		);
		
		// DEALS
		public const string REMOVE_ADVERTS_01_ITEM_ID 		= "remove_adverts_01";
		/// <summary>
		/// The market product ID differs from the item ID here. Market purchases are matched by
		/// this value, and balances by the item ID.
		/// </summary>
		public const string REMOVE_ADVERTS_01_PRODUCT_ID 	= "hs_noads";
		
		public const string COIN_DOUBLER_01_ITEM_ID 		= "coin_doubler_01";
		public const string COIN_DOUBLER_01_PRODUCT_ID 		= "btemplate_coindoubler";

		/// <summary>
		/// A lifetime good keeps a balance of zero or one, so buying it again does not stack.
		/// </summary>
		public static VirtualGood REMOVE_ADVERTS_01_GOOD = new LifetimeVG (
			"Remove Adverts",										// name
			"Remove Ads Forever!",                                         // description
			REMOVE_ADVERTS_01_ITEM_ID,                    // item id
			new PurchaseWithMarket(REMOVE_ADVERTS_01_PRODUCT_ID, 1.99)
		);

		public static VirtualGood DEAL_PACK_COIN_DOUBLER_GOOD = new LifetimeVG (
			"Coin Doubler",							//name
			"Coin Doubler",                         // description
			COIN_DOUBLER_01_ITEM_ID,                // item id
			new PurchaseWithMarket(COIN_DOUBLER_01_PRODUCT_ID, 1.99)
		);

		
		// CHARACTERS
		public const string CHARACTER_TEMPLATE_ITEM_ID = "template_character";
		public const string CHARACTER_TEMPLATE_PRODUCT_ID = "template_character";

		/// <summary>
		/// Under the category equipping model, equipping this unequips any other equipped good in
		/// its category, so only one character is worn at a time. Its category is
		/// CHARACTERS_CATEGORY, which lists this item ID.
		/// </summary>
		public static EquippableVG CHARACTER_TEMPLATE = new EquippableVG(
			EquippableVG.EquippingModel.CATEGORY,                                       // equipping model
			"#Template",                                                                          // name
			"Template",                                                                     // description
			CHARACTER_TEMPLATE_ITEM_ID,                                                   // item id
			new PurchaseWithVirtualItem(CHARACTER_TEMPLATE_ITEM_ID, 0)
		);

		// CATEGORIES
		public static VirtualCategory DEALS_CATEGORY = new VirtualCategory (
			"Deals",
			new List<string> {COIN_DOUBLER_01_ITEM_ID}
		);

		/// <summary>
		/// GetUpdatedCategory finds a category's registered copy by its name, so keep names unique.
		/// </summary>
		public static VirtualCategory DOORS_CATEGORY = new VirtualCategory (
			"Doors",
			new List<string> {DOOR_OPEN_01_ITEM_ID}
		);

		public static VirtualCategory COINPACKS_CATEGORY = new VirtualCategory(
			"Coin_Packs",
			new List<string>{COIN_PACK_SMALL_ITEM_ID, COIN_PACK_MEDIUM_ITEM_ID, COIN_PACK_LARGE_ITEM_ID, COIN_PACK_HUGE_ITEM_ID, COIN_PACK_HUMONGOUS_ITEM_ID}
		);

		public static VirtualCategory ADVERTS_CATEGORY = new VirtualCategory (
			"Adverts",
			new List<string> {REMOVE_ADVERTS_01_ITEM_ID}
		);

		public static VirtualCategory CHARACTERS_CATEGORY = new VirtualCategory (
			"Characters",
			new List<string> { CHARACTER_TEMPLATE_ITEM_ID }
		);

	}
}
