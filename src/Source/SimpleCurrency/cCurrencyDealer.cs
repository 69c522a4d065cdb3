using UnityEngine;

/// <summary>
/// The reported balance is the stored balance plus the amount collected but not yet deposited plus
/// the deposit still waiting for the store's balance-changed event.
/// </summary>
public class cCurrencyDealer : cSoomlaMonitor {
	
	// -- Public stuffs ------------------------------------------------
	
	public enum EventType {
		OPENING_BALANCE,
		UPDATED_BALANCE,
	}
	
	public delegate void Observer (EventType eventType, int value);
	
	// -- Private stuffs -----------------------------------------------
	
	private readonly string currencyID;
	
	private int startingAmount;
	private int persistedAmount;
	
	private int collectedAmount;
	private int collectionDeposit;
	
	/// <summary>
	/// Starts with an empty handler so observers can be invoked with no null check. Unsubscribe
	/// never removes it, so the field never becomes null.
	/// </summary>
	private Observer observers = delegate {};
	
	public cCurrencyDealer (string currencyID) {
		this.currencyID = currencyID;
	}
	
	// -- Control the dealer's flow ------------------------------------
	
	/// <summary>Amount of the currency granted once at the start.</summary>
	public int StartingAmount {
		get {
			return startingAmount;
		}
		set {
			if (startingAmount != value) {
				startingAmount = value;
				// Before the store connects, ConnectToStore applies the new amount itself; after
				// that, a change is applied at once and announced as a fresh opening balance.
				if (connectedToStore) {
					ProvideStartingAmount(true);
				}
			}
		}
	}
	
	/// <summary>Add an observer to watch this dealer's balance.</summary>
	/// <param name="observer">Your observer.</param>
	public void Subscribe (Observer observer) {
		// Before connection there is no balance to give; the opening event comes later from
		// ConnectToStore through the multicast delegate.
		if (connectedToStore) {
			observer(EventType.OPENING_BALANCE, BalanceToReport);
		}
		observers += observer;
	}
	
	/// <summary>Remove an observer from watching this dealer's balance.</summary>
	/// <param name="observer">Your observer.</param>
	public void Unsubscribe (Observer observer) {
		observers -= observer;
	}
	
	/// <summary>Collect an amount of the currency.</summary>
	/// <param name="amount">Amount of the currency that you want to take.</param>
	public void Collect (int amount) {
		// A zero amount changes nothing and would only trigger a redundant notification.
		if (amount != 0) {
			collectedAmount += amount;
			if (connectedToStore) {
				observers(EventType.UPDATED_BALANCE, BalanceToReport);
			}
		}
	}
	
	/// <summary>Deposit the currency in your virtual wallet to make it yours.</summary>
	/// <param name="why">Why.</param>
	public void DepositCollected (string why) {
		if (!CheckStoreConnection()) {
			return;
		}
		
		if (collectedAmount != 0) {
			// The deposit stays in collectionDeposit until the store's event clears it, so the
			// reported balance does not dip between zeroing collectedAmount and the store updating
			// persistedAmount.
			collectionDeposit = collectedAmount;
			collectedAmount = 0;
			Main.FatStoreManager.GiveItemForFree(currencyID, collectionDeposit, why);
		}
	}
	
	/// <summary>Deposit the reward.</summary>
	/// <param name="amount">Amount that you want to collect.</param>
	/// <param name="why">Why.</param>
	public void DepositReward (int amount, string why) {
		if (!CheckStoreConnection()) {
			return;
		}
		Main.FatStoreManager.GiveItemForFree(currencyID, amount, why);
	}
	
	/// <summary>Draw the specified amount.</summary>
	/// <param name="amount">Amount.</param>
	/// <param name="why">Why.</param>
	public void Draw (int amount, string why) {
		if (!CheckStoreConnection()) {
			return;
		}
		Main.FatStoreManager.TakeItem(currencyID, amount, why);
	}
	
	public int PersistedBalance {
		get {
			return persistedAmount;
		}
	}
	
	private void onCurrencyBalanceChanged (Soomla.Store.VirtualCurrency vc, int balance, int amountAdded) {
		if (vc.ItemId == currencyID) {
			// Notifies only when the reported value moves. A 5-coin deposit that shifts from
			// collectionDeposit into persistedAmount leaves the total unchanged and stays silent.
			int oldBalanceToReport = BalanceToReport;
			persistedAmount = balance;
			collectionDeposit = 0;
			int newBalanceToReport = BalanceToReport;
			if (newBalanceToReport != oldBalanceToReport) {
				observers(EventType.UPDATED_BALANCE, BalanceToReport);
			}
		}
	}
	
	protected override void ConnectToStore () {
		Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		// The stored balance is read before the starting grant, so the grant is counted once, in
		// collectionDeposit, until the store's event arrives.
		persistedAmount = Soomla.Store.StoreInventory.GetItemBalance(currencyID);
		ProvideStartingAmount(false);
		observers(EventType.OPENING_BALANCE, BalanceToReport);
	}
	
	protected virtual int BalanceToReport {
		get {
			return persistedAmount + collectedAmount + collectionDeposit;
		}
	}
	
	private void ProvideStartingAmount (bool notify) {
		// A second store item records how much starting currency has ever been granted, so the
		// grant happens once and a later raise gives only the difference. For example, starting
		// 100 with 60 recorded grants 40 of each.
		string startingID = currencyID + "_starting";
		// A zero or negative StartingAmount grants nothing.
		if (startingAmount > 0) {
			int startingBalance = Soomla.Store.StoreInventory.GetItemBalance(startingID);
			if (startingAmount > startingBalance) {
				int amount = startingAmount - startingBalance;
				collectionDeposit += amount;
				Main.FatStoreManager.GiveItemForFree(currencyID, amount, string.Empty);
				Main.FatStoreManager.GiveItemForFree(startingID, amount, string.Empty);
				if (notify) {
					observers(EventType.OPENING_BALANCE, BalanceToReport);
				}
			}
		}
	}
}
