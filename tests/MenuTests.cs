/*
 * Drives the menu scenes through their button messages and checks their widgets and what they
 * store. That covers mute flags in PlayerPrefs, language and number format, controller type,
 * mirror and scale, and profile.dat being written only after a change. saved tells whether
 * profile.dat exists in the persistent data folder, which the base constructor empties before each
 * test. Each exit is checked with Switched, which also closes the Switching popup before the next
 * button.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 4: Title, Options, Language, Controls, About and Progress.</summary>
public class MenuTests : GameTest
{
	private static bool saved()
	{
		return File.Exists(Path.Combine(Application.persistentDataPath, "profile.dat"));
	}

	[Fact]
	public void TitleLeadsOnAndQuits_OptionsKeepMutingAndSaveOnlyWhenChanged()
	{
		// Music is muted before StartGame, so Options shows music off from the stored flag.
		PlayerPrefs.SetInt("MuteMusic", 1);
		StartGame();
		TitleScene title = Open<TitleScene>(SceneList.Title);
		title.gameObject.SendMessage("BtnPlay");
		Switched(SceneList.Title, SceneList.PackageList);
		title.gameObject.SendMessage("BtnOptions");
		Switched(SceneList.Title, SceneList.Options);
		// Escape on Title asks the engine to quit.
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.True(EngineHost.QuitRequested);

		OptionsScene options = Open<OptionsScene>(SceneList.Options);
		Assert.True(options.objMusicOff.activeSelf);
		Assert.False(options.objMusicOn.activeSelf);
		Assert.True(options.objSoundOn.activeSelf);
		options.gameObject.SendMessage("BtnBack");
		Switched(SceneList.Options, SceneList.Title);
		// Back without a change writes no profile.
		Assert.False(saved());

		options.gameObject.SendMessage("BtnTurnMusicOn");
		options.gameObject.SendMessage("BtnTurnSoundOff");
		// The toggles store their flags at once, 0 for music unmuted and 1 for sound muted; the
		// profile is written on Back.
		Assert.Equal(0, PlayerPrefs.GetInt("MuteMusic", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("MuteSound", -1));
		Assert.True(options.objMusicOn.activeSelf);
		Assert.True(options.objSoundOff.activeSelf);
		Assert.False(options.objSoundOn.activeSelf);
		options.gameObject.SendMessage("BtnBack");
		Assert.True(saved());
		Switched(SceneList.Options, SceneList.Title);
	}

	[Fact]
	public void LanguageSetsTextsAndNumbers_ControlsCycleTypeMirrorAndScale()
	{
		GameManager game = StartGame();
		LanguageScene language = Open<LanguageScene>(SceneList.Language);
		Assert.True(language.GOCheckmarkEN.activeSelf);
		language.gameObject.SendMessage("BtnDE");
		Assert.True(language.GOCheckmarkDE.activeSelf);
		Assert.False(language.GOCheckmarkEN.activeSelf);
		// In German a dot separates thousands and a comma marks decimals.
		Assert.Equal("1.234,5", CUtils.Format("{0:#,0.0}", 1234.5f));
		language.gameObject.SendMessage("BtnBack");
		Assert.True(saved());
		Switched(SceneList.Language, SceneList.Options);

		ControlsScene controls = Open<ControlsScene>(SceneList.Controls);
		// The defaults show type Stick, right-handed and scale 1.75, in German formatting.
		Assert.Equal("Stick", controls.TypeText.text);
		Assert.Equal("Rechtshänder", controls.MirrorText.text);
		Assert.Equal("Größe: 1,75", controls.ScaleText.text);
		Assert.True(controls.ControllerBR.gameObject.activeSelf);
		Assert.False(controls.ControllerBL.gameObject.activeSelf);

		controls.gameObject.SendMessage("BtnNextScale");
		Assert.Equal("Größe: 2,0", controls.ScaleText.text);
		// At scale 2.0 the controller is 128 wide.
		Assert.Equal(128, controls.ControllerBR.width);
		controls.gameObject.SendMessage("BtnNextMirror");
		Assert.Equal("Linkshänder", controls.MirrorText.text);
		Assert.True(controls.ControllerBL.gameObject.activeSelf);
		Assert.Equal("control0", controls.ControllerBL.spriteName);
		// Without diagonal controls, types 1 and 2 are skipped.
		string[] types = { "Pfeile", "Neigen", "Stick" };
		foreach (string type in types)
		{
			controls.gameObject.SendMessage("BtnNextType");
			Assert.Equal(type, controls.TypeText.text);
		}

		language.gameObject.SendMessage("BtnEN");
		// English restores a comma for thousands and a dot for decimals, and the scale of 2
		// reaches GameManager on Back.
		Assert.Equal("1,234.5", CUtils.Format("{0:#,0.0}", 1234.5f));
		controls.gameObject.SendMessage("BtnBack");
		Switched(SceneList.Controls, SceneList.Options);
		Assert.False(game.InputMirror);
		Assert.Equal(2f, game.ControllerScaleFactor);
	}

	[Fact]
	public void AboutOpensLinks_ProgressResetsAfterThreeCherriesAndResetsHints()
	{
		GameManager game = StartGame();
		AboutScene about = Open<AboutScene>(SceneList.About);
		about.gameObject.SendMessage("BtnEULA");
		about.gameObject.SendMessage("BtnPrivacyPolicy");
		Assert.Equal(new[] { "http://www.studio.example/ff_pp/eula.html", "http://www.studio.example/ff_pp/" }, EngineHost.OpenedUrls);
		about.gameObject.SendMessage("BtnBack");
		Switched(SceneList.About, SceneList.Options);

		game.addCoins(500);
		game.getSavestate(0).setLevelCompleted(0);
		ProgressScene progress = Open<ProgressScene>(SceneList.Progress);
		progress.gameObject.SendMessage("BtnResetGame");
		PopupRequestAccountResetScene popup = Scene<PopupRequestAccountResetScene>(SceneList.PopupRequestAccountReset);
		Frames(1);
		// Yes stays hidden until all three cherries are active. The second press of cherry 2 turns
		// it black again, and a third press brings Yes back.
		Assert.False(popup.GOBtnYes.activeSelf);
		foreach (string cherry in new[] { "ActivateCherry1", "ActivateCherry2", "ActivateCherry3", "ActivateCherry2" })
			popup.gameObject.SendMessage(cherry);
		Assert.False(popup.GOBtnYes.activeSelf);
		Assert.Equal(Color.black, popup.Cherries[1].color);
		popup.gameObject.SendMessage("ActivateCherry2");
		Assert.True(popup.GOBtnYes.activeSelf);
		// Yes wipes the coins and completed levels and returns to Title.
		popup.gameObject.SendMessage("BtnYes");
		Assert.Equal(0, game.Coins);
		Assert.Equal(0, game.getNbOfCompletedLevel());
		Switched(SceneList.Progress, SceneList.Title);

		PlayerPrefs.SetInt("hint_1-1", 1);
		// Resetting hints clears the seen flag stored under hint_1-1.
		progress.gameObject.SendMessage("BtnResetHints");
		Assert.Equal(0, PlayerPrefs.GetInt("hint_1-1", 0));
		Switched(SceneList.Progress, SceneList.Title);
	}
}
