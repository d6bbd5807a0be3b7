/*
 * Keeps running play statistics: plain counters, per-item earned and used counts, and per-level
 * play counts, and saves them to or loads them from a MemoryStream. Callers raise counters through
 * the add methods during play and read the dictionaries through the get methods, which answer 0
 * for anything never recorded. Serialize and Deserialize must keep the same field order. Both rely
 * on calcChecksum, which hashes every stored value so that a loaded save can be checked against
 * the state it rebuilt.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class AchievementManager : BaseManager<AchievementManager> {

	private Dictionary<InventoryManager.ItemList, int> m_earnedItems;
	private Dictionary<InventoryManager.ItemList, int> m_usedItems;
	/// <summary>
	/// Play counts keyed by the packed code built in addLevelPlayed.
	/// </summary>
	private Dictionary<int, int> m_levelsPlayed;

	private int m_nbOfDies;
	private int m_maxRetry;
	private int m_collFruits;
	private int m_collTimePoints;
	private int m_collScore;
	private int m_earnedCoins;
	private int m_usedCoupons;
	private int m_invitedFriends;
	private int m_nbOfShares;
	private bool m_FBLike;
	private bool m_TWFollow;

	/// <summary>
	/// Starts from empty dictionaries, so the add and get methods never meet a null dictionary.
	/// </summary>
	public AchievementManager() {
		this.reset();
	}

	public void addRetry() {
		m_maxRetry++;
	}

	public void addDie() {
		m_nbOfDies++;
	}

	public void addFruits(int fruits) {
		m_collFruits += fruits;
	}

	public void addTimePoints(int timepoints) {
		m_collTimePoints += timepoints;
	}

	public void addScore(int score) {
		m_collScore += score;
	}

	public void addEarnedCoins(int coins) {
		m_earnedCoins += coins;
	}

	/// <summary>
	/// Creates the entry at 0 the first time an item is seen, so the first call leaves a count of
	/// 1.
	/// </summary>
	public void addEarnedItem(InventoryManager.ItemList item) {
		if(!m_earnedItems.ContainsKey(item))
			m_earnedItems.Add(item, 0);
		m_earnedItems[item]++;
	}

	public int getEarnedItem(InventoryManager.ItemList item) {
		if(!m_earnedItems.ContainsKey(item))
			return 0;
		return m_earnedItems[item];
	}

	/// <summary>
	/// Same counting scheme as addEarnedItem, kept in its own dictionary.
	/// </summary>
	public void addUsedItem(InventoryManager.ItemList item) {
		if(!m_usedItems.ContainsKey(item))
			m_usedItems.Add(item, 0);
		m_usedItems[item]++;
	}
	
	public int getUsedItem(InventoryManager.ItemList item) {
		if(!m_usedItems.ContainsKey(item))
			return 0;
		return m_usedItems[item];
	}

	/// <summary>
	/// Packs the three numbers into one key: mode 1, world 2, level 3 gives 10000 + 200 + 3 =
	/// 10203. Keys stay distinct only while world and level are below 100, and getLevelPlayed must
	/// build the same code.
	/// </summary>
	public void addLevelPlayed(int mode, int world, int level) {
		int code = 10000*mode + 100*world + level;
		if(!m_levelsPlayed.ContainsKey(code))
			m_levelsPlayed.Add(code, 0);
		m_levelsPlayed[code]++;
	}

	public int getLevelPlayed(int mode, int world, int level) {
		int code = 10000*mode + 100*world + level;
		if(!m_levelsPlayed.ContainsKey(code))
			return 0;
		return m_levelsPlayed[code];
	}
	
	/// <summary>
	/// Writes a version byte, the checksum string, nine int counters, two bools, then each
	/// dictionary as a count followed by key/value int pairs. Deserialize reads everything back in
	/// exactly this order. The checksum is taken from the current state before any field is
	/// written.
	/// </summary>
	public void Serialize(MemoryStream ms) {
		// save version
		CUtils.WriteToStream(ms, (byte)10);
		
		CUtils.WriteToStream(ms, calcChecksum());
		
		CUtils.WriteToStream(ms, m_nbOfDies);
		CUtils.WriteToStream(ms, m_maxRetry);
		CUtils.WriteToStream(ms, m_collFruits);
		CUtils.WriteToStream(ms, m_collTimePoints);
		CUtils.WriteToStream(ms, m_collScore);
		CUtils.WriteToStream(ms, m_earnedCoins);
		CUtils.WriteToStream(ms, m_usedCoupons);
		CUtils.WriteToStream(ms, m_invitedFriends);
		CUtils.WriteToStream(ms, m_nbOfShares);
		CUtils.WriteToStream(ms, m_FBLike);
		CUtils.WriteToStream(ms, m_TWFollow);
		
		CUtils.WriteToStream(ms, m_earnedItems.Count);
		InventoryManager.ItemList[] keys = new InventoryManager.ItemList[m_earnedItems.Keys.Count];
		m_earnedItems.Keys.CopyTo(keys, 0);
		for(int i = 0; i < keys.Length; i++) {
			CUtils.WriteToStream(ms, (int) keys[i]);
			CUtils.WriteToStream(ms, m_earnedItems[keys[i]]);
		}
		
		CUtils.WriteToStream(ms, m_usedItems.Count);
		keys = new InventoryManager.ItemList[m_usedItems.Keys.Count];
		m_usedItems.Keys.CopyTo(keys, 0);
		for(int i = 0; i < keys.Length; i++) {
			CUtils.WriteToStream(ms, (int) keys[i]);
			CUtils.WriteToStream(ms, m_usedItems[keys[i]]);
		}
		
		CUtils.WriteToStream(ms, m_levelsPlayed.Count);
		int[] ikeys = new int[m_levelsPlayed.Keys.Count];
		m_levelsPlayed.Keys.CopyTo(ikeys, 0);
		for(int i = 0; i < ikeys.Length; i++) {
			CUtils.WriteToStream(ms, ikeys[i]);
			CUtils.WriteToStream(ms, m_levelsPlayed[ikeys[i]]);
		}
	}
	
	/// <summary>
	/// Reads the fields in the order Serialize wrote them and rejects any version byte other than
	/// 10. Dictionary.Add throws on a key already present, so the dictionaries should be empty
	/// first, as they are after reset(). The checksum is compared only after every field is loaded,
	/// because calcChecksum hashes the rebuilt state.
	/// </summary>
	public void Deserialize(MemoryStream ms) {
		int save_version = CUtils.ReadFromStreamByte(ms);
		if(save_version != 10)
			throw new OutOfDateException("Inventory has invalid version "+save_version);
		
		string checksum = CUtils.ReadFromStreamString(ms);
		
		m_nbOfDies = CUtils.ReadFromStreamInt(ms);
		m_maxRetry = CUtils.ReadFromStreamInt(ms);
		m_collFruits = CUtils.ReadFromStreamInt(ms);
		m_collTimePoints = CUtils.ReadFromStreamInt(ms);
		m_collScore = CUtils.ReadFromStreamInt(ms);
		m_earnedCoins = CUtils.ReadFromStreamInt(ms);
		m_usedCoupons = CUtils.ReadFromStreamInt(ms);
		m_invitedFriends = CUtils.ReadFromStreamInt(ms);
		m_nbOfShares = CUtils.ReadFromStreamInt(ms);
		m_FBLike = CUtils.ReadFromStreamBool(ms);
		m_TWFollow = CUtils.ReadFromStreamBool(ms);
		
		int count = CUtils.ReadFromStreamInt(ms);
		for(int i = 0; i < count; i++) {
			m_earnedItems.Add((InventoryManager.ItemList) CUtils.ReadFromStreamInt(ms), CUtils.ReadFromStreamInt(ms));
		}
		count = CUtils.ReadFromStreamInt(ms);
		for(int i = 0; i < count; i++) {
			m_usedItems.Add((InventoryManager.ItemList) CUtils.ReadFromStreamInt(ms), CUtils.ReadFromStreamInt(ms));
		}
		count = CUtils.ReadFromStreamInt(ms);
		for(int i = 0; i < count; i++) {
			m_levelsPlayed.Add(CUtils.ReadFromStreamInt(ms), CUtils.ReadFromStreamInt(ms));
		}
		
		if(checksum != calcChecksum())
			throw new InvalidCRCException("Inventory could not be loaded");
	}

	/// <summary>
	/// Concatenates the device ID, every counter and flag as text, and each dictionary key and
	/// value, appends the device ID again, and returns the MD5 of the result through
	/// CUtils.CreateMD5. A save therefore verifies only where GetDeviceID returns the value it had
	/// at save time. Enum keys enter the hash as their names, while Serialize stores them as ints.
	/// </summary>
	public string calcChecksum() {
		//init
		string tmp = CGlobals.GetDeviceID();

		tmp = tmp + m_nbOfDies.ToString() + m_maxRetry.ToString() + m_collFruits.ToString() + m_collTimePoints.ToString() + m_collScore.ToString();
		tmp = tmp + m_earnedCoins.ToString() + m_usedCoupons.ToString() + m_invitedFriends.ToString() + m_nbOfShares.ToString() + m_FBLike.ToString() + m_TWFollow.ToString();
		
		InventoryManager.ItemList[] keys = new InventoryManager.ItemList[m_earnedItems.Keys.Count];
		m_earnedItems.Keys.CopyTo(keys, 0);
		for(int i = 0; i < keys.Length; i++) {
			tmp = tmp + keys[i].ToString() + m_earnedItems[keys[i]].ToString();
		}
		
		keys = new InventoryManager.ItemList[m_usedItems.Keys.Count];
		m_usedItems.Keys.CopyTo(keys, 0);
		for(int i = 0; i < keys.Length; i++) {
			tmp = tmp + keys[i].ToString() + m_usedItems[keys[i]].ToString();
		}
		
		int[] ikeys = new int[m_levelsPlayed.Keys.Count];
		m_levelsPlayed.Keys.CopyTo(ikeys, 0);
		for(int i = 0; i < ikeys.Length; i++) {
			tmp = tmp + ikeys[i].ToString() + m_levelsPlayed[ikeys[i]].ToString();
		}
		
		tmp += CGlobals.GetDeviceID();
		return CUtils.CreateMD5(tmp);
	}

	/// <summary>
	/// Replaces the three dictionaries with empty ones and zeroes the die, retry, fruit, time point
	/// and score counters.
	/// </summary>
	public void reset() {
		m_earnedItems = new Dictionary<InventoryManager.ItemList, int>();
		m_usedItems = new Dictionary<InventoryManager.ItemList, int>();
		m_levelsPlayed = new Dictionary<int, int>();

		m_nbOfDies = 0;
		m_maxRetry = 0;
		m_collFruits = 0;
		m_collTimePoints = 0;
		m_collScore = 0;
	}

}
