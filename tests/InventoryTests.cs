/*
 * Tests InventoryManager and AchievementManager through their singletons. It covers pockets,
 * slots, bundles, the 999 cap and their save streams, including how a wrong version byte or a
 * wrong checksum is reported.
 */
using System;
using System.IO;
using Xunit;
using IL = InventoryManager.ItemList;

public class InventoryTests : GameTest
{
	private static InventoryManager inventory { get { return BaseManager<InventoryManager>.Instance; } }
	private static AchievementManager statistics { get { return BaseManager<AchievementManager>.Instance; } }

	[Fact]
	public void PocketsSlotsBundlesAndCountersSurviveASave()
	{
		Assert.True(inventory.AddItem(IL.Crane, 3, true));
		Assert.True(inventory.PutItemIntoSlot(1, IL.Crane));
		Assert.True(inventory.BuyBundle(1000, false));
		Assert.False(inventory.BuyBundle(1000, false));
		statistics.addDie();
		statistics.addEarnedItem(IL.Crane);
		statistics.addLevelPlayed(1, 2, 5);

		// Both managers write into one stream and read back in the same order, so the statistics
		// read starts where the inventory data ends; the resets in between prove the values come
		// from the stream.
		MemoryStream ms = new MemoryStream();
		inventory.Serialize(ms);
		statistics.Serialize(ms);
		inventory.reset();
		statistics.reset();
		ms.Position = 0;
		inventory.DeSerialize(ms);
		statistics.Deserialize(ms);

		// Three Cranes were added and one went into slot 1, so the pocket alone holds 2 and
		// counting the slot gives 3.
		Assert.Equal(2, inventory.getItemInPocket(IL.Crane, false));
		Assert.Equal(3, inventory.getItemInPocket(IL.Crane, true));
		Assert.Equal(IL.Crane, inventory.getPowerupInSlot(1));
		Assert.True(inventory.hasBoughtBundle(1000));
		Assert.Equal(1, statistics.getEarnedItem(IL.Crane));
		Assert.Equal(1, statistics.getLevelPlayed(1, 2, 5));
	}

	[Fact]
	public void NoMoreThan999ItemsCountingTheSlots()
	{
		Assert.True(inventory.AddItem(IL.Bike, 998, true));
		Assert.True(inventory.PutItemIntoSlot(0, IL.Bike));
		// Moving one Bike into slot 0 leaves 997 in the pocket and 998 in all, so adding 2 would
		// pass 999 and is refused, while adding 1 reaches exactly 999.
		Assert.False(inventory.AddItem(IL.Bike, 2, true));
		Assert.True(inventory.AddItem(IL.Bike, 1, true));
		Assert.Equal(999, inventory.getItemInPocket(IL.Bike, true));
		// A count of zero is refused.
		Assert.False(inventory.AddItem(IL.Wings, 0, true));
	}

	[Fact]
	public void SlotsHandTheirItemBackToThePocket()
	{
		inventory.AddItem(IL.Crane, 1, true);
		inventory.AddItem(IL.Wings, 1, true);
		inventory.PutItemIntoSlot(2, IL.Crane);
		// The only Crane is already in slot 2, so putting a Crane into slot 0 is refused.
		Assert.False(inventory.PutItemIntoSlot(0, IL.Crane));

		// Putting Wings into the occupied slot hands the Crane back to the pocket and takes the
		// Wings from it.
		Assert.True(inventory.PutItemIntoSlot(2, IL.Wings));
		Assert.Equal(1, inventory.getItemInPocket(IL.Crane, false));
		Assert.Equal(0, inventory.getItemInPocket(IL.Wings, false));

		inventory.ClearSlot(2);
		Assert.Equal(IL._NONE, inventory.getPowerupInSlot(2));
		Assert.Equal(1, inventory.getItemInPocket(IL.Wings, false));
	}

	/// <summary>
	/// Builds an inventory save by hand: the version byte, the checksum string, one pocket entry of
	/// 5 Statues, three empty slots, and one bought bundle, 1001.
	/// </summary>
	private static MemoryStream savedInventory(byte version, string checksum)
	{
		MemoryStream ms = new MemoryStream();
		CUtils.WriteToStream(ms, version);
		CUtils.WriteToStream(ms, checksum);
		CUtils.WriteToStream(ms, 1);
		CUtils.WriteToStream(ms, (int)IL.Statue);
		CUtils.WriteToStream(ms, 5);
		for (int i = 0; i < 3; i++)
			CUtils.WriteToStream(ms, (int)IL._NONE);
		CUtils.WriteToStream(ms, 1);
		CUtils.WriteToStream(ms, 1001);
		ms.Position = 0;
		return ms;
	}

	[Fact]
	public void SavedInventoryVersionsAndChecksums()
	{
		// Version 10 holds plain numbers; the data is read before the checksum fails.
		Assert.Throws<InvalidCRCException>(() => inventory.DeSerialize(savedInventory(10, "wrong")));
		Assert.Equal(5, inventory.getItemInPocket(IL.Statue, false));
		Assert.True(inventory.hasBoughtBundle(1001));

		inventory.reset();
		// Version 12 is refused with OutOfDateException even though its checksum is also wrong.
		Assert.Throws<OutOfDateException>(() => inventory.DeSerialize(savedInventory(12, "wrong")));

		MemoryStream saved = new MemoryStream();
		inventory.AddItem(IL.Token, 2, true);
		inventory.Serialize(saved);
		byte[] bytes = saved.ToArray();
		// After the version byte and the checksum (length and 32 characters): count, item, amount.
		bytes[80] ^= 1;
		inventory.reset();
		Assert.Throws<InvalidCRCException>(() => inventory.DeSerialize(new MemoryStream(bytes)));
	}

	[Fact]
	public void SavedStatisticsVersionAndChecksum()
	{
		statistics.addFruits(3);
		MemoryStream saved = new MemoryStream();
		statistics.Serialize(saved);
		byte[] bytes = saved.ToArray();

		byte[] changed = (byte[])bytes.Clone();
		// After the version byte and the checksum: deaths, retries, fruits.
		changed[80] ^= 1;
		statistics.reset();
		Assert.Throws<InvalidCRCException>(() => statistics.Deserialize(new MemoryStream(changed)));

		byte[] newer = (byte[])bytes.Clone();
		// A version byte of 11 is refused as out of date.
		newer[0] = 11;
		statistics.reset();
		Assert.Throws<OutOfDateException>(() => statistics.Deserialize(new MemoryStream(newer)));
	}
}
