/*
 * Tests in-app purchases, where AndroidInAppPurchaseManager.instance.paysPurchases decides whether
 * a store purchase is paid. Each test buys once unpaid, checks that nothing was granted, then sets
 * the flag and checks the grant: coin packages, the starter package and remove-ads. A last test
 * runs loading without a mobile store.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
	private static GameManager startStore()
	{
		// The store manager is launched before StartGame, so the game starts with the store up.
		BaseManager<MobileManager>.Instance.launch();
		return StartGame();
	}

	private static CurrentMoney moneyCounter()
	{
		// CurrentMoney sits on an object that also holds a UILabel, and its BtnBuyMoney message
		// opens the coin popup.
		GameObject counter = new GameObject("CurrentMoney");
		counter.AddComponent<UILabel>();
		CurrentMoney money = counter.AddComponent<CurrentMoney>();
		Frames(1);
		return money;
	}

	[Fact]
	public void BuyMoneyListsTheCoinPackagesAndGrantsOnlyPaidOnes()
	{
		GameManager game = startStore();
		moneyCounter().gameObject.SendMessage("BtnBuyMoney");
		PopupBuyMoneyScene popup = Scene<PopupBuyMoneyScene>(SceneList.PopupBuyMoney);
		// The package prefab is kept inactive under the popup and assigned before the frame that
		// fills the grid.
		InAppListItem prefab = Build<InAppListItem>("PackagePrefab");
		prefab.gameObject.SetActive(false);
		prefab.transform.parent = popup.transform;
		popup.PackagePrefab = prefab.gameObject;
		Frames(1);

		Transform grid = popup.PackageGrid.transform;
		Assert.Equal(6, grid.childCount);
		InAppListItem last = grid.GetChild(5).GetComponent<InAppListItem>();
		Assert.Equal("moneyicon5", last.BigIcon.spriteName);
		Assert.Equal("$49.99", last.PriceText.text);
		Assert.Equal("50,000", last.CoinAmountText.text);

		// Unpaid purchase: no coins, and the popup stays open.
		grid.GetChild(1).gameObject.SendMessage("BtnBuy");
		Frames(1);
		Assert.Equal(0, game.Coins);
		Assert.True(Loaded(SceneList.PopupBuyMoney));

		AndroidInAppPurchaseManager.instance.paysPurchases = true;
		grid.GetChild(1).gameObject.SendMessage("BtnBuy");
		Frames(1);
		// Package index 1 grants 1200 coins and closes the popup.
		Assert.Equal(1200, game.Coins);
		Assert.False(Loaded(SceneList.PopupBuyMoney));
	}

	[Fact]
	public void StarterPackageAndRemoveAdsGrantTheirBundlesOnlyWhenPaid()
	{
		GameManager game = startStore();
		InventoryManager inventory = BaseManager<InventoryManager>.Instance;
		PackageListScene shop = OpenPackageList();
		Assert.Equal("$1.99", shop.AdPrice.text);
		shop.gameObject.SendMessage("BtnRemoveAds");
		Assert.False(inventory.hasBoughtBundle(CGlobals.BUNDLE_REMOVE_ADS));
		Assert.True(shop.RemoveAdsContainer.activeSelf);

		PopupBuyStarterPackageScene starter = Open<PopupBuyStarterPackageScene>(SceneList.PopupBuyStarterPackage, true);
		Assert.Equal("$0.99", starter.LblPriceSmall.text);
		Assert.Equal("$2.99", starter.LblPriceLarge.text);
		starter.gameObject.SendMessage("BuyLarge");
		// The unpaid large pack grants neither coins nor the bundle.
		Assert.Equal(0, game.Coins);
		Assert.False(inventory.hasBoughtBundle(CGlobals.BUNDLE_STARTERPACKAGE));
		Assert.True(Loaded(SceneList.PopupBuyStarterPackage));
		// The shop's earlier purchase callback must not wake it under the popup.
		Assert.False(shop.BtnArrowRight.isEnabled);

		AndroidInAppPurchaseManager.instance.paysPurchases = true;
		starter.gameObject.SendMessage("BuyLarge");
		Frames(1);
		// The paid large pack grants 5000 coins and the bundle, then the popup closes.
		Assert.Equal(5000, game.Coins);
		Assert.True(inventory.hasBoughtBundle(CGlobals.BUNDLE_STARTERPACKAGE));
		Assert.False(Loaded(SceneList.PopupBuyStarterPackage));

		shop.gameObject.SendMessage("BtnRemoveAds");
		Assert.True(inventory.hasBoughtBundle(CGlobals.BUNDLE_REMOVE_ADS));
		Assert.False(shop.RemoveAdsContainer.activeSelf);
		// Remove-ads grants its bundle and hides its container without touching the 5000 coins.
		Assert.Equal(5000, game.Coins);
	}

	[Fact]
	public void WithoutAStoreLoadingStillFinishesAndNoShopOpens()
	{
		// With IsMobile false the loading scene still reaches Title, MobileManager never
		// initialises, and the money button opens no popup.
		CGlobals.IsMobile = false;
		Open<LoadingScene>(SceneList.Loading);
		RunUntil(() => Loaded(SceneList.Title));
		Assert.False(BaseManager<MobileManager>.Instance.Init);
		moneyCounter().gameObject.SendMessage("BtnBuyMoney");
		Frames(1);
		Assert.False(Loaded(SceneList.PopupBuyMoney));
	}
}
