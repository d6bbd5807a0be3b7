/*
 * Drives the level list, the pre-game popup and ad pacing through the scene manager, building each
 * scene's root object so the logic finds its widgets. Ingame opens with a level string such as
 * 0-0. Each further OnParam to it resets the room and asks for PopupPreIngame, and answering that
 * popup with Start makes the room run. Switched reads what a button asked the Switching popup to
 * load. The static ad counters in IngameScene are set by reflection before each Ingame opens,
 * because they outlive a single test.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 and 19: the level list, the pre-game popup and the ads before a level starts.</summary>
public class LevelListTests : GameTest
{
	/// <summary>
	/// The world number travels as the SceneParam's object; nine fruit sprites are built with
	/// Children because Build gives array fields only three, and two frames let the scene fill its
	/// list from the prefab.
	/// </summary>
	private static LevelListScene openLevelList(byte world)
	{
		BaseManager<SceneManager>.Instance.AddScene(SceneList.LevelList, new SceneParam("packageList", string.Empty, world));
		LevelListScene scene = Scene<LevelListScene>(SceneList.LevelList);
		scene.ScreenshotHelper = Build<LevelListScreenshotHelper>("Screenshot");
		scene.SpriteFruits = Children<UISprite>(scene, "Fruit", 9);
		LevelListItem item = Prefab<LevelListItem>("LevelItem");
		item.gameObject.AddComponent<UISprite>();
		item.gameObject.AddComponent<BoxCollider>();
		item.gameObject.AddComponent<UIButton>();
		scene.ListItemPrefab = item.gameObject;
		Frames(2);
		return scene;
	}

	/// <summary>Scene Ingame for a level of world 0, whose hint was seen; it asks for PopupPreIngame.</summary>
	private static IngameScene openIngame(string level)
	{
		freshAdPacing();
		// The key adds one to the third character's digit, so 0-0 gives hint_1-1 and 0-2 gives
		// hint_1-3; the fixed 1 before the dash fits world 0 only.
		PlayerPrefs.SetInt("hint_1-" + (level[2] - '0' + 1), 1);
		// Tilt control: no on-screen controller to build.
		BaseManager<GameManager>.Instance.ControllerType = 4;
		BaseManager<SceneManager>.Instance.AddScene(SceneList.Ingame, new SceneParam("levellist", string.Empty, level));
		IngameScene scene = Scene<IngameScene>(SceneList.Ingame);
		scene.Powerups = new[] { Build<PowerupIngame>("Powerup0"), Build<PowerupIngame>("Powerup1"), Build<PowerupIngame>("Powerup2") };
		Frames(1);
		return scene;
	}

	private static PopupPreIngameScene openPreIngame()
	{
		PopupPreIngameScene popup = Scene<PopupPreIngameScene>(SceneList.PopupPreIngame);
		popup.ListPowerupHolder = new[] { Build<PowerupHolderHelper>("Slot0"), Build<PowerupHolderHelper>("Slot1"), Build<PowerupHolderHelper>("Slot2") };
		CharacterListItem character = Prefab<CharacterListItem>("Character");
		character.gameObject.AddComponent<BoxCollider>();
		popup.CharacterPrefab = character.gameObject;
		PowerupListItem powerup = Prefab<PowerupListItem>("Powerup");
		// The drag component is added after Build and is given its list item by hand.
		powerup.gameObject.AddComponent<PowerUpDragNDrop>().MyListItem = powerup;
		popup.PowerupPrefab = powerup.gameObject;
		Frames(1);
		return popup;
	}

	/// <summary>Sends level 0-0 again: the room is reset and PopupPreIngame asked for, as on a retry.</summary>
	private static void offer(IngameScene ingame)
	{
		ingame.gameObject.SendMessage("OnParam", new SceneParam("levellist", string.Empty, "0-0"));
	}

	/// <summary>Answers PopupPreIngame with Start (offering the level first if needed): the room runs.</summary>
	private static void start(IngameScene ingame)
	{
		// Offers the level only when the popup is not loaded yet, so after openIngame's own offer
		// start goes straight to Start.
		if (!Loaded(SceneList.PopupPreIngame))
			offer(ingame);
		openPreIngame().gameObject.SendMessage("BtnStart");
		Frames(1);
		Assert.True(BaseManager<RoomManager>.Instance.Active);
	}

	[Fact]
	public void LevelListShowsProgress_SelectionFillsDetails_PlayOpensEachMode()
	{
		GameManager game = StartGame();
		GameManager.WorldSavestate ws = game.getSavestate(0);
		ws.setLevelCompleted(0);
		ws.setCollectedFruits(0, 2);
		ws.setNeededTime(0, 30f);
		LevelListScene scene = openLevelList(0);
		// With level 0 completed, two fruits and 30 s, item 0 is selected and shows white for
		// completed and fruit 1 but not fruit 2. Item 1 is unlocked but not completed, and item 2
		// is locked with its fruits hidden.
		LevelListItem[] items = scene.ListGrid.GetComponentsInChildren<LevelListItem>();
		Assert.Equal(9, items.Length);
		Assert.Equal("1-1", items[0].LblLevelName.text);
		Assert.True(items[0].SelectedBorder.activeSelf);
		Assert.Equal(Color.white, items[0].spriteCompleted.color);
		Assert.Equal(Color.white, items[0].spriteFruits[1].color);
		Assert.NotEqual(Color.white, items[0].spriteFruits[2].color);
		Assert.Equal("clock1", items[0].spriteTime.spriteName);
		Assert.False(items[1].GOLock.activeSelf);
		Assert.Equal(Color.black, items[1].spriteCompleted.color);
		Assert.True(items[2].GOLock.activeSelf);
		Assert.False(items[2].spriteFruits[0].gameObject.activeSelf);

		Assert.Equal("1-1", scene.LblCurrentLevel.text);
		Assert.True(scene.ContainerTimemodeUnlocked.activeSelf);
		Assert.False(scene.ContainerTimemodeLocked.activeSelf);
		// The best time of 30 s falls between gold 25.0 and bronze 60.0 and shows clock1.
		Assert.Equal("60.0", scene.LblTimemodeBronze.text);
		Assert.Equal("25.0", scene.LblTimemodeGold.text);
		Assert.Equal("30.0", scene.LblMyBestTime.text);
		Assert.Equal("clock1", scene.SpriteMyBestTime.spriteName);
		Assert.True(scene.ContainerHardmodeLocked.activeSelf);

		// ChangeListItem takes the pressed item from UIButton.current, so it is set before the
		// message.
		UIButton.current = items[1].GetComponent<UIButton>();
		scene.gameObject.SendMessage("ChangeListItem");
		Assert.Equal("1-2", scene.LblCurrentLevel.text);
		Assert.True(scene.ContainerTimemodeLocked.activeSelf);
		Assert.Equal(Color.black, scene.CompletedLevel.color);
		Assert.False(items[0].SelectedBorder.activeSelf);
		Assert.True(items[1].SelectedBorder.activeSelf);

		// In a clipped list that scrolls only vertically, centring keeps the list's x.
		UIPanel panel = new GameObject("Panel").AddComponent<UIPanel>();
		panel.clipping = UIDrawCall.Clipping.SoftClip;
		panel.gameObject.AddComponent<UIScrollView>().canMoveHorizontally = false;
		panel.transform.localPosition = new Vector3(50f, 0f, 0f);
		items[1].transform.parent = panel.transform;
		items[1].transform.localPosition = new Vector3(10f, -100f, 0f);
		items[1].CenterIt();
		// The item at local y -100 is centred by moving the panel up 100, from (50, 0) to (50,
		// 100); x stays 50 because horizontal scrolling is off.
		Assert.Equal(new Vector3(50f, 100f, 0f), panel.transform.localPosition);

		// Pairs of a button message and the level string the Switching popup must carry. Normal
		// mode plays the selected 0-1 and time mode adds _tm. Hard mode carries 0-0_hm even though
		// 0-1 is selected.
		string[] modes = { "PlayNormalMode", "0-1", "PlayTimeMode", "0-1_tm", "PlayHardMode", "0-0_hm" };
		for (int i = 0; i < modes.Length; i += 2)
		{
			scene.gameObject.SendMessage(modes[i]);
			Assert.Equal(modes[i + 1], Switched(SceneList.LevelList, SceneList.Ingame).resObject);
		}
	}

	[Fact]
	public void PreIngamePicksCharacterAndSlotsPowerups_StartBeginsTheLevelAndSaves()
	{
		GameManager game = StartGame();
		InventoryManager inventory = BaseManager<InventoryManager>.Instance;
		// With two Cranes and character 1 unlocked, character 1's padlock is off and the first
		// powerup shows x2.
		inventory.AddItem(InventoryManager.ItemList.Crane, 2, true);
		inventory.unlockItem(InventoryManager.ItemList.UnlockCharacter1, true);
		openIngame("0-0");
		Assert.True(Loaded(SceneList.PopupPreIngame));
		PopupPreIngameScene popup = openPreIngame();

		CharacterListItem[] characters = popup.CharacterGrid.GetComponentsInChildren<CharacterListItem>();
		Assert.True(characters[0].GOCheckmark.activeSelf);
		Assert.False(characters[1].GOPadlock.activeSelf);
		// Activating character 1 moves the checkmark and sets PlayerManager's current character.
		characters[1].gameObject.SendMessage("BtnActivateMe");
		Assert.Equal(1, BaseManager<PlayerManager>.Instance.CurrentCharacterID);
		Assert.True(characters[1].GOCheckmark.activeSelf);
		Assert.False(characters[0].GOCheckmark.activeSelf);

		PowerupListItem[] powerups = popup.ItemGrid.GetComponentsInChildren<PowerupListItem>();
		Assert.Equal(6, powerups.Length);
		Assert.Equal("x2", powerups[0].MyAmount.text);
		// The second powerup is not owned here, so its drag collider is off.
		Assert.False(powerups[1].DragCollider.enabled);
		PowerupHolderHelper slot = popup.ListPowerupHolder[1];
		// Both Cranes are dropped, into slots 1 and 2, which leaves x0 and turns dragging off;
		// clicking slot 2 empties it and hands one back, giving x1.
		powerups[0].gameObject.SendMessage("OnDragDropRelease", slot.gameObject);
		powerups[0].gameObject.SendMessage("OnDragDropRelease", popup.ListPowerupHolder[2].gameObject);
		Assert.Equal("x0", powerups[0].MyAmount.text);
		Assert.False(powerups[0].DragCollider.enabled);
		Assert.Equal("item_iconsmall1", slot.MyPowerup.spriteName);
		Assert.True(slot.MyGOBubble.activeSelf);
		popup.ListPowerupHolder[2].gameObject.SendMessage("BtnClickOnIt");
		Assert.Equal(InventoryManager.ItemList._NONE, inventory.getPowerupInSlot(2));
		Assert.Equal("x1", powerups[0].MyAmount.text);

		// Start runs the room, writes profile.dat and keeps the Crane in slot 1.
		popup.gameObject.SendMessage("BtnStart");
		Assert.True(BaseManager<RoomManager>.Instance.Active);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat")));
		Assert.Equal(InventoryManager.ItemList.Crane, inventory.getPowerupInSlot(1));
	}

	[Fact]
	public void LockedLevelsAndUncompletedTimeModeDoNotStart_BackReturnsToTheLevelList()
	{
		GameManager game = StartGame();
		game.getSavestate(0).setLevelCompleted(0);
		// Only level 0 is completed, so 0-2 is locked. The check inside the loop runs before each
		// message: it covers 0-2, 3-0 and 0-1_tm, while 0-0_tm, the time mode of the completed
		// level, opens the popup.
		IngameScene ingame = openIngame("0-2");
		// The last world also needs its early unlock; time mode needs the level completed.
		foreach (string level in new[] { "3-0", "0-1_tm", "0-0_tm" })
		{
			Assert.False(Loaded(SceneList.PopupPreIngame) || Loaded(SceneList.PopupHint));
			ingame.gameObject.SendMessage("OnParam", new SceneParam("levellist", string.Empty, level));
		}
		Assert.True(Loaded(SceneList.PopupPreIngame));

		// Back leaves the room stopped, asks for LevelList with the pair 0, 0, and writes no
		// profile.
		openPreIngame().gameObject.SendMessage("BtnBack");
		Assert.False(BaseManager<RoomManager>.Instance.Active);
		SceneParam back = Switched(SceneList.Ingame, SceneList.LevelList);
		Assert.Equal(new byte[] { 0, 0 }, back.resObject);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat")));
	}

	/// <summary>The ad pacing is static in IngameScene: each test starts it as a fresh game does.</summary>
	private static void freshAdPacing()
	{
		// Two starts and sixty seconds are the values each ad test counts down from.
		typeof(IngameScene).GetField("m_nbUntilNextAd", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 2);
		typeof(IngameScene).GetField("m_timeUntilNextAd", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 60f);
	}

	[Fact]
	public void AdPlaysAfterTwoStartsAndAMinuteInRooms_ThenTheLevelStarts()
	{
		StartGame();
		IngameScene ingame = openIngame("0-0");
		int ads = 0;
		BaseManager<AdManager>.Instance.AdFinishedAction += () => ads++;
		// The first two starts use up the count of two without an ad. The third start comes after
		// more than a minute in rooms and plays one.
		start(ingame);
		Frames(61, 1f);
		start(ingame);
		Assert.Equal(0, ads);
		// Unity Ads reports the ad finished on the next frame; the level then starts (start checks
		// that the room runs).
		start(ingame);
		Assert.Equal(1, ads);
		// The pacing starts over after an ad: two starts, the level after the ad the first, and a minute.
		Frames(61, 1f);
		start(ingame);
		Assert.Equal(1, ads);
		start(ingame);
		Assert.Equal(2, ads);
		// Three starts in a row use up the count but not the minute, so no third ad plays.
		for (int i = 0; i < 3; i++)
			start(ingame);
		Assert.Equal(2, ads);
	}

	[Fact]
	public void AdMobInterstitialIsShownOnce_TheNextIsRequestedWhenItCloses()
	{
		StartGame();
		AdManager ads = BaseManager<AdManager>.Instance;
		AndroidAdMobController admob = SA_Singleton<AndroidAdMobController>.instance;
		ads.setAdType(AdManager.AdType.AdMob);
		Frames(1);
		// A loaded interstitial lets one showAd succeed, and a second call before it closes fails.
		admob.OnInterstitialLoaded();
		Assert.True(ads.showAd());
		Assert.False(ads.showAd());
		// The log is kept from here, so only what closing the interstitial writes is checked.
		StringWriter log = KeepLog();
		admob.OnInterstitialClosed();
		Assert.Contains("AdMob: interstitial requested", log.ToString());
	}

	[Fact]
	public void AdPacingCountsOnlyTimeInRooms_NoAdsBundleShowsNone()
	{
		StartGame();
		IngameScene ingame = openIngame("0-0");
		int ads = 0;
		BaseManager<AdManager>.Instance.AdFinishedAction += () => ads++;
		start(ingame);
		start(ingame);
		// A minute with the pre-game popup open, no room running.
		offer(ingame);
		Frames(61, 1f);
		start(ingame);
		Assert.Equal(0, ads);

		// Bundle 1001 stops the ads: a further minute and a start still play none.
		BaseManager<InventoryManager>.Instance.BuyBundle(1001);
		Frames(61, 1f);
		start(ingame);
		Assert.Equal(0, ads);
	}
}
