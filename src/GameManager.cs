/*
 * Keeps the game's global state: it loads world and shop definitions from the bundled Data/cfg
 * resource, then loads the player profile from profile.dat into coins, per-world progress,
 * settings and the inventory and achievement managers. Coins and progress are held in CodeStage
 * ObscuredTypes, which keep values in an encoded form in memory, and the profile file stores that
 * encoded form. Coin changes first go into a buffer and are committed by a timed flush. Per-world
 * progress lives in nested WorldSavestate objects, whose unlock flags depend on fruit and clock
 * totals across all worlds, so any progress change triggers a refresh of every world. The class
 * also computes rewards and scores, hands out coupon rewards and shows one-time hint popups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GameManager : BaseManager<GameManager>
{
	public float ScrollViewHelpOffsetX;

	public WorldData[] Worlds;

	public ShopItemData[] ShopData;

	public GameManager()
	{
		this.m_couponItems = new List<InventoryManager.ItemList>();
		this.m_saveStates = new List<GameManager.WorldSavestate>();
	}

	/// <summary>
	/// Includes coins still waiting in the buffer, so spending checks and saves already see pending
	/// additions and removals.
	/// </summary>
	public int Coins
	{
		get
		{
			return (int)this.m_coins + (int)this.m_coinBuffer;
		}
	}

	/// <summary>
	/// Only the committed amount, without changes still waiting for flushCoinBuffer.
	/// </summary>
	public int CoinsTimed
	{
		get
		{
			return (int)this.m_coins;
		}
	}

	public bool InputMirror
	{
		get
		{
			return this.m_inputMirror;
		}
		set
		{
			this.m_inputMirror = value;
		}
	}

	public byte ControllerType
	{
		get
		{
			return this.m_controllerType;
		}
		// If diagonal controls are not allowed, values 1 and 2 are stored as 3; every other value
		// is stored unchanged.
		set
		{
			byte controllerType = value;
			if (!CGlobals.ControlsAllowDiagonal && (controllerType == 1 || controllerType == 2))
			{
				controllerType = 3;
			}
			this.m_controllerType = controllerType;
		}
	}

	public float ControllerScaleFactor
	{
		// Maps the stored step 0..5 to a factor from 0.75 to 2.0 in steps of 0.25; any other
		// stored value, such as one read from a profile, gives 1.0. The default step 4 gives 1.75.
		get
		{
			if (this.m_controllerScale == 0)
			{
				return 0.75f;
			}
			if (this.m_controllerScale == 1)
			{
				return 1f;
			}
			if (this.m_controllerScale == 2)
			{
				return 1.25f;
			}
			if (this.m_controllerScale == 3)
			{
				return 1.5f;
			}
			if (this.m_controllerScale == 4)
			{
				return 1.75f;
			}
			if (this.m_controllerScale == 5)
			{
				return 2f;
			}
			return 1f;
		}
	}

	/// <summary>
	/// Cycles through the steps 0..5, wrapping from 5 back to 0.
	/// </summary>
	public void incScaleFactor()
	{
		this.m_controllerScale += 1;
		if (this.m_controllerScale > 5)
		{
			this.m_controllerScale = 0;
		}
		if (this.m_controllerScale < 0)
		{
			this.m_controllerScale = 5;
		}
	}

	public override void OnStart()
	{
		base.OnStart();
		if (Application.systemLanguage == SystemLanguage.German)
		{
			Localization.language = "German";
		}
		else
		{
			Localization.language = "English";
		}
		this.loadData();
	}

	/// <summary>
	/// Data/cfg layout: a world-count byte, that many WorldData records, a shop-count byte and that
	/// many ShopItemData records. The worlds must exist before LoadGame, because building a
	/// WorldSavestate reads Worlds. Any exception while loading the profile resets the game, which
	/// also writes a backup and a fresh profile.
	/// </summary>
	private void loadData()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("Data/cfg");
		MemoryStream stream = new MemoryStream(textAsset.bytes);
		byte worldCount = CUtils.ReadFromStreamByte(stream);
		this.Worlds = new WorldData[worldCount];
		for (byte worldID = 0; worldID < worldCount; worldID += 1)
		{
			this.Worlds[worldID] = new WorldData(stream);
		}
		byte shopItemCount = CUtils.ReadFromStreamByte(stream);
		this.ShopData = new ShopItemData[shopItemCount];
		for (int i = 0; i < shopItemCount; i++)
		{
			this.ShopData[i] = new ShopItemData(stream);
		}
		try
		{
			this.LoadGame();
		}
		catch (Exception ex)
		{
			this.ResetGame();
			CDebug.LogError(ex.Message + ";" + ex.Source + ";" + ex.StackTrace);
		}
		// Runs after every load and after the reset path alike, so bundle 10 and the first
		// character are granted again on each start.
		this.defaultUnlockingStuff();
	}

	private void defaultUnlockingStuff()
	{
		BaseManager<TrackingManager>.Instance.disableLogging();
		BaseManager<InventoryManager>.Instance.BuyBundle(10, true);
		BaseManager<InventoryManager>.Instance.unlockItem(InventoryManager.ItemList.UnlockCharacter0, true);
		BaseManager<TrackingManager>.Instance.enableLogging();
	}

	public void addCoins(int value, float delay = 0f)
	{
		// Zero and negative amounts are ignored; use remCoins to spend.
		if (value <= 0)
		{
			return;
		}
		this.m_coinBuffer = (int)this.m_coinBuffer + value;
		// The flush moves the whole buffer, not just this amount, so whichever scheduled flush
		// fires first commits every pending change.
		BaseManager<TimeManager>.Instance.addTimedCall(this.flushCoinBuffer, delay, true);
	}

	/// <summary>
	/// Returns false and changes nothing for a negative amount or when the balance, counting the
	/// buffer, is too small. Example: addCoins(50, 2) then remCoins(20) leaves a buffer of 30; the
	/// immediate flush commits 30 and the later one adds 0.
	/// </summary>
	public bool remCoins(int value, float delay = 0f)
	{
		if (value < 0)
		{
			return false;
		}
		if (this.Coins < value)
		{
			return false;
		}
		this.m_coinBuffer = (int)this.m_coinBuffer - value;
		BaseManager<TimeManager>.Instance.addTimedCall(this.flushCoinBuffer, delay, true);
		return true;
	}

	private void flushCoinBuffer()
	{
		this.m_coins = (int)this.m_coins + (int)this.m_coinBuffer;
		this.m_coinBuffer = 0;
	}

	public void calcReward(bool survived, bool isTime, byte world, byte level, int points, out int reward, out InventoryManager.ItemList item)
	{
		reward = 0;
		item = InventoryManager.ItemList._NONE;
		if (!survived)
		{
			return;
		}
		GameManager.WorldSavestate savestate = this.getSavestate(world);
		if (reward <= 0)
		{
			reward = 0;
		}
		else
		{
			reward = Mathf.FloorToInt(reward / 5f) * 5;
		}
		// In clock mode the stored clock rating (0..3) is compared; otherwise the fruits collected
		// in that level (0..3).
		int oldPoints;
		if (isTime)
		{
			oldPoints = savestate.getCollectedClock(level);
		}
		else
		{
			oldPoints = savestate.getCollectedFruits(level);
		}
		int pointsReward = 0;
		// Coins pay only for points up to 2 that were not earned before. Example: level reward
		// 100, old 0, points 3 gives 100 * (2 - 0) = 200; with old 2 nothing more is paid.
		if (points > oldPoints && oldPoints < 2)
		{
			pointsReward = BaseManager<GameManager>.Instance.Worlds[world].getReward(level) * (Mathf.Min(2, points) - oldPoints);
		}
		// An item drops only when 3 points are reached and beat the stored result. Its roll uses
		// the level reward divided by 200, so a reward of 100 gives 0.5.
		if (points > oldPoints && points == 3)
		{
			item = this.getRandomItem(BaseManager<GameManager>.Instance.Worlds[world].getReward(level) / 200f);
		}
		reward += pointsReward;
		Debug.Log("REWARD: " + reward + "; " + item.ToString());
	}

	public int calcScoreModeReward(byte finishedlevel, byte world, int score)
	{
		// Scores under 100000 earn nothing.
		if (score < 100000)
		{
			return 0;
		}
		int reward = 0;
		for (int i = 0; i < CGlobals.MAX_LEVEL; i++)
		{
			reward += this.Worlds[world].getReward((byte)i);
		}
		// The float cast keeps the division fractional. Example: the world's level rewards summing
		// to 1000, a score at half of MAX_HIGHSCORE and every level finished give 1000 * 0.5 * 1 *
		// 0.5 = 250, floored to a multiple of 5 with a minimum of 5.
		float share = (float)score / CGlobals.MAX_HIGHSCORE;
		share *= (float)finishedlevel / CGlobals.MAX_LEVEL;
		share *= 0.5f;
		reward = Mathf.FloorToInt(reward * share / 5f) * 5;
		if (reward < 5)
		{
			reward = 5;
		}
		return reward;
	}

	/// <summary>
	/// Example: survived on level 0 with fruits [1,1] gives 5000 + 1000 + 1000, plus 2 * (1500 * 2)
	/// for the fruits, which is 13000, times 1.0. Level 8 adds 3333, and its multiplier is 1 + 8 *
	/// 0.25 = 3.
	/// </summary>
	public int calcScore(bool survived, byte level, byte[] fruits)
	{
		int score = 0;
		if (survived)
		{
			score += 5000;
		}
		if (level == 8)
		{
			score += 3333;
		}
		if (fruits.Length > 0)
		{
			score += 1000;
		}
		if (fruits.Length > 1)
		{
			score += 1000;
		}
		if (fruits.Length > 2)
		{
			score += 3000;
		}
		// Each fruit is multiplied by how many fruits share its value, so n equal fruits add n * n
		// times their base value.
		for (int i = 0; i < fruits.Length; i++)
		{
			int fruitScore = 1000 + 500 * fruits[i];
			int sameFruits = 0;
			for (int j = 0; j < fruits.Length; j++)
			{
				if (fruits[j] == fruits[i])
				{
					sameFruits++;
				}
			}
			fruitScore *= sameFruits;
			score += fruitScore;
		}
		score = (int)(score * (1f + level * 0.25f));
		return score;
	}

	/// <summary>
	/// Linear search returning the first match, or null when no item has that ID.
	/// </summary>
	public ShopItemData getShopItem(int id)
	{
		for (int i = 0; i < this.ShopData.Length; i++)
		{
			if (this.ShopData[i].ID == id)
			{
				return this.ShopData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Chooses the early-unlock item from the number of loaded worlds (4 to 9); any other world
	/// count gives false.
	/// </summary>
	public bool curEarlyUnlock()
	{
		if (this.Worlds.Length == 4)
		{
			return BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld4);
		}
		if (this.Worlds.Length == 5)
		{
			return BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld5);
		}
		if (this.Worlds.Length == 6)
		{
			return BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld6);
		}
		if (this.Worlds.Length == 7)
		{
			return BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld7);
		}
		if (this.Worlds.Length == 8)
		{
			return BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld8);
		}
		return this.Worlds.Length == 9 && BaseManager<InventoryManager>.Instance.hasItem(InventoryManager.ItemList.EarlyUnlockWorld9);
	}

	public bool shouldShowStarterPackage()
	{
		// Requires a mobile build, an initialized MobileManager, bundle 1000 not yet bought and at
		// least 3 completed levels across all worlds.
		return CGlobals.IsMobile && BaseManager<MobileManager>.Instance.Init && !BaseManager<InventoryManager>.Instance.hasBoughtBundle(1000) && this.getNbOfCompletedLevel() >= 3;
	}

	public bool shouldShowRatingPopup()
	{
		// Same mobile checks with bundle 1002, plus at least 9 completed levels and at least 2
		// leading unlocked worlds.
		return CGlobals.IsMobile && BaseManager<MobileManager>.Instance.Init && !BaseManager<InventoryManager>.Instance.hasBoughtBundle(1002) && this.getNbOfCompletedLevel() >= 9 && this.getNbOfUnlockedWorlds() >= 2;
	}

	public InventoryManager.ItemList getRandomItem(float magicfind)
	{
		int maxRoll = 24;
		// Unity's integer Range excludes its upper bound, so the start roll is uniform over 0..24.
		int roll = UnityEngine.Random.Range(0, maxRoll + 1);
		bool rollOn = true;
		// Each step moves up by one with probability magicfind and stops at the first failure or
		// at 24. With magicfind 0 the start roll is kept; higher values push results toward the
		// rarer high bands.
		while (roll < maxRoll && rollOn)
		{
			if (UnityEngine.Random.value < magicfind)
			{
				roll++;
			}
			else
			{
				rollOn = false;
			}
		}
		// Band widths: 5 values Crane, 5 Bike, 4 Barrel, 4 Wings, 4 Statue, 2 Token and 1 Broom.
		if (roll >= 0 && roll <= 4)
		{
			return InventoryManager.ItemList.Crane;
		}
		if (roll >= 5 && roll <= 9)
		{
			return InventoryManager.ItemList.Bike;
		}
		if (roll >= 10 && roll <= 13)
		{
			return InventoryManager.ItemList.Barrel;
		}
		if (roll >= 14 && roll <= 17)
		{
			return InventoryManager.ItemList.Wings;
		}
		if (roll >= 18 && roll <= 21)
		{
			return InventoryManager.ItemList.Statue;
		}
		if (roll >= 22 && roll <= 23)
		{
			return InventoryManager.ItemList.Token;
		}
		if (roll >= 24 && roll <= 24)
		{
			return InventoryManager.ItemList.Broom;
		}
		return InventoryManager.ItemList._NONE;
	}

	public void LoadGame()
	{
		MemoryStream memoryStream = CUtils.readPersistentFile("profile.dat");
		// Without a profile file nothing is read and the defaults from the field initializers stay
		// in place.
		if (memoryStream != null)
		{
			byte version = CUtils.ReadFromStreamByte(memoryStream);
			// Versions other than 10 and 11 throw; loadData catches this and resets the game.
			if (version < 10 || version > 11)
			{
				throw new OutOfDateException("Savegame has invalid version " + version);
			}
			string checksum = CUtils.ReadFromStreamString(memoryStream);
			// Version 10 stored plain coin values; version 11 stores the ObscuredInt encoded form,
			// which SetEncrypted restores.
			if (version == 10)
			{
				this.m_coins = CUtils.ReadFromStreamInt(memoryStream);
			}
			else
			{
				this.m_coins.SetEncrypted(CUtils.ReadFromStreamInt(memoryStream));
			}
			byte saveStateCount = CUtils.ReadFromStreamByte(memoryStream);
			// Loaded states are appended to the list without clearing it first.
			for (int i = 0; i < saveStateCount; i++)
			{
				this.m_saveStates.Add(new GameManager.WorldSavestate(memoryStream));
			}
			// Each WorldSavestate computes its unlock flag while the list is still incomplete, so
			// this refresh redoes it with every world's totals in place.
			this.refreshSaveStates();
			// The read order here must match the write order in SaveGame field for field.
			Localization.language = CUtils.ReadFromStreamString(memoryStream);
			this.m_inputMirror = CUtils.ReadFromStreamBool(memoryStream);
			this.m_controllerType = CUtils.ReadFromStreamByte(memoryStream);
			this.m_controllerScale = CUtils.ReadFromStreamByte(memoryStream);
			byte characterID = CUtils.ReadFromStreamByte(memoryStream);
			BaseManager<InventoryManager>.Instance.DeSerialize(memoryStream);
			BaseManager<AchievementManager>.Instance.Deserialize(memoryStream);
			BaseManager<PlayerManager>.Instance.setCharacter(characterID);
			// The checksum is compared only after coins and states are loaded, because
			// calcChecksum hashes them; a mismatch is only logged and the loaded data is kept.
			if (checksum != this.calcChecksum())
			{
				CDebug.LogError("Checksum error -.-");
			}
		}
	}

	public void SaveGame()
	{
		this.SaveGame("profile", false, false);
	}

	private void SaveGame(string filename, bool uploadIt, bool backup)
	{
		MemoryStream memoryStream = new MemoryStream();
		// Backup files start with the text "bak" and a byte 9 before the version byte, so their
		// head differs from profile.dat.
		if (backup)
		{
			CUtils.WriteToStream(memoryStream, "bak");
			CUtils.WriteToStream(memoryStream, (byte)9);
		}
		CUtils.WriteToStream(memoryStream, (byte)11);
		CUtils.WriteToStream(memoryStream, this.calcChecksum());
		// Saves Coins, which includes the buffer, so pending changes are written as committed.
		ObscuredInt obscuredInt = this.Coins;
		CUtils.WriteToStream(memoryStream, obscuredInt.GetEncrypted());
		// The count is written as a byte.
		CUtils.WriteToStream(memoryStream, (byte)this.m_saveStates.Count);
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			this.m_saveStates[i].Serialize(memoryStream);
		}
		CUtils.WriteToStream(memoryStream, Localization.language);
		CUtils.WriteToStream(memoryStream, this.m_inputMirror);
		CUtils.WriteToStream(memoryStream, this.m_controllerType);
		CUtils.WriteToStream(memoryStream, this.m_controllerScale);
		CUtils.WriteToStream(memoryStream, (byte)BaseManager<PlayerManager>.Instance.CurrentCharacterID);
		BaseManager<InventoryManager>.Instance.Serialize(memoryStream);
		BaseManager<AchievementManager>.Instance.Serialize(memoryStream);
		CUtils.writePersistentFile(filename + ".dat", memoryStream);
		if (uploadIt)
		{
			Debug.LogWarning("TODO: SaveGame Upload");
		}
	}

	/// <summary>
	/// The backup runs first, so the current progress is written to disk before anything is
	/// cleared; the fresh state is then saved over profile.dat.
	/// </summary>
	public void ResetGame()
	{
		this.MakeGameBackup();
		this.ResetHints();
		this.m_coins = 0;
		this.m_saveStates.Clear();
		BaseManager<InventoryManager>.Instance.reset();
		BaseManager<AchievementManager>.Instance.reset();
		this.defaultUnlockingStuff();
		this.SaveGame();
	}

	public void MakeGameBackup()
	{
		DateTime now = DateTime.Now;
		// The name uses local time down to the second, so two backups within the same second share
		// a file name.
		this.SaveGame("profilebak_" + now.Year + "_" + now.Month + "_" + now.Day + "_" + now.Hour + "_" + now.Minute + "_" + now.Second, true, true);
	}

	/// <summary>
	/// Concatenates the device ID, coin total, world count and each world's checksum, ends with the
	/// device ID again and hashes the result with CUtils.CreateMD5. A profile read where
	/// GetDeviceID differs therefore gives a different checksum.
	/// </summary>
	private string calcChecksum()
	{
		string text = CGlobals.GetDeviceID() + this.Coins.ToString() + this.m_saveStates.Count.ToString();
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			text += this.m_saveStates[i].calcChecksum();
		}
		text += CGlobals.GetDeviceID();
		return CUtils.CreateMD5(text);
	}

	/// <summary>
	/// Entries are separated by ';' and fields by '|': "m|N" adds N coins, "i|N" adds item N and
	/// "r|N" rolls a random item with magicfind N/200 right away. Example: "m|100;r|50" holds 100
	/// coins and one item rolled at 0.25. Other tags and empty entries are skipped; a non-numeric N
	/// makes int.Parse throw. Returns a summary in the same separator style.
	/// </summary>
	public string calcCouponRewards(string couponText)
	{
		Debug.Log("Coupon Text: " + couponText);
		string text = string.Empty;
		// Each call replaces the pending coupon result, so only the most recent coupon is kept for
		// receiveCouponRewards.
		this.m_couponMoney = 0;
		this.m_couponItems.Clear();
		string[] entries = couponText.Split(';');
		for (int i = 0; i < entries.Length; i++)
		{
			string[] entry = entries[i].Split('|');
			if (entry[0] == "m")
			{
				this.m_couponMoney = (int)this.m_couponMoney + int.Parse(entry[1]);
				text += ((text.Length <= 0) ? string.Empty : ";") + "m|" + int.Parse(entry[1]);
			}
			else if (entry[0] == "i")
			{
				InventoryManager.ItemList itemList = (InventoryManager.ItemList)int.Parse(entry[1]);
				this.m_couponItems.Add(itemList);
				text += ((text.Length <= 0) ? string.Empty : ";") + "i|" + (int)itemList + "::" + itemList.ToString();
			}
			else if (entry[0] == "r")
			{
				InventoryManager.ItemList randomItem = this.getRandomItem(int.Parse(entry[1]) / 200f);
				this.m_couponItems.Add(randomItem);
				text += ((text.Length <= 0) ? string.Empty : ";") + "r|" + int.Parse(entry[1]) + "::" + (int)randomItem + "-" + randomItem.ToString();
			}
		}
		return text;
	}

	/// <summary>
	/// Grants the coins and items stored by calcCouponRewards, shows the reward popup only when
	/// something was granted, then saves.
	/// </summary>
	public void receiveCouponRewards()
	{
		RewardParam rewardParam = new RewardParam();
		if ((int)this.m_couponMoney > 0)
		{
			rewardParam.AddReward(false, (int)this.m_couponMoney);
			BaseManager<GameManager>.Instance.addCoins((int)this.m_couponMoney, 0f);
		}
		for (int i = 0; i < this.m_couponItems.Count; i++)
		{
			rewardParam.AddReward(true, (int)this.m_couponItems[i]);
			BaseManager<InventoryManager>.Instance.AddItem(this.m_couponItems[i], 1, true);
		}
		if (rewardParam.hasNextReward())
		{
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupReceiveReward, true, rewardParam, true);
		}
		this.SaveGame();
	}

	public bool showHintWindow(byte wid, byte lid, byte mid)
	{
		// World and level are shown 1-based, with "T" only when mid is 1; for example wid 0, lid
		// 3, mid 1 gives "1-4T".
		string text = (wid + 1).ToString() + "-" + (lid + 1).ToString() + ((mid != 1) ? string.Empty : "T");
		string hintSprite = this.getHintSprite(text);
		if (hintSprite == null)
		{
			return false;
		}
		// Each hint is shown once; the PlayerPrefs key "hint_" plus the ID records that it was
		// shown, and ResetHints clears those keys.
		bool alreadyShown = PlayerPrefs.GetInt("hint_" + text, 0) == 1;
		if (alreadyShown)
		{
			return false;
		}
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupHint, true, new SceneParam("hint", string.Empty, new string[]
		{
			hintSprite,
			"Hint" + text
		}), true);
		PlayerPrefs.SetInt("hint_" + text, 1);
		return true;
	}

	/// <summary>
	/// Returns the sprite name for the 14 IDs that have a hint, and null for every other ID.
	/// </summary>
	private string getHintSprite(string id)
	{
		bool hasHint = false;
		if (id == "1-1")
		{
			hasHint = true;
		}
		if (id == "1-2")
		{
			hasHint = true;
		}
		if (id == "1-3")
		{
			hasHint = true;
		}
		if (id == "1-4")
		{
			hasHint = true;
		}
		if (id == "1-4T")
		{
			hasHint = true;
		}
		if (id == "1-5")
		{
			hasHint = true;
		}
		if (id == "1-6")
		{
			hasHint = true;
		}
		if (id == "1-7")
		{
			hasHint = true;
		}
		if (id == "1-8")
		{
			hasHint = true;
		}
		if (id == "1-9")
		{
			hasHint = true;
		}
		if (id == "2-1")
		{
			hasHint = true;
		}
		if (id == "2-7")
		{
			hasHint = true;
		}
		if (id == "3-1")
		{
			hasHint = true;
		}
		if (id == "4-1")
		{
			hasHint = true;
		}
		if (hasHint)
		{
			if (id == "1-1")
			{
				return "hint_1-1";
			}
			if (id == "1-2")
			{
				return "item_iconbig1";
			}
			if (id == "1-3")
			{
				return "hint_1-3";
			}
			if (id == "1-4")
			{
				return "item_iconbig3";
			}
			if (id == "1-4T")
			{
				return "item_iconbig2";
			}
			if (id == "1-5")
			{
				return "hint_1-5";
			}
			if (id == "1-6")
			{
				return "item_iconbig150";
			}
			if (id == "1-7")
			{
				return "hint_1-7";
			}
			if (id == "1-8")
			{
				return "item_iconbig30";
			}
			if (id == "1-9")
			{
				return "item_iconbig9b";
			}
			if (id == "2-1")
			{
				return "item_iconbig4";
			}
			if (id == "2-7")
			{
				return "hint_2-7";
			}
			if (id == "3-1")
			{
				return "item_iconbig5";
			}
			if (id == "4-1")
			{
				return "item_iconbig5";
			}
		}
		return null;
	}

	/// <summary>
	/// Deletes the same 14 keys that getHintSprite knows; a hint added there must also be added
	/// here to be reset.
	/// </summary>
	public void ResetHints()
	{
		PlayerPrefs.DeleteKey("hint_1-1");
		PlayerPrefs.DeleteKey("hint_1-2");
		PlayerPrefs.DeleteKey("hint_1-3");
		PlayerPrefs.DeleteKey("hint_1-4");
		PlayerPrefs.DeleteKey("hint_1-4T");
		PlayerPrefs.DeleteKey("hint_1-5");
		PlayerPrefs.DeleteKey("hint_1-6");
		PlayerPrefs.DeleteKey("hint_1-7");
		PlayerPrefs.DeleteKey("hint_1-8");
		PlayerPrefs.DeleteKey("hint_1-9");
		PlayerPrefs.DeleteKey("hint_2-1");
		PlayerPrefs.DeleteKey("hint_2-7");
		PlayerPrefs.DeleteKey("hint_3-1");
		PlayerPrefs.DeleteKey("hint_4-1");
	}

	/// <summary>
	/// Any ID without a state gets a new one added to the list, and that constructor indexes
	/// Worlds, so worldID must be below Worlds.Length.
	/// </summary>
	public GameManager.WorldSavestate getSavestate(byte worldID)
	{
		if (this.m_saveStates == null)
		{
			this.m_saveStates = new List<GameManager.WorldSavestate>();
		}
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			if (this.m_saveStates[i].ID == worldID)
			{
				return this.m_saveStates[i];
			}
		}
		return this.addSavestate(worldID);
	}

	private GameManager.WorldSavestate addSavestate(byte worldID)
	{
		GameManager.WorldSavestate worldSavestate = new GameManager.WorldSavestate(worldID);
		this.m_saveStates.Add(worldSavestate);
		return worldSavestate;
	}

	public byte getNbOfUnlockedWorlds()
	{
		// Counts only the leading run of unlocked worlds, stopping at the first locked one.
		// Example: worlds 0 and 1 unlocked, 2 locked and 3 unlocked gives 2. States are created
		// for the worlds it visits.
		byte count = 0;
		for (int i = 0; i < BaseManager<GameManager>.Instance.Worlds.Length; i++)
		{
			GameManager.WorldSavestate savestate = this.getSavestate((byte)i);
			if (!savestate.Unlocked)
			{
				return count;
			}
			count += 1;
		}
		return count;
	}

	public short getNbOfCompletedLevel()
	{
		short count = 0;
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			count = (short)(count + this.m_saveStates[i].getLevelCompleted());
		}
		return count;
	}

	public short getNbOfCollectedFruits()
	{
		short count = 0;
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			count = (short)(count + this.m_saveStates[i].getAllCollectedFruits());
		}
		return count;
	}

	public short getNbOfTimePoints()
	{
		short count = 0;
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			count = (short)(count + this.m_saveStates[i].getTimePoints());
		}
		return count;
	}

	public int getAccumulatedHighscore()
	{
		int highscore = 0;
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			highscore += this.m_saveStates[i].getHighscore();
		}
		return highscore;
	}

	public void unlockWorld(byte worldID)
	{
		GameManager.WorldSavestate savestate = this.getSavestate(worldID);
		savestate.setUnlocked();
	}

	/// <summary>
	/// Recomputes every world's clock ratings and unlock flag; it is needed after any fruit or time
	/// change, because unlocks compare totals from all worlds.
	/// </summary>
	public void refreshSaveStates()
	{
		for (int i = 0; i < this.m_saveStates.Count; i++)
		{
			this.m_saveStates[i].calcValues();
		}
	}

	private ObscuredInt m_coins;

	private ObscuredInt m_coinBuffer;

	/// <summary>
	/// Defaults to true when no profile is loaded.
	/// </summary>
	private bool m_inputMirror = true;

	private byte m_controllerType;

	/// <summary>
	/// Default step 4, which ControllerScaleFactor maps to 1.75.
	/// </summary>
	private byte m_controllerScale = 4;

	private List<GameManager.WorldSavestate> m_saveStates;

	private List<InventoryManager.ItemList> m_couponItems;

	private ObscuredInt m_couponMoney;

	/// <summary>
	/// Progress for one world, with one slot per level (MAX_LEVEL entries) for completion, fruits,
	/// best time and the derived clock rating. Clock ratings and the unlock flag are never stored;
	/// they are recomputed from the stored fields.
	/// </summary>
	public class WorldSavestate
	{
		private WorldSavestate()
		{
			this.m_ID = 0;
			this.m_completed = new ObscuredBool[CGlobals.MAX_LEVEL];
			for (int i = 0; i < this.m_completed.Length; i++)
			{
				this.m_completed[i] = false;
			}
			this.m_collectedFruits = new ObscuredByte[CGlobals.MAX_LEVEL];
			for (int j = 0; j < this.m_collectedFruits.Length; j++)
			{
				this.m_collectedFruits[j] = 0;
			}
			this.m_neededTime = new ObscuredFloat[CGlobals.MAX_LEVEL];
			for (int k = 0; k < this.m_neededTime.Length; k++)
			{
				this.m_neededTime[k] = 0f;
			}
			this.m_clockValue = new ObscuredByte[CGlobals.MAX_LEVEL];
			for (int l = 0; l < this.m_clockValue.Length; l++)
			{
				this.m_clockValue[l] = 0;
			}
			this.m_highscore = 0;
			this.m_unlocked = false;
			this.m_forceUnlock = false;
		}

		public WorldSavestate(byte worldID) : this()
		{
			this.m_ID = worldID;
			// calcValues right below recomputes m_unlocked from m_forceUnlock and the global
			// totals, replacing this value.
			this.m_unlocked = !BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].NeedToUnlock;
			this.calcValues();
		}

		/// <summary>
		/// Reads one world record: version 10 holds plain values, version 11 the encoded forms in
		/// the order Serialize writes them. Any other version throws, which fails the whole profile
		/// load.
		/// </summary>
		public WorldSavestate(MemoryStream ms) : this()
		{
			byte version = CUtils.ReadFromStreamByte(ms);
			if (version < 10 || version > 11)
			{
				throw new OutOfDateException("Savestate error");
			}
			if (version == 10)
			{
				this.m_ID = CUtils.ReadFromStreamByte(ms);
				this.m_forceUnlock = CUtils.ReadFromStreamBool(ms);
				for (int i = 0; i < this.m_completed.Length; i++)
				{
					this.m_completed[i] = CUtils.ReadFromStreamBool(ms);
				}
				for (int j = 0; j < this.m_collectedFruits.Length; j++)
				{
					this.m_collectedFruits[j] = CUtils.ReadFromStreamByte(ms);
				}
				for (int k = 0; k < this.m_neededTime.Length; k++)
				{
					this.m_neededTime[k] = CUtils.ReadFromStreamFloat(ms);
				}
				this.m_highscore = CUtils.ReadFromStreamInt(ms);
			}
			else
			{
				this.m_ID.SetEncrypted(CUtils.ReadFromStreamByte(ms));
				this.m_forceUnlock.SetEncrypted(CUtils.ReadFromStreamInt(ms));
				for (int l = 0; l < this.m_completed.Length; l++)
				{
					this.m_completed[l].SetEncrypted(CUtils.ReadFromStreamInt(ms));
				}
				for (int m = 0; m < this.m_collectedFruits.Length; m++)
				{
					this.m_collectedFruits[m].SetEncrypted(CUtils.ReadFromStreamByte(ms));
				}
				for (int n = 0; n < this.m_neededTime.Length; n++)
				{
					this.m_neededTime[n].SetEncrypted(CUtils.ReadFromStreamInt(ms));
				}
				this.m_highscore.SetEncrypted(CUtils.ReadFromStreamInt(ms));
			}
			this.calcValues();
		}

		/// <summary>
		/// The number of levels per world (MAX_LEVEL).
		/// </summary>
		public int Count
		{
			get
			{
				return this.m_completed.Length;
			}
		}

		public byte ID
		{
			get
			{
				return this.m_ID;
			}
		}

		public bool Unlocked
		{
			get
			{
				return this.m_unlocked;
			}
		}

		/// <summary>
		/// Always writes version 11 with encoded values; the order must match the version 11 branch
		/// of the stream constructor.
		/// </summary>
		public void Serialize(MemoryStream ms)
		{
			CUtils.WriteToStream(ms, (byte)11);
			CUtils.WriteToStream(ms, this.m_ID.GetEncrypted());
			CUtils.WriteToStream(ms, this.m_forceUnlock.GetEncrypted());
			for (int i = 0; i < this.m_completed.Length; i++)
			{
				CUtils.WriteToStream(ms, this.m_completed[i].GetEncrypted());
			}
			for (int j = 0; j < this.m_collectedFruits.Length; j++)
			{
				CUtils.WriteToStream(ms, this.m_collectedFruits[j].GetEncrypted());
			}
			for (int k = 0; k < this.m_neededTime.Length; k++)
			{
				CUtils.WriteToStream(ms, this.m_neededTime[k].GetEncrypted());
			}
			CUtils.WriteToStream(ms, this.m_highscore.GetEncrypted());
		}

		public void calcValues()
		{
			for (int i = 0; i < this.m_clockValue.Length; i++)
			{
				this.calcValue(i);
			}
			// A world is unlocked when forced or when the game-wide fruit and clock totals reach
			// that world's requirements.
			this.m_unlocked = (this.m_forceUnlock || (this.enoughFruits() && this.enoughTimePoints() && this.enoughHighscore()));
		}

		public bool enoughFruits()
		{
			// Uses the sum over all loaded worlds, not only this one.
			return BaseManager<GameManager>.Instance.getNbOfCollectedFruits() >= BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].NeedFruits;
		}

		public bool enoughTimePoints()
		{
			return BaseManager<GameManager>.Instance.getNbOfTimePoints() >= BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].NeedTimePoints;
		}

		public bool enoughHighscore()
		{
			return true;
		}

		/// <summary>
		/// No recorded time (0 or less) or a time above bronze gives 0, above silver gives 1, above
		/// gold gives 2, otherwise 3. Example: bronze 60, silver 45, gold 30 and time 40 give 2.
		/// </summary>
		private void calcValue(int i)
		{
			if (this.m_neededTime[i] <= 0f || this.m_neededTime[i] > BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].getBronzeTime((byte)i))
			{
				this.m_clockValue[i] = 0;
			}
			else if (this.m_neededTime[i] > BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].getSilverTime((byte)i))
			{
				this.m_clockValue[i] = 1;
			}
			else if (this.m_neededTime[i] > BaseManager<GameManager>.Instance.Worlds[(int)this.m_ID].getGoldTime((byte)i))
			{
				this.m_clockValue[i] = 2;
			}
			else
			{
				this.m_clockValue[i] = 3;
			}
		}

		public short getLevelCompleted()
		{
			short count = 0;
			for (int i = 0; i < this.m_completed.Length; i++)
			{
				if (this.m_completed[i])
				{
					count += 1;
				}
			}
			return count;
		}

		public bool isLevelCompleted(int k)
		{
			return k >= 0 && k < this.m_completed.Length && this.m_completed[k];
		}

		/// <summary>
		/// Level 0 is always open; level k opens when level k-1 is completed. k may equal the level
		/// count, which is true once the last level is completed.
		/// </summary>
		public bool isUnlocked(int k)
		{
			return k >= 0 && k <= this.m_completed.Length && (k == 0 || this.m_completed[k - 1]);
		}

		public void setLevelCompleted(int k)
		{
			if (k < 0 || k >= this.m_completed.Length)
			{
				return;
			}
			this.m_completed[k] = true;
		}

		public short getAllCollectedFruits()
		{
			short count = 0;
			for (int i = 0; i < this.m_collectedFruits.Length; i++)
			{
				count += (short)this.m_collectedFruits[i];
			}
			return count;
		}

		public short getCollectedFruits(int k)
		{
			if (k < 0 || k >= this.m_collectedFruits.Length)
			{
				return 0;
			}
			return (short)this.m_collectedFruits[k];
		}

		/// <summary>
		/// Only counts 0..3 are stored, and storing one refreshes every world, since unlocks depend
		/// on the total.
		/// </summary>
		public void setCollectedFruits(int k, byte nb)
		{
			if (k < 0 || k >= this.m_collectedFruits.Length || nb < 0 || nb > 3)
			{
				return;
			}
			this.m_collectedFruits[k] = nb;
			BaseManager<GameManager>.Instance.refreshSaveStates();
		}

		public short getTimePoints()
		{
			short count = 0;
			for (int i = 0; i < this.m_clockValue.Length; i++)
			{
				count += (short)this.m_clockValue[i];
			}
			return count;
		}

		public byte getCollectedClock(int k)
		{
			if (k < 0 || k >= this.m_clockValue.Length)
			{
				return 0;
			}
			return (byte)this.m_clockValue[k];
		}

		public float getTime(int k)
		{
			if (k < 0 || k >= this.m_neededTime.Length)
			{
				return 0f;
			}
			return this.m_neededTime[k];
		}

		/// <summary>
		/// Stores any time value, then refreshes all worlds so clock ratings and unlocks follow.
		/// </summary>
		public void setNeededTime(int k, float time)
		{
			if (k < 0 || k >= this.m_neededTime.Length)
			{
				return;
			}
			this.m_neededTime[k] = time;
			BaseManager<GameManager>.Instance.refreshSaveStates();
		}

		public int getHighscore()
		{
			return this.m_highscore;
		}

		/// <summary>
		/// Scores outside 0..MAX_HIGHSCORE are ignored; no refresh follows, as enoughHighscore
		/// always returns true.
		/// </summary>
		public void setHighscore(int score)
		{
			if (score < 0 || score > CGlobals.MAX_HIGHSCORE)
			{
				return;
			}
			this.m_highscore = score;
		}

		public void setUnlocked()
		{
			this.m_forceUnlock = true;
			this.calcValues();
		}

		/// <summary>
		/// Hashes the device ID, the ID, the derived unlock flag and every stored level value,
		/// ending with the device ID; clock ratings are left out.
		/// </summary>
		public string calcChecksum()
		{
			string text = CGlobals.GetDeviceID() + this.m_ID.ToString();
			text += this.m_unlocked.ToString();
			for (int i = 0; i < this.m_completed.Length; i++)
			{
				text += this.m_completed[i].ToString();
			}
			for (int j = 0; j < this.m_collectedFruits.Length; j++)
			{
				text += this.m_collectedFruits[j].ToString();
			}
			for (int k = 0; k < this.m_neededTime.Length; k++)
			{
				text += this.m_neededTime[k].ToString();
			}
			text = text + this.m_highscore.ToString() + CGlobals.GetDeviceID();
			return CUtils.CreateMD5(text);
		}

		private ObscuredByte m_ID;

		private ObscuredBool m_unlocked;

		/// <summary>
		/// Set by unlockWorld or read from the profile; when true, calcValues keeps the world
		/// unlocked whatever the totals are.
		/// </summary>
		private ObscuredBool m_forceUnlock;

		private ObscuredBool[] m_completed;

		private ObscuredByte[] m_collectedFruits;

		private ObscuredFloat[] m_neededTime;

		/// <summary>
		/// Derived rating 0..3 per level, filled in by calcValue and never saved.
		/// </summary>
		private ObscuredByte[] m_clockValue;

		private ObscuredInt m_highscore;
	}
}
