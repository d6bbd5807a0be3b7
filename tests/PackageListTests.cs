/*
 * Tests for the PackageList scene: its world list with stats, crowns and the unlock popup, and its
 * shop grids with the buy popup. openPackageList builds the shop widgets the scene reads, and the
 * helpers find entries and open popups by sending the same messages the buttons send. Each test
 * sets coins and savestates after StartGame, opens the scene, then checks labels, active
 * containers and game state after each message.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5 and 6: the world list and the shop of scene PackageList.</summary>
public class PackageListTests : GameTest
{
	/// <summary>The scene with a grid per shop category and its shop item prefab.</summary>
	private static PackageListScene openPackageList()
	{
		// The shop fields below are assigned after the scene is added and before Frames(1) runs
		// it.
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PackageList);
		PackageListScene scene = Scene<PackageListScene>(SceneList.PackageList);
		scene.ScreenshotHelper = Build<PackageListScreenshotHelper>("Screenshot");
		// Four children each, one per shop category; shopItem indexes these grids by the category
		// cast to int.
		scene.ShopGrid = Children<UIGrid>(scene, "Grid", 4);
		scene.ShopParents = System.Array.ConvertAll(Children<Transform>(scene, "Parent", 4), t => t.gameObject);
		scene.ShopTextCategoryButtons = Children<RainbowColoredText>(scene, "Category", 4);
		ShopListItem item = Prefab<ShopListItem>("ShopItem");
		item.UIBtnBuy.gameObject.AddComponent<RainbowColoredText>();
		scene.ShopPrefab = item.gameObject;
		Frames(1);
		return scene;
	}

	private static ShopListItem shopItem(PackageListScene scene, ShopItemData.Category category, int id)
	{
		// Entries are named "shopItem" plus their id under their category's grid, so (Powerups, 1)
		// looks for "shopItem1" in grid (int)Powerups.
		return scene.ShopGrid[(int)category].transform.FindChild("shopItem" + id).GetComponent<ShopListItem>();
	}

	/// <summary>Opens PopupBuyItem for the entry as its Buy button does.</summary>
	private static PopupBuyItemScene buyPopup(ShopListItem item)
	{
		// One frame runs before the click and one after, so the popup is open and filled before it
		// is returned.
		Frames(1);
		item.gameObject.SendMessage("BtnBuy");
		PopupBuyItemScene popup = Scene<PopupBuyItemScene>(SceneList.PopupBuyItem);
		Frames(1);
		return popup;
	}

	private static PopupRequestUnlockWorldScene unlockPopup(PackageListScene scene)
	{
		scene.gameObject.SendMessage("BtnUnlock");
		PopupRequestUnlockWorldScene popup = Scene<PopupRequestUnlockWorldScene>(SceneList.PopupRequestUnlockWorld);
		Frames(1);
		return popup;
	}

	[Fact]
	public void WorldListShowsStatsAndCrowns_BuysAWorldUnlock_MovesOn()
	{
		// Six of nine levels completed, three levels with 3 fruits each (9 of 27), and a time of
		// 25 on level 0, which the labels count as 3 time points.
		GameManager game = StartGame();
		GameManager.WorldSavestate ws = game.getSavestate(0);
		for (int l = 0; l < 6; l++)
			ws.setLevelCompleted(l);
		for (int l = 0; l < 3; l++)
			ws.setCollectedFruits(l, 3);
		ws.setNeededTime(0, 25f);
		game.addCoins(1000);
		PackageListScene scene = openPackageList();

		Assert.Equal("1", scene.LblWorldID.text);
		Assert.False(scene.BtnArrowLeft.isEnabled);
		Assert.Equal("6/9", scene.LblLevelCompleted.text);
		Assert.Equal("crown1", scene.SpriteCrownLevelCompleted.spriteName);
		Assert.Equal("09/27", scene.LblFruitsCollected.text);
		Assert.Equal("crown0", scene.SpriteCrownFruitsCollected.spriteName);
		Assert.Equal("03/27", scene.LblTimePoints.text);
		Assert.False(scene.SpriteCrownTimePoints.gameObject.activeSelf);
		Assert.Equal("06/36", scene.LblAllCompleted.text);

		// World 1 needs 6 fruits and 3 time points: reached. World 2 needs 15 and 9.
		scene.gameObject.SendMessage("NextLevel");
		Assert.True(scene.ContainerUnlocked.activeSelf);
		scene.gameObject.SendMessage("NextLevel");
		Assert.True(scene.ContainerLocked.activeSelf);
		Assert.Equal("09", scene.LblFruitsHave.text);
		Assert.Equal("15", scene.LblFruitsNeed.text);
		Assert.Equal("3", scene.LblTimePointsHave.text);
		Assert.Equal("9", scene.LblTimePointsNeed.text);

		// The price is for what the world two pages on still lacks: 15 - 9 = 6 fruits and 9 - 3 =
		// 6 time points; at 50 a time point (see the next test) that is 300, leaving 180 for the 6
		// fruits, so 480 in all.
		PopupRequestUnlockWorldScene popup = unlockPopup(scene);
		Assert.Equal("480", popup.MoneyText.text);
		Assert.True(popup.GOBuyText.activeSelf);
		popup.gameObject.SendMessage("BtnBuy");
		// 1000 - 480 = 520 coins left.
		Assert.Equal(520, game.Coins);
		// Savestate index 2 is the world shown after the two NextLevel steps.
		Assert.True(game.getSavestate(2).Unlocked);
		Assert.True(scene.ContainerUnlocked.activeSelf);
		// The purchase also writes the profile file.
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat")));

		// The last world needs the early unlock; past it come more worlds.
		scene.gameObject.SendMessage("NextLevel");
		Assert.True(scene.ContainerEarlyUnlock.activeSelf);
		Assert.False(scene.ContainerUnlocked.activeSelf || scene.ContainerLocked.activeSelf);
		scene.gameObject.SendMessage("NextLevel");
		Assert.True(scene.ContainerMoreWorlds.activeSelf);
		Assert.False(scene.BtnArrowRight.isEnabled);
		// Two steps back land on savestate 2 again, and BtnNext hands that index to the level list
		// as resObject.
		scene.gameObject.SendMessage("LastLevel");
		scene.gameObject.SendMessage("LastLevel");
		scene.gameObject.SendMessage("BtnNext");
		SceneParam next = Switched(SceneList.PackageList, SceneList.LevelList);
		Assert.Equal("packageList", next.identifier);
		Assert.Equal((byte)2, next.resObject);
	}

	[Fact]
	public void UnlockPriceCountsOnlyWhatIsMissing_TooFewCoinsUnlockNothing()
	{
		GameManager game = StartGame();
		GameManager.WorldSavestate ws = game.getSavestate(0);
		// Seven levels with 3 fruits each give 21 fruits, more than the 15 needed.
		for (int l = 0; l < 7; l++)
			ws.setCollectedFruits(l, 3);
		ws.setNeededTime(0, 25f);
		// 299 coins is one short of the 300 the popup will ask.
		game.addCoins(299);
		PackageListScene scene = openPackageList();
		scene.gameObject.SendMessage("NextLevel");
		scene.gameObject.SendMessage("NextLevel");
		Assert.False(scene.ContainerFruitsLocked.activeSelf);
		Assert.True(scene.ContainerFruitsUnlocked.activeSelf);

		// 21 fruits cover the 15 needed; 6 of 9 time points are missing: 6 x 50.
		PopupRequestUnlockWorldScene popup = unlockPopup(scene);
		Assert.Equal("300", popup.MoneyText.text);
		Assert.True(popup.GONotEnoughMoney.activeSelf);
		Assert.False(popup.GOBuyText.activeSelf);
		popup.gameObject.SendMessage("BtnBuy");
		// The failed purchase leaves the coins and the world's lock as they were.
		Assert.Equal(299, game.Coins);
		Assert.False(game.getSavestate(2).Unlocked);
		Assert.True(scene.ContainerLocked.activeSelf);
	}

	[Fact]
	public void ShopListsEveryEntryInItsGrid_BuysAnAmountLimitedByCoins()
	{
		GameManager game = StartGame();
		game.addCoins(1000);
		PackageListScene scene = openPackageList();
		// Entry counts per category grid, in category order.
		Assert.Equal(new[] { 1, 2, 6, 1 }, System.Array.ConvertAll(scene.ShopGrid, g => g.transform.childCount));
		Assert.True(scene.ShopParents[2].activeSelf);
		Assert.False(scene.ShopParents[0].activeSelf);
		// Switching the list shows grid parent 1 and hides the parent shown before.
		scene.gameObject.SendMessage("ChangeShopListTo1");
		Assert.True(scene.ShopParents[1].activeSelf);
		Assert.False(scene.ShopParents[2].activeSelf);

		ShopListItem early = shopItem(scene, ShopItemData.Category.Item, 20);
		// At 5,000 the entry costs more than the 1000 coins held, and its buy button is off with
		// the X icon shown.
		Assert.Equal("5,000", early.PriceText.text);
		Assert.False(early.UIBtnBuy.isEnabled);
		Assert.True(early.XIcon.activeSelf);
		ShopListItem crane = shopItem(scene, ShopItemData.Category.Powerups, 1);
		Assert.Equal("Crane", crane.NameText.text);
		Assert.Equal("x0", crane.Amount.text);
		Assert.True(crane.UIBtnBuy.isEnabled);

		PopupBuyItemScene popup = buyPopup(crane);
		// One crane costs 150, and at amount 1 the left arrow is off.
		Assert.Equal("150", popup.PriceText.text);
		Assert.False(popup.LeftArrow.isEnabled);
		for (int i = 0; i < 5; i++)
			popup.gameObject.SendMessage("BtnMore");
		// Six cranes cost 900 of the 1000 coins; a seventh would not be covered.
		Assert.Equal("06", popup.AmountText.text);
		Assert.Equal("900", popup.PriceText.text);
		Assert.False(popup.RightArrow.isEnabled);
		Assert.True(popup.LeftArrow.isEnabled);
		popup.gameObject.SendMessage("BtnBuy");
		// 1000 - 900 = 100 coins remain, too few for another crane at 150, so the entry's buy
		// button turns off.
		Assert.Equal(100, game.Coins);
		Assert.Equal(6, BaseManager<InventoryManager>.Instance.getItemInPocket(InventoryManager.ItemList.Crane, false));
		Assert.Equal("x6", crane.Amount.text);
		Assert.False(crane.UIBtnBuy.isEnabled);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat")));
	}

	[Fact]
	public void OneTimeEntryIsBoughtOnce_FailedGrantRefunds()
	{
		GameManager game = StartGame();
		InventoryManager inventory = BaseManager<InventoryManager>.Instance;
		game.addCoins(3000);
		inventory.AddItem(InventoryManager.ItemList.Crane, 998, true);
		PackageListScene scene = openPackageList();

		ShopListItem hero = shopItem(scene, ShopItemData.Category.Character, 11);
		Assert.False(hero.Amount.gameObject.activeSelf);
		Assert.False(hero.ContainerBought.activeSelf);
		PopupBuyItemScene popup = buyPopup(hero);
		Assert.True(popup.ContainerOneTimeItem.activeSelf);
		// On a one-time entry BtnMore leaves the amount at one, so the price stays 2,500.
		popup.gameObject.SendMessage("BtnMore");
		Assert.Equal("2,500", popup.PriceText.text);
		popup.gameObject.SendMessage("BtnBuy");
		// 3000 - 2500 = 500.
		Assert.Equal(500, game.Coins);
		Assert.True(BaseManager<PlayerManager>.Instance.hasUnlockedCharacter(1));
		Assert.True(hero.ContainerBought.activeSelf);
		Assert.False(hero.ContainerOneTime.activeSelf);

		game.addCoins(2500);
		// A second purchase of the same character ends with the coins back at 3000 and still one
		// unlock item in the pocket.
		buyPopup(hero).gameObject.SendMessage("BtnBuy");
		Assert.Equal(3000, game.Coins);
		Assert.Equal(1, inventory.getItemInPocket(InventoryManager.ItemList.UnlockCharacter1, false));

		// 998 cranes and 2 more pass the 999 limit.
		popup = buyPopup(shopItem(scene, ShopItemData.Category.Powerups, 1));
		popup.gameObject.SendMessage("BtnMore");
		popup.gameObject.SendMessage("BtnBuy");
		Assert.Equal(3000, game.Coins);
		Assert.Equal(998, inventory.getItemInPocket(InventoryManager.ItemList.Crane, false));
	}
}
