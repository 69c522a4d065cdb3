using UnityEngine;

using Soomla.Store;
using Soomla.Profile;
using System.Collections.Generic;

namespace ElneRex.Store {
	/// <summary>
	/// Bridges SOOMLA store and profile events to the game's managers. Create only one instance:
	/// the events are static and nothing here unsubscribes, so each extra instance makes every
	/// handler run once more.
	/// </summary>
	public class StoreEventHandler
	{
		public StoreEventHandler ()
		{
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnMarketRefund += onMarketRefund;
			StoreEvents.OnItemPurchased += onItemPurchased;
			StoreEvents.OnGoodEquipped += onGoodEquipped;
			StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
			StoreEvents.OnGoodUpgrade += onGoodUpgrade;
			StoreEvents.OnBillingSupported += onBillingSupported;
			StoreEvents.OnBillingNotSupported += onBillingNotSupported;
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
			StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
			StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
			StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
			StoreEvents.OnMarketItemsRefreshFailed += onMarketItemsRefreshFailed;
			StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnIabServiceStarted += onIabServiceStarted;
			StoreEvents.OnIabServiceStopped += onIabServiceStopped;

			ProfileEvents.OnSoomlaProfileInitialized += onProfileInitComplete;
			ProfileEvents.OnLoginFinished += onLoginSuccess;
			ProfileEvents.OnLoginCancelled += onLoginCancelled;
			ProfileEvents.OnLoginFailed += onLoginFailed;
			ProfileEvents.OnLogoutFinished += onLogoutSuccess;
			ProfileEvents.OnLogoutFailed += onLogoutFailed;
			ProfileEvents.OnSocialActionStarted += onSocialActionStarted;
			ProfileEvents.OnSocialActionFinished += onSocialActionFinished;
			ProfileEvents.OnSocialActionFailed += onSocialActionFailed;
			ProfileEvents.OnSocialActionCancelled += onSocialActionCancelled;
		}

		// STORE EVENTS
		public void onMarketPurchase(PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string, string> dict) {}

		public void onMarketRefund(PurchasableVirtualItem pvi) {}

		/// <summary>
		/// Requests an upload after each purchase so the uploaded copy follows local balances. A
		/// single purchase can also raise OnGoodBalanceChanged, so an upload may be requested more
		/// than once for the same action.
		/// </summary>
		public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
			Main.SocialPlayerManager.RequestDatabaseUpload();
		}

		/// <summary>
		/// Equip and unequip both request an upload, so the stored state follows either change.
		/// </summary>
		public void onGoodEquipped(EquippableVG good) { 
			Main.SocialPlayerManager.RequestDatabaseUpload();
		}

		public void onGoodUnequipped(EquippableVG good) {
			Main.SocialPlayerManager.RequestDatabaseUpload();
		}

		public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
			Main.SocialPlayerManager.RequestDatabaseUpload();
		}

		public void onBillingSupported() {}

		public void onBillingNotSupported() {}

		public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {}

		public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {}

		public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {}

		public void onUnexpectedStoreError(int errorCode){
			
			// I chose to break out some common error cases for easy management
			// please keep in mind that the list isn't comprehensive so you should also have a default statement
                    switch (errorCode) {
			        // Zero is treated as no error: nothing is logged or shown.
			        case 0:
				        break;

		        	// Cases requiring special attention
			        case 1: // verification timeout
				        // A verification timeout is only logged; no alert is shown for it.
				        Debug.Log("Unexpected Store Error - verification timeout");
				        break;
			
			        case 2: // verification failure
				        Debug.Log("Unexpected Store Error - verification error");

				        // Only one native message is shown at a time. If one is already up, this
				        // error is logged and nothing else appears.
				        if (!Main.RalsaTro.IsShowingNativeMessage())
				        {
					        string title = "Error";
					        string message = "Purchase verification failed.";
					        string button = "OK";
					        // The branches differ only in the message key: SYS_PUR_ERR_02 here, 03
					        // for purchase failure and 01 for any other code.
					        I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_ERR_01", out title);
					        I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_PUR_ERR_02", out message);
					        I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_OK_01", out button);
					        // Every alert branch passes this same message type, whatever the error
					        // code.
					        Main.RalsaTro.ShowNativeAlert(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE, title, message, button);
				        }

				        break;

			case 3: // purchase failure
                                Debug.Log("Unexpected Store Error - purchase failure");
                                if (!Main.RalsaTro.IsShowingNativeMessage())
                                {
									string title = "Error";
									string message = "An error occured when trying to purchase. Please check your internet connection and account settings";
									string button = "OK";
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_ERR_01", out title);
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_PUR_ERR_03", out message);
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_OK_01", out button);
									Main.RalsaTro.ShowNativeAlert(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE, title, message, button);
                                }
                                break;

		// Catches every code not listed above, including negative values, and shows the generic
		// purchase error.
		default:
			Debug.Log("Unexpected Store Error - general error. No further info");
                                if (!Main.RalsaTro.IsShowingNativeMessage())
                                {
									string title = "Error";
									string message = "An error occured when trying to purchase.";
									string button = "OK";
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_ERR_01", out title);
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_PUR_ERR_01", out message);
									I2.Loc.LocalizationManager.TryGetTranslation("System/SYS_OK_01", out button);
									Main.RalsaTro.ShowNativeAlert(RalsaTro.eNativeMessageType.NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE, title, message, button);
                                }
                                break;
                }
            }

		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {}

		public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
			Main.SocialPlayerManager.RequestDatabaseUpload();
		}

		public void onRestoreTransactionsStarted() {}

		public void onRestoreTransactionsFinished(bool success) {
			// Passes the outcome through unchanged, so a failed restore is still reported, with
			// false.
			Main.FatStoreManager.RestorePurchasesComplete(success);
		}

		public void onMarketItemsRefreshStarted() {
			Main.FatStoreManager.SetMarketItemRefreshInProgress(true);
		}

		public void onMarketItemsRefreshFailed(string errorMessage) {
			// A failed refresh clears the flag too, so it does not stay set with no refresh
			// running.
			Main.FatStoreManager.SetMarketItemRefreshInProgress(false);
		}

		public void onMarketItemsRefreshFinished(List<MarketItem> items) {
			// The refresh still reads as in progress while MarketItemsHaveBeenRefreshed runs. The
			// flag clears only afterwards.
			Main.FatStoreManager.MarketItemsHaveBeenRefreshed();
			Main.FatStoreManager.SetMarketItemRefreshInProgress(false);
		}

		public void onSoomlaStoreInitialized() {
			// cSoomlaMonitor instances listen to the same event. Handlers run in the order they
			// subscribed.
			Main.FatStoreManager.SoomlaHasBeenInitialised();
		}


		public void onIabServiceStarted() {}

		public void onIabServiceStopped() {}
		// =================================================================================
	


		// SOCIAL EVENTS

		public void onProfileInitComplete() {
		}

		/**
         * An event fired when a login finished successfully.
         *
         * @param userProfileJson The represents the user profile.
         * @param autoLogin True means login was called by auto login process.
         */
		public void onLoginSuccess(UserProfile userProfileJson, bool autoLogin, string payload) {
			if(userProfileJson.Provider == Provider.FACEBOOK){
			}
		}

		/**
         * An event fired when a login was cancelled.
         *
         * @param provider clarifies which provider cancelled the login.
         */
		public void onLoginCancelled(Provider provider, bool autoLogin, string payload) {
			if(provider == Provider.FACEBOOK){
			}
		}

		/**
         * An event fired when login failed.
         *
         * @param provider clarifies which provider made the login failure.
         */
		public void onLoginFailed(Provider provider, string message, bool autoLogin, string payload) {
			if(provider == Provider.FACEBOOK){
			}
		}

		/**
        * An event fired when a logout finished successfully.
        *
        * @param provider clarifies which provider logged out.
        */
		public void onLogoutSuccess(Provider provider) {
			if(provider == Provider.FACEBOOK){
			}
		}

		/**
        * An event fired when logout failed.
        *
        * @param provider clarifies which provider made the logout failure.
        */
		public void onLogoutFailed(Provider provider, string payload) {
			if(provider == Provider.FACEBOOK){
			}
		}

		/**
        * An event fired when a social action started.
        *
        * @param provider The provider in the context.
        * @param action The action that started.
        * @param msg A message.
        */
		public void onSocialActionStarted(Provider provider, SocialActionType action, string msg){}

		/**
        * An event fired when a social action finished.
        *
        * @param provider The provider in the context.
        * @param action The action that finished.
        * @param msg A message.
        */
		public void onSocialActionFinished(Provider provider, SocialActionType action, string msg){}

		/**
        * An event fired when an action propped with error.
        *
        * @param provider The provider in the context.
        * @param action The action that failed.
        * @param msg An error message.
        */
		public void onSocialActionFailed(Provider provider, SocialActionType action, string msg, string msg2){}

		/**
        * An event fired when a social action was cancelled.
        *
        * @param provider The provider in the context.
        * @param action The action that was cancelled.
        * @param msg A message.
        */
		public void onSocialActionCancelled(Provider provider, SocialActionType action, string msg){}

		// =================================================================================
	}
}
