/*
 * Tests that a saved profile survives a restart. Each round trip sets state, calls SaveGame, wipes
 * the engine with EngineHost.Clear and starts the game again, which reads the profile back. Other
 * tests cover a world unlocked through a later world, WorldData's own serialization, and a damaged
 * profile being replaced while a backup is kept.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SavingTests : GameTest
{
	[Fact]
	public void SaveRestoresTheProfile()
	{
		GameManager game = StartGame();
		InventoryManager inventory = BaseManager<InventoryManager>.Instance;
		game.addCoins(1234);
		GameManager.WorldSavestate world = game.getSavestate(0);
		world.setLevelCompleted(0);
		world.setCollectedFruits(0, 3);
		world.setNeededTime(0, 20f);
		world.setHighscore(4321);
		game.unlockWorld(2);
		// Set before saving and reset to English after the wipe, so "German" can only come back
		// from the save.
		Localization.language = "German";
		game.ControllerType = 4;
		game.InputMirror = false;
		// One step up reads back as a scale factor of 2.
		game.incScaleFactor();
		inventory.AddItem(InventoryManager.ItemList.UnlockCharacter1, 1, true);
		BaseManager<PlayerManager>.Instance.setCharacter(1);
		inventory.AddItem(InventoryManager.ItemList.Crane, 5, true);
		// Five cranes go into the pocket and one is put into slot 1; after loading, the pocket
		// reads 4 and the slot holds the crane.
		inventory.PutItemIntoSlot(1, InventoryManager.ItemList.Crane);
		inventory.BuyBundle(CGlobals.BUNDLE_REMOVE_ADS);
		BaseManager<AchievementManager>.Instance.addLevelPlayed(0, 0, 0);
		game.SaveGame();

		EngineHost.Clear();
		Localization.language = "English";
		game = StartGame();
		inventory = BaseManager<InventoryManager>.Instance;
		world = game.getSavestate(0);
		Assert.Equal(1234, game.Coins);
		Assert.True(world.isLevelCompleted(0));
		Assert.Equal(3, world.getCollectedFruits(0));
		// The time of 20 on level 0 reads back as 3 clocks.
		Assert.Equal(3, world.getCollectedClock(0));
		Assert.Equal(4321, world.getHighscore());
		Assert.True(game.getSavestate(2).Unlocked);
		// Only savestate 2 was unlocked directly, so savestate 3 stays locked.
		Assert.False(game.getSavestate(3).Unlocked);
		Assert.Equal("German", Localization.language);
		Assert.Equal(4, game.ControllerType);
		Assert.False(game.InputMirror);
		Assert.Equal(2f, game.ControllerScaleFactor);
		Assert.Equal(1, BaseManager<PlayerManager>.Instance.CurrentCharacterID);
		Assert.Equal(4, inventory.getItemInPocket(InventoryManager.ItemList.Crane, false));
		Assert.Equal(InventoryManager.ItemList.Crane, inventory.getPowerupInSlot(1));
		Assert.True(inventory.hasBoughtBundle(CGlobals.BUNDLE_REMOVE_ADS));
		Assert.Equal(1, BaseManager<AchievementManager>.Instance.getLevelPlayed(0, 0, 0));
	}

	[Fact]
	public void WorldUnlockedByALaterWorldStaysUnlockedAfterLoading()
	{
		GameManager game = StartGame();
		Assert.False(game.getSavestate(1).Unlocked);
		// Unlocking savestate 2 also leaves savestate 1 unlocked, as checked before and after the
		// reload.
		game.unlockWorld(2); // bought
		GameManager.WorldSavestate world3 = game.getSavestate(2);
		world3.setNeededTime(0, 30f); // gold: 3 time points
		world3.setCollectedFruits(0, 3);
		world3.setCollectedFruits(1, 3);
		Assert.True(game.getSavestate(1).Unlocked);
		game.SaveGame();

		EngineHost.Clear();
		// The log kept while loading must hold no checksum error for this save.
		StringWriter log = KeepLog();
		game = StartGame();
		Assert.True(game.getSavestate(1).Unlocked);
		Assert.DoesNotContain("Checksum error", log.ToString());
	}

	[Fact]
	public void WorldDataWithClearedRequirementsReadsBack()
	{
		WorldData world = new WorldData(1);
		world.setRequirements(6, 3, 100);
		world.clearRequirements();
		MemoryStream ms = new MemoryStream();
		world.seralize(ms);
		// Rewound so the constructor reads the stream from its start.
		ms.Position = 0;
		Assert.False(new WorldData(ms).NeedToUnlock);
	}

	[Fact]
	public void UnreadableSaveResetsTheGameAndKeepsABackup()
	{
		string folder = Application.persistentDataPath;
		string profile = Path.Combine(folder, "profile.dat");
		// Two damages, one per pass: byte 0 set to 12, or the file cut to half its length.
		for (int damage = 0; damage < 2; damage++)
		{
			GameManager game = StartGame();
			game.addCoins(500);
			game.SaveGame();
			byte[] save = File.ReadAllBytes(profile);
			if (damage == 0)
				save[0] = 12;
			else
				System.Array.Resize(ref save, save.Length / 2);
			File.WriteAllBytes(profile, save);
			EngineHost.Clear();

			game = StartGame();
			Assert.Equal(0, game.Coins);
			// Loading the damaged profile resets the coins to 0, leaves exactly one backup, and
			// writes a new profile whose first byte is 11.
			Assert.Single(Directory.GetFiles(folder, "profilebak_*.dat"));
			Assert.Equal(11, File.ReadAllBytes(profile)[0]);
			EngineHost.Clear();
			// The backups are deleted so that the next pass starts with none.
			foreach (string backup in Directory.GetFiles(folder, "profilebak_*.dat"))
				File.Delete(backup);
		}
	}
}
