/*
 * Exercises the cat game's store through the test host. Each test boots the game and usually opens
 * the store with OpenStore. It then drives the game with scripted commands passed to Run and
 * checks card flags, visible texts, active pages and saved balances. Some tests boot a second time
 * to prove that state written by a save or a quit comes back after a restart. Card finds the one
 * store card bound to a theme, so the store must already be open when it is called.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The store: its cards, the random-cat videos and gift, the "like" unlock, the cat details, remove-ads and the coins.
public class StoreTests : GameTestBase
{
	/// <summary>
	/// Accepts the opening prompt before clicking the store button, then waits one second before
	/// any card or text is read.
	/// </summary>
	private void OpenStore()
	{
		Run("click AcceptButton");
		Run("click StoreButton");
		Run("wait 1");
	}

	private static cStoreItemCard Card(cCatTheme theme)
	{
		// Single throws when no card, or more than one card, carries the theme, so a missing or
		// duplicated card fails the test at this point.
		return Object.FindObjectsOfType<cStoreItemCard>().Single(c => c.m_CatThemeData == theme);
	}

	[Fact]
	public void Store_ShowsACardForEachStoreCat_LockedOrUnlockedAsSaved_AndTheCollectionCount()
	{
		Boot();
		cCatTheme unlocked = Main.ThemeManager.m_CatThemes.First(t => t.IsStoreItem());
		Main.ThemeManager.UnlockCatTheme(unlocked);
		Main.SaveDataManager.SaveGame();
		// Booting again after SaveGame makes the store build its cards from saved data rather than
		// from the live unlock.
		Boot();
		OpenStore();

		cStoreItemCard[] cards = Object.FindObjectsOfType<cStoreItemCard>();
		Assert.Equal(Main.ThemeManager.m_CatThemes.Where(t => t.IsStoreItem()), cards.Select(c => c.m_CatThemeData));
		Assert.Equal(new[] { unlocked.m_sID }, cards.Where(c => c.m_bUnlocked).Select(c => c.m_CatThemeData.m_sID));
		// Expects one lock icon fewer than there are video-lottery cards; for example, 10 lottery
		// cards should show 9 lock icons.
		Assert.Equal(cards.Count(c => c.m_CatThemeData.m_eUnlockMethod == eUnlockMethod.VideoLottery) - 1, cHost.GetVisibleTexts().Count(s => s == "LockedIcon: Locked"));
		// One unlocked cat out of all the cards, for example 1/32 when 32 cards are shown.
		Assert.Contains("CollectionCountText: 1/" + cards.Length, cHost.GetVisibleTexts());
	}

	[Fact]
	public void DestroyedCard_IsLeftAlone_WhenItsCatUnlocksLater()
	{
		Boot();
		OpenStore();
		cCatTheme theme = Main.ThemeManager.m_CatThemes.First(t => t.m_eUnlockMethod == eUnlockMethod.VideoLottery);
		cStoreItemCard card = Card(theme);
		// Unity destroys objects at the end of the frame, which is why the short wait comes before
		// the unlock.
		Object.Destroy(card.gameObject);
		Run("wait 0.1");
		Main.ThemeManager.UnlockCatTheme(theme);
		// The destroyed card keeps its locked flag after its cat unlocks.
		Assert.False(card.m_bUnlocked);
	}

	[Fact]
	public void StoreVideos_UpToTheGift_UnlockARandomLockedCat_ShownUnlockedInTheStore()
	{
		Boot();
		OpenStore();
		// Three video clicks, each followed by a three-second wait, take the counter from 0/3 up
		// to 3/3, and the count is checked before every click.
		for (int i = 0; i < 3; i++)
		{
			Assert.Contains("StoreVideoCountText: " + i + "/3", cHost.GetVisibleTexts());
			Run("click StoreVideoButton");
			Run("wait 3");
		}
		Run("click StoreGiftButton");
		Run("wait 1");
		Assert.Contains("UNLOCK_SCREEN", cHost.GetActivePages());
		Assert.DoesNotContain("STORE_SCREEN", cHost.GetActivePages());
		// The unlock screen holds the randomly chosen theme, which must come from the video
		// lottery.
		cCatTheme theme = Main.UnlockScreen.m_UnlockTheme;
		Assert.Equal(eUnlockMethod.VideoLottery, theme.m_eUnlockMethod);

		Run("click UnlockContinueButton");
		Run("wait 1");
		Assert.Contains("STORE_SCREEN", cHost.GetActivePages());
		Assert.True(Card(theme).m_bUnlocked);
		Assert.Contains("CollectionCountText: 1/32", cHost.GetVisibleTexts());
	}

	[Fact]
	public void Like_OpensTheLink_AndTheCatUnlocksOnReturningToTheGame()
	{
		Boot();
		OpenStore();
		cCatTheme theme = Main.ThemeManager.m_CatThemes.First(t => t.m_eUnlockMethod == eUnlockMethod.FacebookLike);
		Run("click LikeButton");
		// The link opening is seen only as text written to the captured output.
		Assert.Contains("Application.OpenURL: https://www.facebook.com/samplestudio/", m_Output.ToString());
		Run("background");
		// Going to the background alone leaves the liked cat locked, and only returning to the
		// foreground unlocks it.
		Assert.False(Main.ThemeManager.IsCatThememUnlocked(theme));

		Run("foreground");
		Assert.True(Main.ThemeManager.IsCatThememUnlocked(theme));
		Assert.True(Card(theme).m_bUnlocked);
		Assert.Contains("CollectionCountText: 1/32", cHost.GetVisibleTexts());
	}

	[Fact]
	public void Details_ShowAnUnlockedCat_AndMarkItSeenInTheStore()
	{
		Boot();
		cCatTheme theme = Main.ThemeManager.m_CatThemes.First(t => t.IsStoreItem());
		Main.ThemeManager.UnlockCatTheme(theme);
		OpenStore();
		// The call to action shows on an unlocked cat that has not yet been seen in the store.
		Assert.True(Card(theme).m_CallToAction.activeSelf);

		Run("click DetailsButton");
		Run("wait 1");
		Assert.Contains("CAT_DETAILS_SCREEN", cHost.GetActivePages());
		Assert.Contains("CatNameText: " + I2.Loc.LocalizationManager.GetTranslation(theme.m_sName), cHost.GetVisibleTexts());
		Assert.True(Main.ThemeManager.HasCatThemeBeenSeenInStore(theme));
		Assert.False(Card(theme).m_CallToAction.activeSelf);
	}

	[Fact]
	public void RemoveAds_ThePurchaseAnswersUnpaid_AndRestoreFindsNothing()
	{
		Boot();
		Run("click AcceptButton");
		Run("click NoAdsButton");
		Run("click RemoveAdsButton");
		Assert.Contains("PURCHASE_IN_PROGRESS_SCREEN", cHost.GetActivePages());
		Run("wait 1");
		Assert.DoesNotContain("PURCHASE_IN_PROGRESS_SCREEN", cHost.GetActivePages());
		// The purchase screen closes within a second without granting the item, so adverts still
		// show.
		Assert.False(Main.NoAds.Owned);
		Assert.True(Main.GameManager.ShouldShowAdverts());

		bool bRestored = false;
		System.Action onRestored = () => bRestored = true;
		// The handler is attached only around the restore click and removed afterwards, so it
		// cannot fire in later tests.
		ElneRex.Store.cFatStoreManager.OnEndMarketRestore += onRestored;
		Run("click RestoreButton");
		Run("wait 1");
		ElneRex.Store.cFatStoreManager.OnEndMarketRestore -= onRestored;
		Assert.True(bRestored);
		Assert.Equal(0, Main.FatStoreManager.GetItemBalance(ElneRex.Store.FatStore.REMOVE_ADVERTS_01_ITEM_ID));
		Assert.True(Main.GameManager.ShouldShowAdverts());
	}

	[Fact]
	public void Coins_FromAVideoRewardOrAGift_ChangeTheReportedBalance_KeptInTheStoreSave()
	{
		Boot();
		int nReported = -1;
		// Records the balance reported by the latest coin event.
		Main.Coins.Subscribe((eEvent, nBalance) => nReported = nBalance);
		Main.VideoAdsManager.GiveVideoReward(cVideoAdsManager.eAdType.FREE_COINS, 5);
		Main.FatStoreManager.GiveItemForFree(ElneRex.Store.FatStore.COINS_CURRENCY_ITEM_ID, 10, "Gift");
		// 5 coins from the video plus 10 from the gift gives 15.
		Assert.Equal(15, nReported);

		// Quitting and booting again shows that both the persisted balance and the Soomla
		// inventory keep the 15 coins.
		Engine.Quit();
		Boot();
		Assert.Equal(15, Main.Coins.PersistedBalance);
		Assert.Equal(15, StoreInventory.GetItemBalance(ElneRex.Store.FatStore.COINS_CURRENCY_ITEM_ID));
	}
}
