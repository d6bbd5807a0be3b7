using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrapTests : RoomTest
{
	/// <summary>A trap as the tile map instantiates it on its tile.</summary>
	private static T Trap<T>(float x, float y, params System.Type[] parts) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, y, 0);
		foreach (System.Type part in parts)
			go.AddComponent(part);
		return go.AddComponent<T>();
	}

	private static tk2dSpriteAnimator Anim(Component c)
	{
		return c.GetComponent<tk2dSpriteAnimator>();
	}

	/// <summary>An animation event frame of the playing clip, as the animator reports it.</summary>
	private static void AnimEvent(tk2dSpriteAnimator anim, int eventInt)
	{
		anim.AnimationEventTriggered(anim, new tk2dSpriteAnimationClip { frames = new[] { new tk2dSpriteAnimationFrame { eventInt = eventInt } } }, 0);
	}

	private static void Until(System.Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++)
			Frames(1);
		Assert.True(done());
	}

	[Fact]
	public void TrapsTickFromTheMapAndHitThePlayer()
	{
		StartGame();
		Ingame("0-0");
		Play(); // the room has run 17 ticks
		GameObject spikeGO = new GameObject("spike");
		spikeGO.transform.position = new Vector3(4.5f, 2.5f, 0);
		List<string> clips = new List<string>();
		spikeGO.AddComponent<tk2dSpriteAnimator>().AnimationCompleted += (a, c) => clips.Add(c.name);
		TrapSpike spike = spikeGO.AddComponent<TrapSpike>();
		// The map gives this tile delay 5 and period 20: up at ticks 25 and 45.
		Frames(7);
		Assert.Empty(clips);
		Frames(1);
		Assert.Equal(new[] { "SpikeTrigger" }, clips);
		Frames(19);
		Assert.Single(clips, "SpikeTrigger");
		Frames(1);
		Assert.Equal(2, clips.FindAll(c => c == "SpikeTrigger").Count);

		// A bumper pushes the player away from it.
		TrapBumper bumper = Trap<TrapBumper>(2.5f, 3.5f, typeof(tk2dSpriteAnimator), typeof(BoxCollider2D), typeof(IneedColorAnim));
		bumper.PushAcceleration = 3;
		Frames(1);
		bumper.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { transform = Player.transform });
		Frames(1);
		Assert.Equal(1.2f, Player.transform.position.x, 3);
		Assert.EndsWith("_bump", Anim(bumper).CurrentClip.name);

		// Wind carries the player while it stands in the wind's cell.
		Trap<TrapWindParticle>(1.5f, 3.5f).Speed = new Vector2(1, 0);
		Frames(15);
		Assert.InRange(Player.transform.position.x, 2f, 2.1f);
		Assert.Equal(3.5f, Player.transform.position.y);

		// A dart statue shoots on its tick; the dart flies down from the eye.
		TrapDartStatue statue = Trap<TrapDartStatue>(3.5f, 1.5f);
		GameObject eye = new GameObject("eye");
		eye.transform.parent = statue.transform;
		eye.transform.localPosition = Vector3.zero;
		eye.AddComponent<tk2dSpriteAnimator>();
		eye.AddComponent<IneedColorAnim>();
		eye.AddComponent<TrapDartEye>();
		Until(() => Anim(eye.transform).CurrentClip?.name.EndsWith("_attack") == true);
		AnimEvent(Anim(eye.transform), 0);
		GameObject dart = GameObject.Find("TrapDartProjectile(Clone)");
		Frames(2);
		Assert.Equal(3.5f, dart.transform.position.x, 3);
		Assert.True(dart.transform.position.y < 1f);

		// The switch opens the locked door and turns the room green.
		GameObject door = new GameObject("door");
		door.tag = "LockedDoor";
		TrapSwitch lever = Trap<TrapSwitch>(3.5f, 2.5f, typeof(tk2dSpriteAnimator));
		Frames(1);
		Touch(lever, "Player", Player.gameObject);
		Frames(1);
		Assert.False(door.activeSelf);
		Assert.Equal("SwitchOff", Anim(lever).CurrentClip.name);
		tk2dTileMap map = GameObject.Find("TileMap(Clone)").GetComponent<tk2dTileMap>();
		Assert.Equal(new Color(35f / 255f, 219f / 255f, 47f / 255f), map.ColorChannel.GetColor(3, 3));

		// A player standing in the spike dies once the spike is armed.
		Touch(spike, "Player", Player.gameObject);
		AnimEvent(Anim(spike), 1);
		Frames(1);
		Assert.False(Player.IsAlive);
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
		IngameScene ingame = Ingame("0-0");
		Play();
		AudioSource music = GameObject.Find("AudioChannel0").GetComponent<AudioSource>();
		Assert.Equal("MSC_NormalMode", music.clip.name);

		// Wings: the shadow shows, spikes cost 5 of 60 seconds instead of the life.
		Use(ingame, 0, InventoryManager.ItemList.Wings);
		TrapSpike spike = Trap<TrapSpike>(1.5f, 3.5f, typeof(tk2dSpriteAnimator));
		Frames(1);
		Assert.True(Player.transform.FindChild("Shadow").gameObject.activeSelf);
		Touch(spike, "Player", Player.gameObject);
		AnimEvent(Anim(spike), 1);
		Frames(2);
		Assert.True(Player.IsAlive);
		Assert.Equal(54.7f / 60f, ingame.Powerups[0].MyLoadingBar.fillAmount, 3);
		Frames(55, 1f);
		Assert.Equal(InventoryManager.ItemList._NONE, BaseManager<PlayerManager>.Instance.CurItem);
		Assert.False(ingame.Powerups[0].gameObject.activeSelf || Player.transform.FindChild("Shadow").gameObject.activeSelf);

		// Barrel: a dart costs 20 seconds; crane: a fall is carried back to the last floor cell.
		Use(ingame, 1, InventoryManager.ItemList.Barrel);
		GameObject dart = BaseManager<EffectManager>.Instance.SpawnEffectAt(Player.transform.position, EffectManager.EffectList.TrapDartProjectile);
		Frames(1);
		Touch(dart.transform, "Player", Player.gameObject);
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
		Trap<TrapWindParticle>(1.5f, 3.5f).Speed = new Vector2(1, 0);
		Use(ingame, 0, InventoryManager.ItemList.Statue);
		Frames(3);
		Assert.Equal(2.025f, Player.transform.position.x, 3);
		Frames(61, 1f);
		Use(ingame, 2, InventoryManager.ItemList.Broom);
		Assert.Equal("MSC_Broom", music.clip.name);
		Frames(11, 1f);
		Assert.Equal("MSC_Broom", music.clip.name);
		Frames(2, 1f);
		Assert.Equal("MSC_NormalMode", music.clip.name);
	}

	[Fact]
	public void TrapTicksFollowDelayAndPeriodsOfTheirCell()
	{
		StartGame();
		Room.addTrapValues(5, 5, 2, 1, 3, 10, 0); // cells (5,5) and (6,5)
		Room.addTrapValues(7, 5, 1, 1, -1, 5, 12); // no delay, too short a period: default 30
		List<string> fired = new List<string>();
		foreach (float x in new[] { 6.5f, 7.5f })
		{
			TrapSpike spike = Trap<TrapSpike>(x, 5.5f, typeof(tk2dSpriteAnimator));
			Frames(1);
			for (int tick = 1; tick <= 82; tick++)
			{
				spike.Tick(tick);
				if (Anim(spike).Playing)
					fired.Add(tick + Anim(spike).CurrentClip.name);
				Anim(spike).StopAndResetFrame();
			}
		}
		Assert.Equal(new[] { "13SpikeTrigger", "23SpikeTrigger", "33SpikeTrigger", "43SpikeTrigger", "53SpikeTrigger",
			"63SpikeTrigger", "73SpikeTrigger", "30SpikeUp", "40SpikeDown", "72SpikeUp", "82SpikeDown" }, fired);
	}

	[Fact]
	public void WindBlowsOnlyInItsOwnCell()
	{
		StartGame();
		Ingame("0-0");
		Play();
		// On the 6x5 map the cells (5,0) and (0,1) lie apart.
		Room.addWindParticle(new Vector2(5, 0), new Vector2(1, 0));
		Room.addWindParticle(new Vector2(0, 1), new Vector2(0, 1));
		Assert.Equal(new Vector2(0, 1), Room.getWindVector(new Vector2(0.5f, 1.5f)));
		Assert.Equal(new Vector2(1, 0), Room.getWindVector(new Vector2(5.5f, 0.5f)));
	}
}
