using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Traps as room 1-0 (world 2) places them: a dart statue on the top wall at (3, 4), the bumper at
/// (5, 3), spikes at (4, 2) and (5, 2), wind blowing right over (1, 1) and (2, 1), the switch at
/// (3, 1) and the locked door at (4, 1) before the exit.
/// </summary>
public class TrapTests : RoomTest
{
	private static tk2dSpriteAnimator Anim(GameObject go)
	{
		return go.GetComponent<tk2dSpriteAnimator>();
	}

	private static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++)
			Frames(1);
		Assert.True(done());
	}

	[Fact]
	public void TrapsOfTheMapActOnThePlayer()
	{
		StartGame();
		Ingame("1-0");
		Play();
		tk2dTileMap map = GameObject.Find("TileMap(Clone)").GetComponent<tk2dTileMap>();
		Assert.Equal(new Color(231f / 255f, 24f / 255f, 27f / 255f), map.ColorChannel.GetColor(3, 3));
		Assert.Equal("Torch", Anim(At(5.5f, 4.5f)).CurrentClip.name);

		// Wind carries the player while it stands in the wind's cells.
		Player.transform.position = new Vector3(1.5f, 1.5f, 0);
		Frames(10);
		Assert.Equal(2f, Player.transform.position.x, 3);
		Assert.Equal(1.5f, Player.transform.position.y);

		// The switch opens the locked door and turns the room green; the rebuilt map keeps its objects.
		GameObject lever = At(3.5f, 1.5f);
		GameObject door = At(4.5f, 1.5f);
		Touch(lever.transform, Player.gameObject);
		Frames(1);
		Assert.False(door.activeSelf);
		Assert.Equal("SwitchOff", Anim(lever).CurrentClip.name);
		Assert.Equal(new Color(35f / 255f, 219f / 255f, 47f / 255f), map.ColorChannel.GetColor(3, 3));
		Assert.Same(lever, At(3.5f, 1.5f));

		// The statue's eye shoots on its attack clip's event frame; the dart flies down from the eye.
		Until(() => GameObject.Find("TrapDartProjectile(Clone)") != null);
		Assert.Equal("DartEyeGreen_attack", Anim(At(3.5f, 4.5f).transform.FindChild("Eye").gameObject).CurrentClip.name);
		GameObject dart = GameObject.Find("TrapDartProjectile(Clone)");
		Frames(2);
		Assert.Equal(3.5f, dart.transform.position.x, 3);
		Assert.True(dart.transform.position.y < 4f);

		// The bumper pushes the player away from it.
		GameObject bumper = At(5.5f, 3.5f);
		Player.transform.position = new Vector3(3.5f, 3.5f, 0);
		bumper.SendMessage("OnCollisionEnter2D", new Collision2D { transform = Player.transform });
		Frames(1);
		Assert.Equal(0.5f, Player.transform.position.x, 3);
		Assert.Equal("BumperGreen_bump", Anim(bumper).CurrentClip.name);
	}

	/// <summary>Puts the powerup into a slot as the pre-game popup does, then the slot's button starts it.</summary>
	private static void Use(IngameScene ingame, int slot, InventoryManager.ItemList item)
	{
		Inventory.AddItem(item, 1, true);
		Inventory.PutItemIntoSlot(slot, item);
		ingame.refreshPowerups(true);
		ingame.Powerups[slot].gameObject.SendMessage("ActivateBuff");
		Assert.Equal(item, BaseManager<PlayerManager>.Instance.CurItem);
	}

	[Fact]
	public void SlotPowerupsRunOnATimerAndGuardAgainstTheirDangers()
	{
		StartGame();
		IngameScene ingame = Ingame("1-0");
		Play();
		AudioSource music = GameObject.Find("AudioChannel0").GetComponent<AudioSource>();
		Assert.Equal("MSC_NormalMode", music.clip.name);

		// Wings: the shadow shows, the spike costs 5 of 60 seconds instead of the life.
		Use(ingame, 0, InventoryManager.ItemList.Wings);
		Frames(1);
		Assert.True(Player.transform.FindChild("Shadow").gameObject.activeSelf);
		Vector3 entrance = Player.transform.position;
		Player.transform.position = new Vector3(4.5f, 2.5f, 0);
		Touch(At(4.5f, 2.5f).transform, Player.gameObject);
		Frames(10);
		Assert.True(Player.IsAlive);
		Assert.Equal(53.9f / 60f, ingame.Powerups[0].MyLoadingBar.fillAmount, 3);
		Frames(55, 1f);
		Assert.Equal(InventoryManager.ItemList._NONE, BaseManager<PlayerManager>.Instance.CurItem);
		Assert.False(ingame.Powerups[0].gameObject.activeSelf || Player.transform.FindChild("Shadow").gameObject.activeSelf);

		// Barrel: a dart costs 20 seconds; crane: a fall is carried back to the last floor cell.
		Player.transform.position = entrance;
		Use(ingame, 1, InventoryManager.ItemList.Barrel);
		GameObject dart = BaseManager<EffectManager>.Instance.SpawnEffectAt(Player.transform.position, EffectManager.EffectList.TrapDartProjectile);
		Frames(1);
		Touch(dart.transform, Player.gameObject);
		Assert.True(Player.IsAlive);
		Frames(40, 1f);
		Assert.Equal(InventoryManager.ItemList._NONE, BaseManager<PlayerManager>.Instance.CurItem);
		Use(ingame, 2, InventoryManager.ItemList.Crane);
		Fall();
		Assert.True(Player.IsAlive && Room.TrapPause);
		Assert.False(Player.gameObject.activeSelf);
		Frames(20);
		Assert.True(Player.gameObject.activeSelf && Player.CanMove && !Room.TrapPause);
		Assert.Equal(new Vector3(2.5f, 3.5f, 0), Player.transform.position);

		// Bike is faster; statue halves the wind; broom plays its music for its 12 seconds.
		Use(ingame, 1, InventoryManager.ItemList.Bike);
		Walk(-1, 0, 5);
		Assert.Equal(2f, Player.transform.position.x, 3);
		Frames(1); // stops at 1.875
		Frames(61, 1f);
		Use(ingame, 0, InventoryManager.ItemList.Statue);
		Player.transform.position = new Vector3(1.5f, 1.5f, 0);
		Frames(10);
		Assert.Equal(1.75f, Player.transform.position.x, 3);
		Frames(61, 1f);
		Use(ingame, 2, InventoryManager.ItemList.Broom);
		Assert.Equal("MSC_Broom", music.clip.name);
		Frames(11, 1f);
		Assert.Equal("MSC_Broom", music.clip.name);
		Frames(2, 1f);
		Assert.Equal("MSC_NormalMode", music.clip.name);
	}

	[Fact]
	public void SpikesTickByTheirCellAndArmThroughTheirClip()
	{
		StartGame();
		Ingame("1-0");
		Play(); // the room has run 17 ticks
		// The map gives (4, 2) delay 5 and period 20: it rises at tick 25 and arms two frames into
		// its clip, killing the player standing on it.
		GameObject spike = At(4.5f, 2.5f);
		Player.transform.position = spike.transform.position;
		Touch(spike.transform, Player.gameObject);
		Frames(7);
		Assert.False(Anim(spike).Playing);
		Frames(2);
		Assert.Equal("SpikeTrigger", Anim(spike).CurrentClip.name);
		Assert.True(Player.IsAlive);
		Frames(2);
		Assert.False(Player.IsAlive);

		// (5, 2) has too short a period (the default 30 holds) and period2 12: up, then down.
		TrapSpike second = At(5.5f, 2.5f).GetComponent<TrapSpike>();
		List<string> fired = new List<string>();
		for (int tick = 1; tick <= 82; tick++)
		{
			second.Tick(tick);
			if (Anim(second.gameObject).Playing)
				fired.Add(tick + Anim(second.gameObject).CurrentClip.name);
			Anim(second.gameObject).StopAndResetFrame();
		}
		Assert.Equal(new[] { "30SpikeUp", "40SpikeDown", "72SpikeUp", "82SpikeDown" }, fired);
	}
}
