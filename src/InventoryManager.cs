/*
 * Keeps the player's item counts, three quick-use slots and the list of bought bundles, and saves
 * and loads them with a checksum. Items move between a pocket count and the slots: putting an item
 * into a slot takes one from the pocket, clearing the slot gives it back, and using it consumes it
 * once PlayerManager accepts the powerup. Counts and bundle IDs are held as ObscuredInt values and
 * written encrypted in version 11 streams. DeSerialize reads the same field order Serialize writes
 * and rejects data whose MD5 checksum, seeded with the device ID, no longer matches.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class InventoryManager : BaseManager<InventoryManager>
{
  /// <summary>
  /// The numbers are stored as ints in saves; PlayerManager adds a character id to UnlockCharacter0
  /// to find that character's unlock item.
  /// </summary>
  public enum ItemList
  {
    _NONE = 0,
    Crane = 1,
    Bike = 2,
    Barrel = 3,
    Wings = 4,
    Statue = 5,
    Broom = 9,
    UnlockCharacter0 = 10,
    UnlockCharacter1 = 11,
    EarlyUnlockWorld4 = 20,
    EarlyUnlockWorld5 = 21,
    EarlyUnlockWorld6 = 22,
    EarlyUnlockWorld7 = 23,
    EarlyUnlockWorld8 = 24,
    EarlyUnlockWorld9 = 25,
    Token = 30,
  }
  /// <summary>
  /// Pocket counts per item; copies sitting in slots are not included here.
  /// </summary>
  private Dictionary<ItemList, ObscuredInt> m_itemAmounts;
  /// <summary>
  /// Three slots, created in reset; _NONE marks an empty slot.
  /// </summary>
  private ItemList[] m_slotItem;
  private List<ObscuredInt> m_bundleIDs;

  public InventoryManager()
  {
    reset();
  }

  public ItemList[] getPowerupList()
  {
    return new ItemList[] { ItemList.Crane, ItemList.Bike, ItemList.Barrel, ItemList.Wings, ItemList.Statue, ItemList.Broom };
  }

  public int getItemInPocket(ItemList item, bool withSlots)
  {
    // Unknown or _NONE items count as zero. With withSlots each slot holding the item adds one,
    // e.g. 4 in the pocket and the item in two slots gives 6.
    if (item == ItemList._NONE || !m_itemAmounts.ContainsKey(item))
      return 0;
    int itemInPocket = (int)m_itemAmounts[item];

    if (withSlots)
      for (int i = 0; i < m_slotItem.Length; i++)
        if (m_slotItem[i] == item)
          itemInPocket++;

    return itemInPocket;
  }

  public bool hasItem(ItemList item)
  {
    return getItemInPocket(item, false) > 0;
  }

  public bool BuyBundle(int id, bool track_isFree = false)
  {
    // A bundle is recorded once; a repeated id returns false and sends no event. Only the id is
    // stored, no items are granted here.
    if (hasBoughtBundle(id))
      return false;

    if (track_isFree)
      BaseManager<TrackingManager>.Instance.Tracking_SendEvent("Inventory", "Bought bundle", id.ToString(), 1);
    else
      BaseManager<TrackingManager>.Instance.Tracking_SendEvent("Shop", "Bought bundle", id.ToString(), 1);
    m_bundleIDs.Add(id);
    return true;
  }

  public bool hasBoughtBundle(int id)
  {
    for (int i = 0; i < m_bundleIDs.Count; i++)
      if ((int)m_bundleIDs[i] == id)
        return true;
    return false;
  }

  public bool unlockItem(ItemList item, bool track_isFree)
  {
    if (!hasItem(item))
      return AddItem(item, 1, track_isFree);
    return false;
  }

  public bool AddItem(ShopItemData si, int amount, bool track_isFree = false)
  {
    bool success = false;
    // Each entry's amount is multiplied by amount, e.g. an entry of 5 bought twice adds 10; the
    // result is true if any entry was added.
    for (int i = 0; i < si.ItemCount; i++)
      success |= AddItem(si.getItemType(i), si.getItemAmount(i) * amount, track_isFree);
    return success;
  }

  /// <summary>
  /// Fügt Items dem Inventar hinzu. 
  /// </summary>
  /// <remarks>
  /// Ist amount kleiner als 1 passiert nichts. 
  /// Es passiert auch nichts, falls man sie nicht mehr hinzufügen kann, da es schon zu viele gibt. 
  /// Das Maximum sind 999 Exemplare.
  /// </remarks>
  /// <returns>true, wenn es geklappt hat, und false, wenn etwas schief gelaufen ist.</returns>
  public bool AddItem(ItemList item, int amount, bool track_isFree)
  {
    // _NONE counts as success without changing anything.
    if (item == ItemList._NONE)
      return true;
    // The 999 cap includes slotted copies: 995 in the pocket with 2 slotted plus 3 gives 1000 and
    // fails.
    if (amount < 1 || getItemInPocket(item, true) + amount > 999)
      return false;

    // The free path reports the added amount, the shop path always reports a count of 1.
    if (track_isFree)
      BaseManager<TrackingManager>.Instance.Tracking_SendEvent("Inventory", "Item add", item.ToString(), amount);
    else
      BaseManager<TrackingManager>.Instance.Tracking_SendEvent("Shop", "Item bought", item.ToString(), 1);
    internChangeItemAmount(item, amount);
    return true;
  }

  public bool UseItem(int slot)
  {
    if (slot < 0 || slot >= m_slotItem.Length || m_slotItem[slot] == ItemList._NONE)
      return false;

    // The slot is cleared only if PlayerManager starts the powerup; the pocket is not touched
    // because the slotted copy was already taken out by PutItemIntoSlot.
    if (!BaseManager<PlayerManager>.Instance.usePowerup(m_slotItem[slot]))
      return false;

    BaseManager<TrackingManager>.Instance.Tracking_SendEvent("Inventory", "Item used", m_slotItem[slot].ToString(), 1);
    m_slotItem[slot] = ItemList._NONE;
    return true;
  }

  public bool UseItemFromPocket(ItemList item)
  {
    if (!hasItem(item))
      return false;

    // Takes one directly from the pocket, bypassing slots and tracking.
    internChangeItemAmount(item, -1);
    return true;
  }

  /// <summary>
  /// legt ein item in einen Slot
  /// </summary>
  /// <param name="slot">zwischen 0 und ItemSlots-1</param>
  public bool PutItemIntoSlot(int slot, ItemList item)
  {
    if (slot < 0 || slot >= m_slotItem.Length)
      return false;
    if (getItemInPocket(item, false) <= 0)
      return false;

    // A previously slotted item goes back to the pocket before the new one is taken out, so a swap
    // keeps totals unchanged.
    if (m_slotItem[slot] != ItemList._NONE)
      internChangeItemAmount(m_slotItem[slot], 1);
    internChangeItemAmount(item, -1);
    m_slotItem[slot] = item;
    return true;
  }

  public void ClearSlot(int slot)
  {
    if (slot < 0 || slot >= m_slotItem.Length)
      return;

    if (m_slotItem[slot] != ItemList._NONE)
      internChangeItemAmount(m_slotItem[slot], 1);
    m_slotItem[slot] = ItemList._NONE;
  }

  public ItemList getPowerupInSlot(int slot)
  {
    if (slot < 0 || slot >= m_slotItem.Length)
      return ItemList._NONE;
    else
      return m_slotItem[slot];
  }

  private void internChangeItemAmount(ItemList item, int amount)
  {
    // An item without an entry gets one starting at amount.
    if (m_itemAmounts.ContainsKey(item))
      m_itemAmounts[item] += amount;
    else
      m_itemAmounts.Add(item, amount);
  }

  public void reset()
  {
    m_itemAmounts = new Dictionary<ItemList, ObscuredInt>();
    m_slotItem = new ItemList[3];
    for (int i = 0; i < m_slotItem.Length; i++)
      m_slotItem[i] = ItemList._NONE;
    m_bundleIDs = new List<ObscuredInt>();
  }

  /// <summary>
  /// Version 10 = Ursprungsversion
  /// Version 11: Alle Integer, die verloren gehen sollen (= von nutzer kommen) leigen ecrypted in m_itemAmounts.
  /// </summary>
  public void Serialize(System.IO.MemoryStream ms)
  {
    // Layout: version byte, checksum, item count, encrypted key and amount pairs, one encrypted
    // value per slot, bundle count, encrypted bundle ids; the two counts are written unencrypted.
    CUtils.WriteToStream(ms, (byte)11);
    CUtils.WriteToStream(ms, calcChecksum());

    CUtils.WriteToStream(ms, m_itemAmounts.Count);
    ItemList[] items = new ItemList[m_itemAmounts.Keys.Count];
    m_itemAmounts.Keys.CopyTo(items, 0);
    for (int i = 0; i < items.Length; i++)
    {
      CUtils.WriteToStream(ms, ObscuredInt.Encrypt((int)items[i]));
      CUtils.WriteToStream(ms, m_itemAmounts[items[i]].GetEncrypted());
    }
    for (int i = 0; i < m_slotItem.Length; i++)
    {
      CUtils.WriteToStream(ms, ObscuredInt.Encrypt((int)m_slotItem[i]));
    }
    CUtils.WriteToStream(ms, m_bundleIDs.Count);
    for (int i = 0; i < m_bundleIDs.Count; i++)
    {
      CUtils.WriteToStream(ms, m_bundleIDs[i].GetEncrypted());
    }
  }

  public void DeSerialize(System.IO.MemoryStream ms)
  {
    // Version 10 streams hold plain ints, version 11 encrypted ones; any other version throws.
    int version = CUtils.ReadFromStreamByte(ms);
    if (version < 10 || version > 11)
      throw new OutOfDateException("Inventory has invalid version " + version);

    string crc = CUtils.ReadFromStreamString(ms);

    int len = CUtils.ReadFromStreamInt(ms);
    for (int i = 0; i < len; i++)
    {
      // Entries are added to the current dictionary, so a key already present makes Add throw; it
      // relies on the empty state from reset.
      if(version == 10)
        m_itemAmounts.Add((ItemList)CUtils.ReadFromStreamInt(ms), CUtils.ReadFromStreamInt(ms));
      else
        m_itemAmounts.Add((ItemList)ObscuredInt.Decrypt(CUtils.ReadFromStreamInt(ms)), ObscuredInt.Decrypt(CUtils.ReadFromStreamInt(ms)));
    }
    // The slot count comes from m_slotItem, not from the stream, so it has to match the three
    // slots that were written.
    for (int i = 0; i < m_slotItem.Length; i++)
    {
      if(version == 10)
        m_slotItem[i] = (ItemList)CUtils.ReadFromStreamInt(ms);
      else
        m_slotItem[i] = (ItemList)ObscuredInt.Decrypt(CUtils.ReadFromStreamInt(ms));
    }
    len = CUtils.ReadFromStreamInt(ms);
    m_bundleIDs = new List<ObscuredInt>(len);
    for (int i = 0; i < len; i++)
    {
      if(version == 10)
        m_bundleIDs.Add(CUtils.ReadFromStreamInt(ms));
      else
        m_bundleIDs.Add(ObscuredInt.Decrypt(CUtils.ReadFromStreamInt(ms)));
    }

    // The checksum is recomputed from the loaded data and includes the device ID, so data saved on
    // another device fails here.
    if (crc != calcChecksum())
      throw new InvalidCRCException("Inventory could not be loaded");
  }

  private string calcChecksum()
  {
    // Joins the device ID, entry count, each item name with its amount, each slot name, the bundle
    // count and ids, and the device ID again, then hashes the string with MD5.
    string mystring = CGlobals.GetDeviceID() + m_itemAmounts.Count.ToString();
    ItemList[] items = new ItemList[m_itemAmounts.Keys.Count];
    m_itemAmounts.Keys.CopyTo(items, 0);
    for (int i = 0; i < items.Length; i++)
      mystring += items[i].ToString() + m_itemAmounts[items[i]].ToString();
    for (int i = 0; i < m_slotItem.Length; i++)
      mystring += m_slotItem[i].ToString();
    mystring += m_bundleIDs.Count;
    for (int i = 0; i < m_bundleIDs.Count; i++)
      mystring += m_bundleIDs[i].ToString();

    mystring += CGlobals.GetDeviceID();
    return CUtils.CreateMD5(mystring);
  }
}
