/*
 * Runs the Loading scene as the game starts it and checks where it leads. A fresh profile reaches
 * Title with the daily reward popup. A saved profile with world 0's levels done and world 1
 * unlocked gets the rating prompt and the starter pack offer, even after the server is stopped.
 * KeepLog captures console output so the rating dialog can be found in the log.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
	[Fact]
	public void LoadingStartsTheGameAndOpensTitleWithTheDailyReward()
	{
		StringWriter log = KeepLog();
		LoadingScene loading = Open<LoadingScene>(SceneList.Loading);
		// The helper's x, set before loading ends, is kept as GameManager's scroll view offset.
		loading.m_Helper.localPosition = new Vector3(7f, 0f, 0f);
		RunUntil(() => Loaded(SceneList.Title));

		GameManager game = BaseManager<GameManager>.Instance;
		Assert.Equal(4, game.Worlds.Length);
		Assert.Equal(10, game.ShopData.Length);
		Assert.True(BaseManager<MobileManager>.Instance.Init);
		Assert.Equal(7f, game.ScrollViewHelpOffsetX);
		AudioSource music = GameObject.Find("AudioChannel0").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.Equal("MSC_Menu", music.clip.name);
		Assert.DoesNotContain("Rating dialog", log.ToString());
		Assert.False(Loaded(SceneList.Loading));
		Assert.True(Loaded(SceneList.PopupDailyLogin));
		Assert.False(Loaded(SceneList.PopupBuyStarterPackage));
	}

	[Fact]
	public void LoadingAsksForRatingAndOffersStarterPackWhenDueEvenWithoutNetwork()
	{
		GameManager game = StartGame();
		for (int level = 0; level < 9; level++)
			game.getSavestate(0).setLevelCompleted(level);
		game.unlockWorld(1);
		game.SaveGame();
		// Clearing the engine and stopping the server leaves only the saved profile for Loading to
		// read.
		EngineHost.Clear();
		Server.Stop();

		StringWriter log = KeepLog();
		Open<LoadingScene>(SceneList.Loading);
		RunUntil(() => Loaded(SceneList.Title));
		Assert.Contains("Rating dialog", log.ToString());
		Assert.True(Loaded(SceneList.PopupBuyStarterPackage));
		Assert.False(Loaded(SceneList.PopupDailyLogin));
		Assert.False(Loaded(SceneList.Loading));
	}

	[Fact]
	public void DailyLoginShowsItsDayAndClaimGrantsTheReward()
	{
		Open<LoadingScene>(SceneList.Loading);
		RunUntil(() => Loaded(SceneList.PopupDailyLogin));
		PopupDailyLoginScene daily = Scene<PopupDailyLoginScene>(SceneList.PopupDailyLogin);
		Frames(1);
		Assert.Equal("Day 1", daily.LblDay.text);
		Assert.Equal(Localization.Get("LoginBonus1"), daily.LblHint.text);

		// Claiming day 1 closes the popup, grants 25 coins and opens the reward popup that shows
		// them.
		daily.gameObject.SendMessage("BtnClaim");
		PopupReceiveRewardScene reward = Scene<PopupReceiveRewardScene>(SceneList.PopupReceiveReward);
		Frames(1);
		Assert.False(Loaded(SceneList.PopupDailyLogin));
		Assert.Equal(25, BaseManager<GameManager>.Instance.Coins);
		Assert.Equal("25", reward.CoinsText.text);
		reward.gameObject.SendMessage("BtnOK");
		Assert.False(Loaded(SceneList.PopupReceiveReward));
	}
}
