/*
 * Checks small scene components by building bare GameObjects, advancing frames and asserting on
 * what they visibly change. The components covered are a money label with its coin-shop button,
 * colour-cycling texts, room-colour registration for torches and sprites, auto rotation, and the
 * button-sound and link components. Each test starts the game first, because the components read
 * the game's coins, time, room colour and audio.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 22: the small components placed in scenes. PowerUpDragNDrop is met in PopupPreIngame (LevelListTests), the controller buttons in a room (PlayingTests).</summary>
public class SceneHelperTests : GameTest
{
	/// <summary>
	/// Makes a fresh GameObject under the given name and returns only the new component. Callers
	/// reach its gameObject to stack further components onto the same object.
	/// </summary>
	private static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	private static bool playing(string clip)
	{
		// Looks under the object named "_Audio" for any AudioSource that is playing a clip with
		// this name. "_Audio" has to exist, so StartGame must have run before this is called.
		return GameObject.Find("_Audio").GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void CurrentMoneyRollsToTheCoins_AndOpensTheCoinShopOnceTheStoreIsReady()
	{
		GameManager game = StartGame();
		game.addCoins(1000);
		UILabel label = Add<UILabel>("Money");
		CurrentMoney money = label.gameObject.AddComponent<CurrentMoney>();
		Frames(1);
		Assert.Equal("1,000", label.text);
		game.addCoins(9000);
		Frames(1);
		// One frame after the 9,000 coins are added, the label has covered a tenth of the gap:
		// 1,000 + 900 = 1,900. After 100 more frames it has reached the full 10,000.
		Assert.Equal("1,900", label.text);
		Frames(100);
		Assert.Equal("10,000", label.text);

		// This first press comes before another frame has run and must not load the popup. After
		// one frame, the same press loads PopupBuyMoney.
		money.gameObject.SendMessage("BtnBuyMoney");
		Assert.False(Loaded(SceneList.PopupBuyMoney));
		Frames(1);
		money.gameObject.SendMessage("BtnBuyMoney");
		Assert.True(Loaded(SceneList.PopupBuyMoney));
	}

	[Fact]
	public void ColouredTextsCycleOnUnaffectedTime_RainbowRestoresItsColoursWhenDisabled()
	{
		StartGame();
		// Pausing in-game time shows the colour cycles run on unaffected time. A single
		// 0.15-second frame still moves both colours.
		BaseManager<TimeManager>.Instance.IngamePause = true;
		UILabel number = Add<UILabel>("Number");
		UIButton button = number.gameObject.AddComponent<UIButton>();
		number.gameObject.AddComponent<NumberColoredText>();
		UILabel rainbowLabel = Add<UILabel>("Rainbow");
		rainbowLabel.color = Color.black;
		tk2dTextMesh mesh = rainbowLabel.gameObject.AddComponent<tk2dTextMesh>();
		RainbowColoredText rainbow = rainbowLabel.gameObject.AddComponent<RainbowColoredText>();
		Frames(1, 0.15f);
		Assert.Equal(new Color(1, 0.89411765f, 0.2901961f), number.color);
		Assert.Equal(number.color, button.pressed);
		Assert.Equal(new Color(255f / 255f, 169f / 255f, 74f / 255f, 1f), rainbowLabel.color);
		Assert.Equal(rainbowLabel.color, mesh.color);

		// Disabling the rainbow puts the label back to the black it was given and the text mesh
		// back to white.
		rainbow.enabled = false;
		Assert.Equal(Color.black, rainbowLabel.color);
		Assert.Equal(Color.white, mesh.color);
	}

	[Fact]
	public void TorchesAndColouredObjectsRegisterWithTheRoomAndTakeItsColour()
	{
		StartGame();
		tk2dSpriteAnimator torch = Add<tk2dSpriteAnimator>("Torch");
		torch.gameObject.AddComponent<IamATorch>();
		tk2dSprite wall = Add<tk2dSprite>("Wall");
		wall.color = Color.black;
		wall.gameObject.AddComponent<IneedColor>();
		tk2dSpriteAnimator door = Add<tk2dSpriteAnimator>("Door");
		IneedColorAnim doorColour = door.gameObject.AddComponent<IneedColorAnim>();
		doorColour.startAnim = "Door";
		Frames(1);
		Assert.Equal("TorchWhite", torch.CurrentClip.name);
		Assert.Equal(Color.white, wall.color);
		Assert.Equal("DoorWhite", door.CurrentClip.name);
		// Once they have registered in the first frame, both helper components are gone from their
		// objects.
		Assert.Null(torch.GetComponent<IamATorch>());
		Assert.Null(wall.GetComponent<IneedColor>());
		// The room colour is put in front of the clip name, so "Open" plays "DoorWhiteOpen".
		doorColour.playAnim("Open");
		Assert.Equal("DoorWhiteOpen", door.CurrentClip.name);
	}

	[Fact]
	public void AutoRotationTurnsWithGameTimeOrUnaffectedTime()
	{
		StartGame();
		AutoRotation inGame = Add<AutoRotation>("InGame");
		// Placed at 30 degrees: it turns on from there.
		GameObject tilted = new GameObject("InMenu");
		tilted.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 30f));
		AutoRotation inMenu = tilted.AddComponent<AutoRotation>();
		inGame.m_Rotation = inMenu.m_Rotation = 90f;
		inMenu.m_UnaffectedTime = true;
		BaseManager<TimeManager>.Instance.IngamePause = true;
		// With game time paused, the in-game rotator stays put and the x axis is unchanged. The
		// menu rotator turns 90 degrees a second for 0.5 seconds, so it moves from 30 to 75
		// degrees, which maps the x axis to (cos 75°, sin 75°).
		Frames(1, 0.5f);
		Assert.Equal(new Vector3(1f, 0f, 0f), inGame.transform.localRotation * new Vector3(1f, 0f, 0f));
		Vector3 turned = inMenu.transform.localRotation * new Vector3(1f, 0f, 0f);
		Assert.Equal((float)System.Math.Cos(75 * System.Math.PI / 180), turned.x, 4);
		Assert.Equal((float)System.Math.Sin(75 * System.Math.PI / 180), turned.y, 4);
	}

	[Fact]
	public void ButtonSoundPlaysUnlessMuted_OpenLinkOpensItsUrl()
	{
		StartGame();
		ButtonSound sound = Add<ButtonSound>("Button");
		sound.AudioFile = AudioManager.AudioFile.SE_MenuClick;
		sound.gameObject.AddComponent<OpenLink>().TargetLink = "http://www.studio.example/";
		// The "open" message makes OpenLink open its TargetLink, which the engine host records in
		// OpenedUrls.
		sound.gameObject.SendMessage("OnClick");
		sound.gameObject.SendMessage("open");
		Assert.True(playing("SE_MenuClick"));
		Assert.Equal(new[] { "http://www.studio.example/" }, EngineHost.OpenedUrls);

		BaseManager<AudioManager>.Instance.SoundMuted = true;
		// A different clip is used here, so the click sound still playing from before cannot pass
		// the muted check.
		sound.AudioFile = AudioManager.AudioFile.SE_Bumper;
		sound.gameObject.SendMessage("OnClick");
		Assert.False(playing("SE_Bumper"));
	}
}
