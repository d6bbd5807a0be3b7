using System.IO;
using UnityEngine;
using Xunit;

public class ModeTests : RoomTest
{
	[Fact]
	public void TimeModeTimesTheRunAndKeepsTheBestTime()
	{
		GameManager game = StartGame();
		GameManager.WorldSavestate ws = game.getSavestate(0);
		ws.setLevelCompleted(0);
		IngameScene ingame = Ingame("0-0_tm");
		Assert.False(Loaded(SceneList.PopupHint));
		Play();
		Assert.False(Player.CanMove); // 3-2-1-go
		Assert.Equal(0f, Room.NeededTime);
		Frames(16);
		Assert.True(Player.CanMove);
		float time = Room.NeededTime;
		Frames(10);
		Assert.Equal(time + 1f, Room.NeededTime, 3);
		ingame.gameObject.SendMessage("BtnPause");
		Frames(10);
		Assert.Equal(time + 1f, Room.NeededTime, 3);
		ingame.gameObject.SendMessage("BtnPlay");
		Frames(10);
		Assert.Equal(time + 2f, Room.NeededTime, 3);
		time = Room.NeededTime;
		Finish();
		Assert.Equal(time, ws.getTime(0));
		Assert.Equal(3, ws.getCollectedClock(0));
		Assert.Equal(40, game.Coins);
		// The saved statistics count them as time points: version, checksum, deaths, retries, fruits, time points.
		MemoryStream saved = new MemoryStream();
		BaseManager<AchievementManager>.Instance.Serialize(saved);
		saved.Position = 1;
		CUtils.ReadFromStreamString(saved);
		Assert.Equal(new[] { 0, 0, 0, 3 }, System.Array.ConvertAll(new int[4], i => CUtils.ReadFromStreamInt(saved)));
		Assert.Equal("clock2", Press<PopupTimeModeWinScene>(SceneList.PopupTimeModeWin, "BtnPlayAgain").Clock.spriteName);

		// A slower run earns silver in the popup; the best time and its gold stay.
		Play();
		Frames(35, 1f);
		Finish();
		Assert.Equal(time, ws.getTime(0));
		Assert.Equal(3, ws.getCollectedClock(0));
		Assert.Equal("clock1", Press<PopupTimeModeWinScene>(SceneList.PopupTimeModeWin, "BtnBackToChoice").Clock.spriteName);
	}

	/// <summary>Hard mode's symbols change their fruit every half second: waits for the one to take.</summary>
	private static void WaitForFruit(int fruit)
	{
		for (int i = 0; i < 50 && At(2.5f, 3.5f).GetComponent<Collectable>().SymbolID != fruit; i++)
			Frames(1);
	}

	[Fact]
	public void HardModeScoresRoomsInARowAndRevivesWithTheLastScore()
	{
		GameManager game = StartGame();
		Ingame("0-7_hm");
		Play();
		WaitForFruit(7);
		Collect(2.5f, 3.5f);
		Collect(3.5f, 3.5f);
		Finish();
		// 5000 survived + 2000 for two symbols + 2 x 2 x (1000 + 500 x 7), times 1 + 7 / 4
		PopupHardModeNextRoomScene next = Press<PopupHardModeNextRoomScene>(SceneList.PopupHardModeNextRoom, "BtnNextRoom");
		Assert.Equal("068750", next.NewPoints.text);
		Play();
		Fall();
		Frames(30);
		Inventory.AddItem(InventoryManager.ItemList.Token, 1, true);
		// Died in room 9: 3333 x 3 for the last room counts, the revive rolls it back.
		next = Press<PopupHardModeNextRoomScene>(SceneList.PopupHardModeNextRoom, "BtnRevive");
		Assert.Equal("078749", next.NewPoints.text);
		Assert.Equal(0, Inventory.getItemInPocket(InventoryManager.ItemList.Token, false));
		Play();
		WaitForFruit(8);
		Collect(2.5f, 3.5f);
		Finish();
		// 5000 + 3333 + 1000 + 1000 + 500 x 8, times 3
		Press<PopupHardModeNextRoomScene>(SceneList.PopupHardModeNextRoom, "BtnNextRoom");
		Assert.Equal(111749, game.getSavestate(0).getHighscore());
		Assert.Equal(20, game.Coins); // 360 x 111749 / 999999 x 9 / 9 / 2, in fives
		Assert.True(Loaded(SceneList.PopupReceiveReward));
		Assert.Equal("111749", Press<PopupHardModeFinishScene>(SceneList.PopupHardModeFinish, "BtnBackToMenu").NewScore.text);
	}

	[Fact]
	public void TimePointsAndRewardsFollowTheirBoundaries()
	{
		GameManager game = StartGame();
		WorldData world = game.Worlds[0]; // level 3: bronze 66 s, silver 46 s, gold 31 s
		Assert.Equal(new byte[] { 3, 2, 2, 1, 1, 0 }, System.Array.ConvertAll(new[] { 31f, 31.01f, 46f, 46.01f, 66f, 66.01f },
			t => world.getTimePointsByTime(3, t)));
		GameManager.WorldSavestate ws = game.getSavestate(0);
		ws.setNeededTime(3, 31f);
		Assert.Equal(3, ws.getCollectedClock(3));
		ws.setNeededTime(3, 0f);
		Assert.Equal(0, ws.getCollectedClock(3));

		// Coins for each new point up to two (35 each on level 3), an item for three, nothing when dead.
		int coins;
		InventoryManager.ItemList item;
		game.calcReward(true, false, 0, 3, 1, out coins, out item);
		Assert.Equal(35, coins);
		Assert.Equal(InventoryManager.ItemList._NONE, item);
		ws.setCollectedFruits(3, 1);
		game.calcReward(true, false, 0, 3, 3, out coins, out item);
		Assert.Equal(35, coins);
		Assert.NotEqual(InventoryManager.ItemList._NONE, item);
		ws.setCollectedFruits(3, 2);
		game.calcReward(true, false, 0, 3, 3, out coins, out item);
		Assert.Equal(0, coins);
		ws.setNeededTime(3, 40f);
		game.calcReward(true, true, 0, 3, 2, out coins, out item);
		Assert.Equal(0, coins);
		game.calcReward(false, false, 0, 4, 3, out coins, out item);
		Assert.Equal(0, coins);
		Assert.Equal(InventoryManager.ItemList._NONE, item);
	}

	[Fact]
	public void ScoreAndScoreRewardFollowTheirRules()
	{
		GameManager game = StartGame();
		// 5000 + 3333 (last room) + 5000 (three symbols) + 2 x 2000 x 2 + 3500, times 3
		Assert.Equal(74499, game.calcScore(true, 8, new byte[] { 2, 2, 5 }));
		Assert.Equal(0, game.calcScore(false, 1, new byte[0]));
		Assert.Equal(0, game.calcScoreModeReward(9, 0, 99999));
		Assert.Equal(5, game.calcScoreModeReward(1, 0, 100000)); // at least 5
		Assert.Equal(180, game.calcScoreModeReward(9, 0, 999999)); // half the world's 360
		Assert.Equal(90, game.calcScoreModeReward(9, 0, 500000));
	}
}
