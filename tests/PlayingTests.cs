using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Plays rooms as the Ingame scene runs them: the level list's param, its popups, the player.</summary>
public abstract class RoomTest : GameTest
{
	protected static PlayerMovement Player { get { return BaseManager<PlayerManager>.Instance.thePlayer; } }
	protected static RoomManager Room { get { return BaseManager<RoomManager>.Instance; } }
	protected static InventoryManager Inventory { get { return BaseManager<InventoryManager>.Instance; } }

	/// <summary>The Ingame scene as the level list opens it with "w-l", "w-l_tm" or "w-l_hm" (after StartGame).</summary>
	protected static IngameScene Ingame(string level)
	{
		Inventory.BuyBundle(1001, false); // no ad between levels
		BaseManager<SceneManager>.Instance.AddScene(SceneList.Ingame, new SceneParam("levellist", "", level));
		IngameScene scene = Scene<IngameScene>(SceneList.Ingame);
		scene.Black.SetDimensions(Screen.width, Screen.height);
		// The touch pads it keeps as prefabs, each read by its ControllerInput: the stick is one cross
		// button (type 0); of the arrows (type 3) the right one is enough here.
		foreach (GameObject pad in new[] { scene.PrefabController0, scene.PrefabController3 })
		{
			pad.SetActive(false);
			pad.AddComponent<UISprite>();
			pad.AddComponent<ControllerInput>();
		}
		scene.PrefabController0.AddComponent<BoxCollider>();
		scene.PrefabController0.AddComponent<ControllerButton4W>();
		UISprite right = new GameObject("Right").AddComponent<UISprite>();
		right.transform.parent = scene.PrefabController3.transform;
		right.transform.localPosition = new Vector3(16, 0, 0);
		right.SetDimensions(16, 16);
		right.gameObject.AddComponent<BoxCollider>();
		right.gameObject.AddComponent<ControllerButton>().Direction = new Vector2(1, 0);
		foreach (PowerupIngame p in scene.Powerups)
			Fill(p);
		Frames(1);
		return scene;
	}

	/// <summary>Gives a widget's own empty widget fields a child each, as its scene holds them.</summary>
	protected static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			bool go = f.FieldType == typeof(GameObject);
			if (f.GetValue(c) != null || !go && !typeof(Component).IsAssignableFrom(f.FieldType))
				continue;
			GameObject kid = new GameObject(f.Name);
			kid.transform.parent = c.transform;
			f.SetValue(c, go ? kid : kid.GetComponent(f.FieldType) ?? kid.AddComponent(f.FieldType));
		}
	}

	/// <summary>Answers the hint (if shown) and the pre-game popup with Start; the room loads and fades in.</summary>
	protected static void Play()
	{
		if (Loaded(SceneList.PopupHint))
			Press<PopupHintScene>(SceneList.PopupHint, "BtnOK");
		// The pre-game popup (job 10) answers Start as its BtnStart does.
		new GameObject("Scn" + SceneList.PopupPreIngame);
		Frames(1);
		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PopupPreIngame, new SceneResult("preingame", "", (byte)1));
		Frames(17);
	}

	/// <summary>The popup's root as its scene holds it, then a click on one of its buttons.</summary>
	protected static T Press<T>(SceneList popup, string button) where T : BaseLogic
	{
		T scene = Scene<T>(popup);
		foreach (FieldInfo f in typeof(T).GetFields())
			if (f.GetValue(scene) is Component[])
				foreach (Component c in (Component[])f.GetValue(scene))
					Fill(c);
		Frames(1);
		scene.gameObject.SendMessage(button);
		return scene;
	}

	/// <summary>The object the room's tile map placed on the cell holding (x, y).</summary>
	protected static GameObject At(float x, float y)
	{
		Transform map = GameObject.Find("TileMap(Clone)").transform;
		for (int i = 0; i < map.childCount; i++)
			if ((int)map.GetChild(i).position.x == (int)x && (int)map.GetChild(i).position.y == (int)y)
				return map.GetChild(i).gameObject;
		return null;
	}

	/// <summary>What the physics engine sends when target overlaps other.</summary>
	protected static void Touch(Component target, GameObject other)
	{
		target.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
	}

	/// <summary>The player touches the symbol the map placed on the cell.</summary>
	protected static void Collect(float x, float y)
	{
		Touch(Player, At(x, y));
	}

	protected static void Walk(float h, float v, int frames)
	{
		Input.SetAxis("Horizontal", h);
		Input.SetAxis("Vertical", v);
		Frames(frames);
		Input.SetAxis("Horizontal", 0);
		Input.SetAxis("Vertical", 0);
	}

	/// <summary>From the entrance right along the symbol row, then down into the hole at (2, 2).</summary>
	protected static void Fall()
	{
		Walk(1, 0, 10);
		Walk(0, -1, 10);
	}

	protected static void Finish()
	{
		Touch(Player, GameObject.FindGameObjectWithTag("Finish"));
		Frames(21);
	}
}

public class PlayingTests : RoomTest
{
	[Fact]
	public void RoomIsPlayedToTheExitOrIntoAHole()
	{
		GameManager game = StartGame();
		game.ControllerType = 4;
		IngameScene ingame = Ingame("0-0");
		Play();
		tk2dTileMap map = GameObject.Find("TileMap(Clone)").GetComponent<tk2dTileMap>();
		Func<string, int> id = map.SpriteCollectionInst.GetSpriteIdByName;
		Assert.Equal(id("entrance"), map.GetTile(1, 3, 4));
		Assert.Equal(id("wall0B"), map.GetTile(0, 0, 3));
		Assert.Equal(id("ground_Purple1"), map.GetTile(1, 3, 2));
		Assert.Equal(id("ground_Purple0"), map.GetTile(1, 2, 2));
		Assert.Equal(-1, map.GetTile(2, 2, 2));
		Assert.Equal(new Color(194f / 255f, 61f / 255f, 185f / 255f), map.ColorChannel.GetColor(3, 3));
		Assert.Equal(3, Room.NbOfCollectables);
		Assert.Equal(new Vector3(1.5f, 3.5f, 0), Player.transform.position);
		Assert.True(Player.gameObject.activeSelf && Player.CanMove);
		Assert.Equal(0f, BaseManager<CameraManager>.Instance.theCamera.FindChild("BlackScreen").GetComponent<tk2dSprite>().color.a);

		// Tilt steers along the symbol row; the three symbols and the exit give coins and an item.
		Input.acceleration = new Vector3(1, 0, 0);
		Frames(10);
		Assert.Equal(2.3f, Player.transform.position.x, 3);
		Assert.Equal(3.5f, Player.transform.position.y, 3);
		game.ControllerType = 0;
		foreach (float x in new[] { 2.5f, 3.5f, 4.5f })
			Collect(x, 3.5f);
		Finish();
		Assert.True(Loaded(SceneList.PopupNormalModeWin) && Loaded(SceneList.PopupReceiveReward));
		GameManager.WorldSavestate ws = game.getSavestate(0);
		Assert.True(ws.isLevelCompleted(0));
		Assert.Equal(3, ws.getCollectedFruits(0));
		Assert.Equal(40, game.Coins);
		Assert.Equal(1, Inventory.getItemInPocket(InventoryManager.ItemList.Token, false)
			+ Array.FindAll(Inventory.getPowerupList(), i => Inventory.hasItem(i)).Length);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat")));

		// Next level: one symbol taken, then the keys walk into the hole.
		Press<PopupNormalModeWinScene>(SceneList.PopupNormalModeWin, "BtnNextLevel");
		Play();
		Assert.Equal(2, Room.NbOfCollectables);
		Collect(2.5f, 3.5f);
		Fall();
		Assert.False(Player.IsAlive);
		Frames(30);
		Assert.True(Loaded(SceneList.PopupNormalModeDie));

		// A revive token restarts the room with the symbol already taken.
		Inventory.AddItem(InventoryManager.ItemList.Token, 1, true);
		int tokens = Inventory.getItemInPocket(InventoryManager.ItemList.Token, false);
		Press<PopupNormalModeDie>(SceneList.PopupNormalModeDie, "BtnPlayAgainWithMonkeyToken");
		Play();
		Assert.Equal(tokens - 1, Inventory.getItemInPocket(InventoryManager.ItemList.Token, false));
		Assert.Equal(1, Room.CollectedSymbols);
		Assert.Null(At(2.5f, 3.5f));

		// Retry loads the room afresh; back to menu leaves for the level list.
		ingame.gameObject.SendMessage("BtnRetry");
		Frames(16);
		Assert.True(Loaded(SceneList.PopupPreIngame) && !Room.Active);
		Play();
		Assert.Equal(0, Room.CollectedSymbols);
		Assert.NotNull(At(2.5f, 3.5f));
		ingame.gameObject.SendMessage("BtnBackToMenu");
		Frames(16);
		Assert.True(Loaded(SceneList.Switching) && !Room.Active);
	}

	private static void finger(TouchPhase phase, float x, float y)
	{
		Input.touches = new[] { new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) } };
	}

	[Fact]
	public void FingerOnAnArrowMovesThePlayerThatWay_LiftingItStops()
	{
		GameManager game = StartGame();
		game.ControllerType = 3;
		Ingame("0-0");
		Play();
		// Black spans the screen; the pad (mirrored, 112 pixels: the defaults) is centred at
		// (1849, 71), its right arrow at (1865, 71).
		finger(TouchPhase.Moved, 1870f, 75f);
		Frames(7);
		Assert.Equal(2f, Player.transform.position.x, 3);
		Assert.Equal(3.5f, Player.transform.position.y);
		// A touch reaches the player two frames on: two more steps, then it stands.
		finger(TouchPhase.Ended, 1870f, 75f);
		Frames(5);
		Assert.Equal(2.2f, Player.transform.position.x, 3);
	}

	[Fact]
	public void WhereTheFingerIsOnTheStickPicksOneDirection()
	{
		StartGame();
		Ingame("0-0");
		Play();
		// The stick's centre (1849, 71) gives none; below it and a little to the right, down only.
		finger(TouchPhase.Moved, 1849f, 71f);
		Frames(3);
		Assert.Equal(new Vector3(1.5f, 3.5f, 0), Player.transform.position);
		finger(TouchPhase.Moved, 1859f, 41f);
		Frames(5);
		Assert.Equal(1.5f, Player.transform.position.x);
		Assert.Equal(3.2f, Player.transform.position.y, 3);
		// Then onto a smaller cross at the screen's centre, a little left of its middle: left.
		UISprite small = new GameObject("SmallStick").AddComponent<UISprite>();
		small.SetDimensions(20, 20);
		small.gameObject.AddComponent<BoxCollider>();
		small.gameObject.AddComponent<ControllerButton4W>();
		finger(TouchPhase.Moved, Screen.width / 2f - 5f, Screen.height / 2f);
		Frames(5);
		Assert.True(Player.transform.position.x < 1.5f);
	}

	[Fact]
	public void PlayerPlacedBeforeItIsCreatedStandsThere()
	{
		BaseManager<PlayerManager>.Instance.SetPosition(new Vector2(3.5f, 2.5f));
		Frames(1);
		Assert.Equal(new Vector2(3.5f, 2.5f), (Vector2)Player.transform.position);
	}

	[Fact]
	public void HintShowsOnceUntilHintsAreReset()
	{
		StartGame();
		IngameScene ingame = Ingame("0-0");
		PopupHintScene hint = Press<PopupHintScene>(SceneList.PopupHint, "BtnOK");
		Assert.Equal("hint_1-1", hint.SpriteTip.spriteName);
		Assert.Equal("Collect the fruits and find the exit.", hint.LblTip.text);
		Assert.True(Loaded(SceneList.PopupPreIngame) && !Loaded(SceneList.PopupHint));
		ingame.gameObject.SendMessage("BtnRetry");
		Frames(16);
		Assert.False(Loaded(SceneList.PopupHint));
		Scene<ProgressScene>(SceneList.Progress).gameObject.SendMessage("BtnResetHints");
		ingame.gameObject.SendMessage("BtnRetry");
		Frames(16);
		Assert.True(Loaded(SceneList.PopupHint));
	}

	[Fact]
	public void EveryLevelOfTheShippedWorldsLoadsARoomThatCanBeFinished()
	{
		GameManager game = StartGame();
		for (int w = 0; w < game.Worlds.Length; w++)
			for (int l = 0; l < 9; l++)
				foreach (string mode in new[] { "", "_tm" })
				{
					Room.LoadRoom(w + "-" + l + mode, false);
					Frames(1);
					Assert.True(Room.NbOfCollectables > 0 && GameObject.FindGameObjectWithTag("Finish") != null, w + "-" + l + mode);
				}
	}

	[Fact]
	public void RoomNameGivesModeAndSymbolAndOnlyFloorCellsHold()
	{
		StartGame();
		Room.LoadRoom("0-5", false);
		Frames(1);
		Assert.Equal(5, Room.SymbolType);
		Assert.Equal(1, Room.NbOfCollectables);
		Assert.False(Room.IsTimeRoom);
		// Floor just left of the hole and below it; the hole, a wall and outside the map do not hold.
		Assert.Equal(new[] { false, false, true, true, true }, Array.ConvertAll(new[] { new Vector2(1.99f, 2.5f),
			new Vector2(2.5f, 1.99f), new Vector2(2f, 2.99f), new Vector2(0.5f, 2.5f), new Vector2(6.5f, 2.5f) },
			p => Room.playerFallIntoHole(p)));
		Room.LoadRoom("0-5_tm", false);
		Frames(1);
		Assert.True(Room.IsTimeRoom);
		Assert.Equal(0, Room.SymbolType);
	}
}
