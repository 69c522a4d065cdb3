/*
 * Builds the store page, a single card template and the cat details and purchase-in-progress
 * pages, then adds the remove-ads purchase and restore buttons to the no-adverts popup. The card's
 * buttons reach their own card through persistent calls instead of closures, so a copied card
 * keeps calling itself. The popup is found by name as a page that BuildAds creates, so BuildAds
 * must run before BuildStore; likewise, VideoController needs the cVideoAdController that Page
 * adds to the store here.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

// The store in the "Main" scene: the title's store button, the store page (a card for each store cat, its tab,
// the collection count, the random-cat video with its gift), the cat details page, the purchase-in-progress page,
// and the no-adverts popup's remove-ads purchase and restore buttons.
public static partial class cScenes
{
	private static void BuildStore(GameObject ui, Transform title)
	{
		// VideoController reads this cVideoAdController with GetComponent further down, so it must
		// be added with the page.
		Transform store = Page(ui, cPage.ePage.STORE_SCREEN, typeof(cVideoAdController), typeof(cStoreScreen));
		cStoreScreen storeScreen = store.GetComponent<cStoreScreen>();
		RectTransform open = Button(title, "StoreButton", "UI/Store/Title", () => Main.UIManager.ShowPage(cPage.ePage.STORE_SCREEN));
		open.anchoredPosition = new Vector2(-400.0f, 550.0f);
		RectTransform close = Button(store, "StoreCloseButton", "UI/General/OKButton", () => Main.UIManager.HidePage(cPage.ePage.STORE_SCREEN));
		close.anchoredPosition = new Vector2(400.0f, 800.0f);

		cStoreTab tab = Ui("CatsTab", store).AddComponent<cStoreTab>();
		tab.m_SelectedHolder = Localized(tab.transform, "StoreTitleText", "UI/Store/Title").gameObject;
		tab.m_UnselectedHolder = Ui("UnselectedHolder", tab.transform);
		// The store has a single tab, so its unselected look starts hidden.
		tab.m_UnselectedHolder.SetActive(false);
		storeScreen.m_Tabs = new[] { tab };
		storeScreen.m_CollectionCountText = Label(store, "CollectionCountText", string.Empty);
		storeScreen.m_GemsAwardedGameobject = Ui("GemsAwarded", store);
		storeScreen.m_GemsAwardedGameobject.SetActive(false);
		storeScreen.m_ScrollRect = Ui("StoreScrollView", store).AddComponent<ScrollRect>();
		storeScreen.m_ScrollRect.content = Ui("Content", storeScreen.m_ScrollRect.transform).GetComponent<RectTransform>();

		// The card prefab: its buttons call their own card (persistent calls, so each clone calls its clone); the
		// details button is the cat itself, shown once unlocked
		cStoreItemCard card = Ui("StoreItemCard", storeScreen.m_ScrollRect.content).AddComponent<cStoreItemCard>();
		// A local function that captures card, so each button it makes targets this card.
		Button CardButton(Transform parent, string sName, string sMethod)
		{
			Button button = Button(parent, sName, string.Empty, cButton.eButton.NONE).GetComponent<Button>();
			// Void mode calls the named method with no argument, which is why the label is left
			// empty.
			button.onClick.m_PersistentCalls.Add(new PersistentCall { m_Target = card, m_MethodName = sMethod, m_Mode = PersistentListenerMode.Void });
			return button;
		}
		card.m_PanelPurchaseButton = CardButton(card.transform, "PanelPurchaseButton", "OnPanelPurchaseButtonPressed");
		card.m_ContentHolder = Ui("ContentHolder", card.transform).transform;
		card.m_DetailsButton = CardButton(card.m_ContentHolder, "DetailsButton", "TryShowDetailsScreen");
		card.m_LikeButton = CardButton(card.transform, "LikeButton", "TryUnlockWithLikes");
		// The search includes inactive objects, so the label text is found even on buttons that
		// are hidden just after.
		card.m_LikeButtonText = card.m_LikeButton.GetComponentInChildren<TextMeshProUGUI>(true);
		card.m_VideoButton = Button(card.transform, "VideoButton", "UI/General/Watch", cButton.eButton.NONE).GetComponent<Button>();
		card.m_VideoButtonText = card.m_VideoButton.GetComponentInChildren<TextMeshProUGUI>(true);
		// The video and currency buttons start hidden.
		card.m_VideoButton.gameObject.SetActive(false);
		card.m_CurrencyButton = Button(card.transform, "CurrencyButton", string.Empty, cButton.eButton.NONE).GetComponent<Button>();
		card.m_CurrencyButtonValueText = card.m_CurrencyButton.GetComponentInChildren<TextMeshProUGUI>(true);
		card.m_CurrencyButton.gameObject.SetActive(false);
		card.m_LockedIcon = Label(card.transform, "LockedIcon", "Locked").gameObject;
		card.m_CallToAction = Label(card.transform, "CallToAction", "New").gameObject;
		card.m_FreeLabel = Localized(card.transform, "FreeLabel", "UI/Store/Free").gameObject;
		storeScreen.m_StoreItemCardTemplate = card;

		// VideoController adds the controller's watch call as this button's click listener and
		// sets the store's own controller to the random-cat video.
		cVideoAdController randomSkin = VideoController(store, cVideoAdsManager.eAdType.RANDOM_SKIN, Button(store, "StoreVideoButton", "UI/General/Watch", cButton.eButton.NONE).gameObject);
		randomSkin.m_VideoButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -700.0f);
		// As a child of the button, the count moves and hides together with it.
		storeScreen.m_AdButtonCountText = Label(randomSkin.m_VideoButton.transform, "StoreVideoCountText", string.Empty);
		storeScreen.m_GiftButton = Button(store, "StoreGiftButton", "UI/General/Open", storeScreen.OnGiftButton).gameObject;
		// The gift button sits at the same spot as the video button, at -700.
		storeScreen.m_GiftButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -700.0f);

		Transform details = Page(ui, cPage.ePage.CAT_DETAILS_SCREEN, typeof(cCatDetailsScreen));
		cCatDetailsScreen detailsScreen = details.GetComponent<cCatDetailsScreen>();
		detailsScreen.m_NameText = Label(details, "CatNameText", string.Empty);
		detailsScreen.m_DescriptionText = Label(details, "CatDescriptionText", string.Empty);
		Button(details, "CatDetailsCloseButton", "UI/General/OKButton", () => Main.UIManager.HidePage(cPage.ePage.CAT_DETAILS_SCREEN));

		// Page returns the page's transform, so the purchasing text goes straight onto it.
		Localized(Page(ui, cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN), "PurchasingText", "UI/Purchasing/Purchasing");

		// Found by name, so the popup must already have been built by BuildAds.
		Transform noAds = ui.transform.Find(cPage.ePage.NO_ADVERTS_SCREEN.ToString());
		Localized(noAds, "RemoveAdsDescriptionText", "UI/Adverts/DisableAdsDescription");
		// The purchase button sits 300 above the centre and restore sits at -500, on either side
		// of the popup's video button at -300.
		RectTransform removeAds = Button(noAds, "RemoveAdsButton", "UI/Adverts/RemoveAdsTitle", () => Main.FatStoreManager.StartPurchaseAttempt(ElneRex.Store.FatStore.REMOVE_ADVERTS_01_ITEM_ID));
		removeAds.anchoredPosition = new Vector2(0.0f, 300.0f);
		RectTransform restore = Button(noAds, "RestoreButton", "UI/SettingsScreen/Restore", () => Main.FatStoreManager.RestorePurchases());
		restore.anchoredPosition = new Vector2(0.0f, -500.0f);
	}
}
