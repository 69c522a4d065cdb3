/// <summary>
/// Caps the reported balance at Limit; ToLimit is Limit minus the persisted balance, floored at
/// zero (Limit 100, persisted 130 gives 0).
/// </summary>
public class cBoundedCurrencyDealer : cCurrencyDealer {
	
	public int Limit;
	
	public cBoundedCurrencyDealer (string currencyID, int limit) : base(currencyID) {
		Limit = limit;
	}
	
	public int ToLimit {
		get {
			int toLimit = Limit - PersistedBalance;
			return (toLimit >= 0) ? toLimit : 0;
		}
	}
	
	protected override int BalanceToReport {
		get {
			int report = base.BalanceToReport;
			return (report > Limit) ? Limit : report;
		}
	}
}
