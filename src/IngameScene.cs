/*
 * Runs one in-game session. It builds the on-screen controller, takes a world, level and mode
 * string from the level list, then cycles through loadLevel, the pre-game popup, an optional ad,
 * startLevel, and then roomFinished or die, whose popups answer back through OnResult. Handlers
 * are subscribed to room, player and ad events in OnStart and removed in OnDestroy. Mode 1 ("tm")
 * is scored by needed time, and mode 2 ("hm") adds up points across consecutive levels. Each room
 * end is reported to the network manager through DebugRequest.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngameScene : BaseLogic
{
	public GameObject PrefabController0;
	public GameObject PrefabController1;
	public GameObject PrefabController2a;
	public GameObject PrefabController2b;
	public GameObject PrefabController3;
	public GameObject[] UnpausedGOs;
	public GameObject[] PausedGOs;
	public UIButton GOBtnRetry;
	public Transform ControllerParent;
	public UIWidget Black;

	public PowerupIngame[] Powerups;

	/// <summary>
	/// Set only when ControllerType is 0 to 3; type 2 also fills m_controller2b with a second part.
	/// </summary>
	private GameObject m_controller = null;
	private GameObject m_controller2b = null;
	private UIButton[] m_allController;
	private byte m_worldID;
	private byte m_levelID;
	/// <summary>
	/// 0 by default; set to 1 or 2 only by a "tm" or "hm" suffix in OnParam.
	/// </summary>
	private byte m_modeID;
	/// <summary>
	/// Suffix such as "_tm" that startLevel appends to the room name in modes 0 and 1.
	/// </summary>
	private string m_modeStr = string.Empty;
	/// <summary>
	/// Running score of a mode 2 run; m_lastPoints holds it as of the last survived room so that a
	/// token can roll it back.
	/// </summary>
	private int m_currentPoints;
	private int m_lastPoints;
	/// <summary>
	/// Slot index of the running powerup, or -1 when none is running.
	/// </summary>
	private int m_curActiveSlot;
	/// <summary>
	/// Set by any powerup press; leaving for a list screen then saves the game.
	/// </summary>
	private bool m_changedItems;
	/// <summary>
	/// True from loading a mode 1 level until the room reports it is loaded; it disables the
	/// controller buttons and stops BtnPlay from enabling movement.
	/// </summary>
	private bool isCountdownActive=false;
	
	/// <summary>
	/// Kept so that the parameterless ad callback can start the level with the same revive choice.
	/// </summary>
	private bool m_usedReviveToken;
	private int m_nbOfRetry;
	private string m_itemChoice;
	private string m_itemUsed;

	/// <summary>
	/// Static, so the ad counters carry over between instances of this scene; an ad is due only
	/// once both the level count and the timer have reached zero.
	/// </summary>
	private static int m_nbUntilNextAd=CGlobals.ADS_NBOFLEVEL;
	private static float m_timeUntilNextAd=CGlobals.ADS_MAXTIME;

	public IngameScene()
	{
		ACT_SCENE = SceneList.Ingame;
		m_allController = new UIButton[0];
		m_curActiveSlot = -1;
		m_changedItems = false;
	}
	
	public override void OnStart()
	{
		base.OnStart();

		//add event listener
		BaseManager<RoomManager>.Instance.roomCompleted += roomFinished;
		BaseManager<RoomManager>.Instance.roomLoaded += RoomLoaded;
		BaseManager<RoomManager>.Instance.roomBlocked += DeactivateMe;
		BaseManager<PlayerManager>.Instance.DieAction += die;
		BaseManager<AdManager>.Instance.AdFinishedAction+=startLevelAfterAd;
		
		setController(BaseManager<GameManager>.Instance.InputMirror);
		
		BaseManager<SceneManager>.Instance.deactivateScene(ACT_SCENE);
		refreshUI(true);
		
	}

	private void RoomLoaded(){
		ActivateMe();
		isCountdownActive=false;
	}

	public override void OnUpdate()
	{
		// Type 4 has no on-screen controller and steers by tilt instead. Each axis is scaled by
		// half the scale factor and zeroed below 0.1: a tilt x of 0.15 with factor 1 gives 0.075,
		// which is sent as 0.
		if (CGlobals.IsMobile && BaseManager<GameManager>.Instance.ControllerType == 4)
		{
			Vector2 vel = 0.5f * Input.acceleration * BaseManager<GameManager>.Instance.ControllerScaleFactor;
			if (Mathf.Abs(vel.x) < 0.1f) vel = new Vector2(0, vel.y);
			if (Mathf.Abs(vel.y) < 0.1f) vel = new Vector2(vel.x, 0);
			BaseManager<PlayerManager>.Instance.SetController(vel.x, vel.y);
		}
		// The ad timer counts down only while a room is active.
		if(BaseManager<RoomManager>.Instance.Active && m_timeUntilNextAd>0){
			m_timeUntilNextAd-=BaseManager<TimeManager>.Instance.UnaffectedDeltaTime;
		}
	}

	/// <summary>
	/// Collects the buttons of every created controller part into m_allController so that refreshUI
	/// can disable them during a countdown. For an unknown type it returns early and the array
	/// stays empty.
	/// </summary>
	private void setController(bool mirrored)
	{
		List<UIButton> buttons = new List<UIButton>();
		UIButton[] btns;
		if (BaseManager<GameManager>.Instance.ControllerType == 0)
		{
			m_controller = Instantiate(PrefabController0) as GameObject;
		}
		else if (BaseManager<GameManager>.Instance.ControllerType == 1)
		{
			m_controller = Instantiate(PrefabController1) as GameObject;
		}
		else if (BaseManager<GameManager>.Instance.ControllerType == 2)
		{
			m_controller2b = Instantiate(PrefabController2b) as GameObject;
			btns = m_controller2b.GetComponentsInChildren<UIButton>();
			for(int i=0; i<btns.Length; i++)
				buttons.Add(btns[i]);
			// The second part goes on the side opposite the main part.
			configureController(m_controller2b, !mirrored);
			m_controller = Instantiate(PrefabController2a) as GameObject;
		}
		else if (BaseManager<GameManager>.Instance.ControllerType == 3)
		{
			m_controller = Instantiate(PrefabController3) as GameObject;
		}
		else
		{
			return;
		}
		
		btns = m_controller.GetComponentsInChildren<UIButton>();
		for(int i=0; i<btns.Length; i++)
			buttons.Add(btns[i]);
		configureController(m_controller, mirrored);
		
		m_allController = buttons.ToArray();
	}
	
	/// <summary>
	/// Sizes the sprite to 64 units times the scale factor and places it 15 units from the bottom
	/// corner of Black, on the left unless mirrored. Example: factor 1.5 gives 96x96, and with a
	/// Black width of 1024, x is -512+15+48 = -449, or 449 when mirrored.
	/// </summary>
	private void configureController(GameObject controller, bool mirrored)
	{
		controller.transform.parent = ControllerParent;
		controller.transform.localScale = Vector3.one;
		UISprite pic = controller.GetComponent<UISprite>();
		float scale = BaseManager<GameManager>.Instance.ControllerScaleFactor;
		pic.SetDimensions((int)(64 * scale), (int)(64 * scale));
		controller.transform.localPosition = 
			new Vector3(((mirrored ? -1 : 1) * (-Black.width/2 + 15 + pic.width/2)),
			            (-Black.height/2 + 15 + pic.height/2), 0);
		controller.SetActive(true);
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the pause so a session that was paused does not leave the time manager paused.
		BaseManager<TimeManager>.Instance.IngamePause = false;
		//remove event listener
		BaseManager<RoomManager>.Instance.roomCompleted -= roomFinished;
		BaseManager<RoomManager>.Instance.roomLoaded -= RoomLoaded;
		BaseManager<RoomManager>.Instance.roomBlocked -= DeactivateMe;
		BaseManager<PlayerManager>.Instance.DieAction -= die;
		BaseManager<AdManager>.Instance.AdFinishedAction-=startLevelAfterAd;
	}
	
	// When LevelList pushes me a param
	public override void OnParam(SceneParam param)
	{
		base.OnParam(param);
		
		if(param.identifier == "levellist"
			&& param.resObject is string)
		{
			// A string such as "2-5_tm" splits into "2", "5" and "tm", giving world 2, level 5,
			// suffix "_tm" and mode 1. byte.Parse throws on parts that are not numbers from 0 to
			// 255.
			string[] parts = ((string) param.resObject).Split(new char[] {'-', '_'});
			if (parts.Length > 0)
				m_worldID = byte.Parse(parts[0]);
			if (parts.Length > 1)
				m_levelID = byte.Parse(parts[1]);
			if (parts.Length > 2)
			{
				m_modeStr = "_" + parts[2];
				if (parts[2].Equals("tm"))
					m_modeID = 1;
				else if (parts[2].Equals("hm"))
					m_modeID = 2;
			}
			if (m_modeID == 1)
				BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_TimeMode);
			else if (m_modeID == 2)
				BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_HardMode);
			else
				BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_NormalMode);
		}

		// Runs for every param, not only the level list one.
		loadLevel(false);
	}
	
	public override void OnResult(SceneResult result)
	{
		base.OnResult(result);
		
		if (result.identifier == "resultpopup"
			&& result.resObject is byte)
		{
			// 0 = back to menu, 1= retry, 2 = next level, 3= use token
			byte answer = (byte) result.resObject;
			// Modes 0 and 1 map the answers here; mode 2 uses its own answer scheme in
			// highscoreFeedback.
			if (m_modeID != 2)
			{
				if (answer == 0)
				{
					m_nbOfRetry = 0;
					goToMenu();
				}
				else if (answer == 1)
				{
					m_nbOfRetry++;
					BaseManager<AchievementManager>.Instance.addRetry();
					loadLevel(false);
				}
				else if (answer == 2)
				{
					m_nbOfRetry = 0;
					openNextLevel();
				}
				else if (answer == 3)
				{
					m_nbOfRetry++;
					BaseManager<AchievementManager>.Instance.addUsedItem(InventoryManager.ItemList.Token);
					// loadLevel receives, as its revive flag, whether a token was actually taken
					// from the pocket.
					loadLevel(BaseManager<InventoryManager>.Instance.UseItemFromPocket(InventoryManager.ItemList.Token));
				}
			}
			else
			{
				highscoreFeedback(answer);
			}
			BaseManager<SceneManager>.Instance.deactivateScene(ACT_SCENE);
			refreshUI(false);
		}
		else if (result.identifier == "preingame" && result.resObject is byte)
		{
			// 0 = back to menu, 1 = start
			byte answer = (byte) result.resObject;
			if (answer == 0)
			{
				BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
				switchToLevelList();
			}
			else if (answer == 1)
			{
				m_itemChoice = string.Empty;
				m_itemUsed = string.Empty;
				// Records the contents of the three slots, joined by semicolons, for the report.
				for(int i=0; i<3; i++)
				{
					m_itemChoice = m_itemChoice + ((i > 0) ? ";" : string.Empty)
						+ BaseManager<InventoryManager>.Instance.getPowerupInSlot(i).ToString();
				}
				//check whether an ad is due
				bool willShowAds=m_nbUntilNextAd<=0 && m_timeUntilNextAd<=0 && !BaseManager<InventoryManager>.Instance.hasBoughtBundle(1001);
				// When startAd succeeds, the level starts later from AdFinishedAction through
				// startLevelAfterAd; otherwise it starts now.
				if(!willShowAds || !startAd())
					startLevelAfterAd();
			}
		}
		else if (result.identifier == "hint")
		{
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupPreIngame, true);
		}
	}

	/// <summary>
	/// Resets both ad counters only when an ad is actually shown.
	/// </summary>
	private bool startAd(){
		if(BaseManager<AdManager>.Instance.showAd()){
			m_nbUntilNextAd=CGlobals.ADS_NBOFLEVEL;
			m_timeUntilNextAd=CGlobals.ADS_MAXTIME;
			return true;
		}else{
			return false;
		}
	}

	private void startLevelAfterAd(){
		// Every started level counts toward the next ad, whether or not an ad came before it.
		m_nbUntilNextAd--;
		startLevel(m_usedReviveToken);
	}

	/// <summary>
	/// Resets the room, then checks access: mode 0 needs the level unlocked, mode 1 also needs it
	/// completed, and mode 2 always starts. Any world except the last counts as early-unlocked; the
	/// last needs curEarlyUnlock. On success it opens the hint or pre-game popup, whose answer
	/// continues in OnResult. On failure it fades to the level list, or to the package list when
	/// the early unlock is missing.
	/// </summary>
	private void loadLevel(bool usedReviveToken)
	{
		BaseManager<RoomManager>.Instance.ResetRoom(usedReviveToken);
		
		// An out-of-range world or level falls back to 0-0.
		if (m_worldID >= BaseManager<GameManager>.Instance.Worlds.Length || m_levelID >= CGlobals.MAX_LEVEL)
		{
			m_worldID = 0;
			m_levelID = 0;
		}
		GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(m_worldID);

		bool canStart = true;
		bool isEarlyUnlock = m_worldID < BaseManager<GameManager>.Instance.Worlds.Length - 1 || BaseManager<GameManager>.Instance.curEarlyUnlock();
		if (m_modeID == 0)
		{
			canStart = ws.isUnlocked(m_levelID) && isEarlyUnlock;
		}
		else if(m_modeID == 1)
		{
			isCountdownActive=true;
			canStart = ws.isUnlocked(m_levelID) && ws.isLevelCompleted(m_levelID) && isEarlyUnlock;
		}
		
		if (canStart)
		{
			m_usedReviveToken = usedReviveToken;
			BaseManager<CameraManager>.Instance.UpdateCollectables();
			BaseManager<CameraManager>.Instance.ShowTimer(false);
			BaseManager<CameraManager>.Instance.UpdateRoomName(m_worldID + "-" + m_levelID);
			
			// When showHintWindow returns false, the pre-game popup opens directly; otherwise the
			// "hint" result opens it later.
			if (!BaseManager<GameManager>.Instance.showHintWindow(m_worldID, m_levelID, m_modeID))
				BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupPreIngame, true);
			refreshUI(false);
		}
		else
		{
			BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
			if(isEarlyUnlock)
				BaseManager<CameraManager>.Instance.FadeOut(switchToLevelList);
			else
				BaseManager<CameraManager>.Instance.FadeOut(switchToPackageList);
			refreshUI(false);
		}
	}
	
	/// <summary>
	/// Mode 2 loads the room without the mode suffix. The room reports back through roomLoaded,
	/// which reactivates the scene in RoomLoaded.
	/// </summary>
	private void startLevel(bool usedReviveToken)
	{
		BaseManager<TrackingManager>.Instance.Tracking_SendScene(ACT_SCENE.ToString());
		BaseManager<CameraManager>.Instance.SetCamera(true);
		BaseManager<CameraManager>.Instance.FadeOut();
		BaseManager<RoomManager>.Instance.setHardMode(m_modeID==2);
		m_usedReviveToken = usedReviveToken;
		if(m_modeID!=2)
			BaseManager<RoomManager>.Instance.LoadRoom(m_worldID + "-" + m_levelID + m_modeStr, usedReviveToken);
		else
			BaseManager<RoomManager>.Instance.LoadRoom(m_worldID + "-" + m_levelID, usedReviveToken);
		refreshUI(true);
	}
	
	private void finishedLoadRoom()
	{
		BaseManager<SceneManager>.Instance.activateScene(ACT_SCENE);
	}
	
	private void inactivateIngameScreen()
	{
		BaseManager<RoomManager>.Instance.ResetRoom(false);
		
		BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_Menu);
		BaseManager<CameraManager>.Instance.SetCamera(false);
	}
	
	/// <summary>
	/// Ends a failed room. It clears the powerup, reports the attempt (collected symbols in mode 0,
	/// needed time in mode 1), counts the death and the play, then opens the failure popup for the
	/// mode; in mode 2 it scores the room instead.
	/// </summary>
	private void die()
	{
		resetPowerup();
		
		BaseManager<SceneManager>.Instance.deactivateScene(ACT_SCENE);
		
		GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(m_worldID);

		if (m_modeID == 0)
			DebugRequest(false, m_usedReviveToken, m_itemChoice, m_itemUsed, InventoryManager.ItemList._NONE.ToString(),
			             m_nbOfRetry,
			             BaseManager<RoomManager>.Instance.CollectedSymbols.ToString(),
			             ws.getCollectedFruits(m_levelID).ToString());
		else if (m_modeID == 1)
			DebugRequest(false, m_usedReviveToken, m_itemChoice, m_itemUsed, InventoryManager.ItemList._NONE.ToString(),
			             m_nbOfRetry,
			             BaseManager<RoomManager>.Instance.NeededTime.ToString(),
			             ws.getTime(m_levelID).ToString());
		
		// treat this as a result
		BaseManager<AchievementManager>.Instance.addDie();
		BaseManager<AchievementManager>.Instance.addLevelPlayed(m_modeID, m_worldID, m_levelID);

		if (m_modeID == 0)
		{
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupNormalModeDie, true);
		}
		else if (m_modeID == 1)
		{
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupTimeModeDie, true);
		}
		else if (m_modeID == 2)
		{
			openHighscoreModeWindow(false);
		}
		refreshUI(false);
	}
	
	/// <summary>
	/// Ends a won room. Mode 0 marks the level completed and keeps the higher symbol count; mode 1
	/// converts the time into time points and keeps the faster time; mode 2 only scores the room.
	/// The coins and item from calcReward are then granted, shown together in one reward popup if
	/// there are any, and saved.
	/// </summary>
	private void roomFinished()
	{
		resetPowerup();
		
		BaseManager<SceneManager>.Instance.deactivateScene(ACT_SCENE);
		
		int collectedCoins = 0;
		InventoryManager.ItemList collectedItem = InventoryManager.ItemList._NONE;
		
		GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(m_worldID);

		if (m_modeID == 0)
		{
			BaseManager<GameManager>.Instance.calcReward(true, false, m_worldID, m_levelID,
			                                             BaseManager<RoomManager>.Instance.CollectedSymbols,
			                                             out collectedCoins, out collectedItem);
			
			if (!ws.isLevelCompleted(m_levelID))
				ws.setLevelCompleted(m_levelID);
			//only save highscore if it's higher
			int symbolsToSave = BaseManager<RoomManager>.Instance.CollectedSymbols;
			// Stored as a byte, and only when higher than the saved count.
			if (symbolsToSave > ws.getCollectedFruits(m_levelID))
				ws.setCollectedFruits(m_levelID, (byte)symbolsToSave);
			
			BaseManager<AchievementManager>.Instance.addFruits(BaseManager<RoomManager>.Instance.CollectedSymbols);
			
			DebugRequest(true, m_usedReviveToken, m_itemChoice, m_itemUsed, collectedItem.ToString(),
			             m_nbOfRetry,
			             BaseManager<RoomManager>.Instance.CollectedSymbols.ToString(),
			             ws.getCollectedFruits(m_levelID).ToString());
			
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupNormalModeWin, true);
		}
		else if (m_modeID == 1)
		{
			byte timePoints = BaseManager<GameManager>.Instance.Worlds[m_worldID]
				.getTimePointsByTime(m_levelID, BaseManager<RoomManager>.Instance.NeededTime);
			
			BaseManager<GameManager>.Instance.calcReward(true, true, m_worldID, m_levelID,
			                                             timePoints,
			                                             out collectedCoins, out collectedItem);
			
			//only save highscore if it's higher
			float lastNetTime = ws.getTime(m_levelID);
			if (lastNetTime <= 0
				 || BaseManager<RoomManager>.Instance.NeededTime < lastNetTime)
				ws.setNeededTime(m_levelID, BaseManager<RoomManager>.Instance.NeededTime);
			
			BaseManager<AchievementManager>.Instance.addTimePoints(timePoints);
			
			DebugRequest(true, false, m_itemChoice, m_itemUsed, collectedItem.ToString(),
			             m_nbOfRetry,
			             BaseManager<RoomManager>.Instance.NeededTime.ToString(),
			             lastNetTime.ToString());

			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupTimeModeWin, true,
			                                            new SceneParam("timepopup", "", new object[] { timePoints, m_worldID, m_levelID }));
		}
		else if (m_modeID == 2)
		{
			openHighscoreModeWindow(true);
		}
		BaseManager<AchievementManager>.Instance.addEarnedItem(collectedItem);
		BaseManager<AchievementManager>.Instance.addEarnedCoins(collectedCoins);
		BaseManager<AchievementManager>.Instance.addLevelPlayed(m_modeID, m_worldID, m_levelID);
		// Created only when there is something to show, so a room with no coins and no item, as in
		// mode 2 where calcReward is not called, opens no reward popup.
		RewardParam rewParam = null;
		
		if (collectedCoins > 0)
		{
			BaseManager<GameManager>.Instance.addCoins(collectedCoins, 1f);
			if (rewParam == null) rewParam = new RewardParam();
			rewParam.AddReward(false, collectedCoins);
		}
		
		if (collectedItem != InventoryManager.ItemList._NONE)
		{
			BaseManager<InventoryManager>.Instance.AddItem(collectedItem, 1, true);
			if (rewParam == null) rewParam = new RewardParam();
			rewParam.AddReward(true, (int) collectedItem);
		}
		
		if (rewParam != null)
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupReceiveReward, true, rewParam, true);
		
		BaseManager<GameManager>.Instance.SaveGame();
		refreshUI(false);
	}
	
	/// <summary>
	/// The run ends on answer 0, on a request for a next level past MAX_LEVEL, or on answer 3 when
	/// no token can be taken. The token is taken inside the condition, so a successful answer 3
	/// reaches the last branch with it already spent. Ending saves a higher highscore, grants coins
	/// for the points and resets the level to 0.
	/// </summary>
	private void highscoreFeedback(byte answer)
	{
		// 0 = finish run, 1= play next level, 2 = back to menu
		// 3 = use token
		if (answer == 0 ||
		     (answer == 1 && m_levelID >= CGlobals.MAX_LEVEL) ||
		     (answer == 3 && !BaseManager<InventoryManager>.Instance.UseItemFromPocket(InventoryManager.ItemList.Token)))
		{
			GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(m_worldID);
			if (m_currentPoints > ws.getHighscore())
				ws.setHighscore(m_currentPoints);
			
			int collectedCoins = BaseManager<GameManager>.Instance.calcScoreModeReward(m_levelID, m_worldID, m_currentPoints);
			BaseManager<AchievementManager>.Instance.addEarnedCoins(collectedCoins);
			BaseManager<GameManager>.Instance.addCoins(collectedCoins, 1f);
			BaseManager<GameManager>.Instance.SaveGame();
			
			m_levelID = 0;
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupHardModeFinish, true,
			                                            new SceneParam("hardmodepopup", "", m_currentPoints));
			if (collectedCoins > 0)
			{
				RewardParam rewParam = new RewardParam();
				rewParam.AddReward(false, collectedCoins);
				BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupReceiveReward, true, rewParam, true);
			}
		}
		else if (answer == 1)
		{
			loadLevel(false);
		}
		else if (answer == 2)
		{
			goToMenu();
		}
		else if (answer == 3)
		{
			BaseManager<AchievementManager>.Instance.addUsedItem(InventoryManager.ItemList.Token);
			// Drops the points of the failed room: 100 after the last survived room plus 20 from
			// the failed one rolls back from 120 to 100.
			m_currentPoints = m_lastPoints;
			loadLevel(true);
		}
	}
	
	/// <summary>
	/// Adds the room's points even when the room was failed. Only a survived room moves the
	/// rollback point and advances to the next level, whose index the popup receives.
	/// </summary>
	private void openHighscoreModeWindow(bool survived)
	{
		int pointsCollected = BaseManager<GameManager>.Instance.calcScore(survived, m_levelID, BaseManager<RoomManager>.Instance.CollectedSymbolList);
		m_currentPoints += pointsCollected;
		if (survived)
		{
			m_lastPoints = m_currentPoints;
			m_levelID++;
		}
		
		GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(m_worldID);
		DebugRequest(survived, m_usedReviveToken, m_itemChoice, m_itemUsed, InventoryManager.ItemList._NONE.ToString(),
		             m_nbOfRetry,
		             BaseManager<RoomManager>.Instance.CollectedSymbolList.Length.ToString() + ";" + m_currentPoints.ToString(),
		             ws.getHighscore().ToString());
		
		BaseManager<AchievementManager>.Instance.addFruits(BaseManager<RoomManager>.Instance.CollectedSymbolList.Length);
		BaseManager<AchievementManager>.Instance.addScore(pointsCollected);
		
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupHardModeNextRoom, true,
		                                            new SceneParam("hardmodepopup", "", new object[] {
			m_worldID, m_levelID, survived, m_currentPoints, pointsCollected
		}));
	}
	
	private void goToMenu()
	{
		BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
		BaseManager<CameraManager>.Instance.FadeOut(switchToLevelList);
	}

	private void switchToLevelList()
	{
		inactivateIngameScreen();
		// Hands the world and level to the level list as bytes.
		SwitchScene(SceneList.LevelList, new SceneParam("level", "", new byte[]{ m_worldID, m_levelID }));
		
		if (m_changedItems)
			BaseManager<GameManager>.Instance.SaveGame();
	}

	private void switchToPackageList()
	{
		inactivateIngameScreen();
		SwitchScene(SceneList.PackageList, new SceneParam("ingame", "", m_worldID));
		
		if (m_changedItems)
			BaseManager<GameManager>.Instance.SaveGame();
	}

	/// <summary>
	/// Past the last level of a world, it moves to level 0 of the next world if that world is
	/// unlocked. After the last world, or when the next one is locked, it fades to the package
	/// list.
	/// </summary>
	private void openNextLevel()
	{
		m_levelID++;
		if (m_levelID < CGlobals.MAX_LEVEL)
		{
			loadLevel(false);
		}
		else if (m_worldID >= BaseManager<GameManager>.Instance.Worlds.Length - 1)
		{
			BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
			BaseManager<CameraManager>.Instance.FadeOut(switchToPackageList);
		}
		else
		{
			m_worldID++;
			m_levelID = 0;
			bool nextWorldUnlocked = BaseManager<GameManager>.Instance.getSavestate(m_worldID).Unlocked;
			if (nextWorldUnlocked)
				loadLevel(false);
			else
			{
				BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
				BaseManager<CameraManager>.Instance.FadeOut(switchToPackageList);
			}
		}
	}
	
	public void BtnPause()
	{
		BaseManager<PlayerManager>.Instance.DisableMovement();
		BaseManager<TimeManager>.Instance.IngamePause = true;
		refreshUI(true);
	}
	
	public void BtnPlay()
	{
		Debug.LogWarning(isCountdownActive);
		if(!isCountdownActive)
			BaseManager<PlayerManager>.Instance.EnableMovement();
		BaseManager<TimeManager>.Instance.IngamePause = false;
		refreshUI(true);
	}

	/// <summary>
	/// Unpaused objects show only when shown, the room is active and the game is not paused; paused
	/// objects need the pause instead. Controllers ignore the room state, and their buttons are
	/// disabled during a countdown.
	/// </summary>
	private void refreshUI(bool show)
	{
		bool isRoomActive = BaseManager<RoomManager>.Instance.Active;
		for(int i = 0; i < UnpausedGOs.Length; ++i)
		{
			UnpausedGOs[i].SetActive(show && isRoomActive && !BaseManager<TimeManager>.Instance.IngamePause);
		}
		for(int i = 0; i < PausedGOs.Length; ++i)
		{
			PausedGOs[i].SetActive(show && isRoomActive && BaseManager<TimeManager>.Instance.IngamePause);
		}
		if (m_controller != null)
			m_controller.SetActive(show && !BaseManager<TimeManager>.Instance.IngamePause);
		if (m_controller2b != null)
			m_controller2b.SetActive(show && !BaseManager<TimeManager>.Instance.IngamePause);
		for(int i = 0; i < m_allController.Length; ++i)
		{
			m_allController[i].isEnabled = !isCountdownActive;
		}
		if (m_modeID == 2)
			GOBtnRetry.isEnabled = false;
		
		refreshPowerups(show);
	}
	
	/// <summary>
	/// Not available in mode 2. The room is blocked and the scene deactivated before the fade;
	/// retry then counts the attempt and reloads the level.
	/// </summary>
	public void BtnRetry()
	{
		if (m_modeID == 2)
			return;
		DeactivateMe();
		BaseManager<RoomManager>.Instance.BlockRoom();
		BaseManager<CameraManager>.Instance.FadeOut(retry);
	}
	
	private void retry()
	{
		m_nbOfRetry++;
		BaseManager<AchievementManager>.Instance.addRetry();
		resetPowerup();
		BaseManager<TimeManager>.Instance.IngamePause = false;
		loadLevel(false);
	}
	
	public void BtnBackToMenu()
	{
		DeactivateMe();
		BaseManager<RoomManager>.Instance.BlockRoom();
		
		// In mode 2, leaving counts as failing the room, so its points are scored and the run
		// popup opens.
		if (m_modeID != 2)
			goToMenu();
		else
			openHighscoreModeWindow(false);
	}
	
	/// <summary>
	/// A slot shows while the room is active if it holds a powerup, or if it is the running slot
	/// even after its item is gone.
	/// </summary>
	public void refreshPowerups(bool show)
	{
		for(int i = 0; i < Powerups.Length; ++i)
		{
			Powerups[i].gameObject.SetActive(show && BaseManager<RoomManager>.Instance.Active
				&& (BaseManager<InventoryManager>.Instance.getPowerupInSlot(i) != InventoryManager.ItemList._NONE
					|| m_curActiveSlot == i));
			Powerups[i].setValues(i, usePowerup, m_curActiveSlot >= 0, m_curActiveSlot == i);
		}
	}

	/// <summary>
	/// Marks the items as changed even when nothing is used. On success the powerup is logged, its
	/// slot becomes active, and finishPowerup is subscribed to the player's finish event.
	/// </summary>
	public void usePowerup(int slot)
	{
		if (!BaseManager<RoomManager>.Instance.Active)
			return;
		m_changedItems = true;
		InventoryManager.ItemList powerup = BaseManager<InventoryManager>.Instance.getPowerupInSlot(slot);
		if (powerup != InventoryManager.ItemList._NONE
			&& BaseManager<InventoryManager>.Instance.UseItem(slot))
		{
			m_itemUsed = m_itemUsed + ((m_itemUsed.Length > 0) ? ";" : string.Empty) + powerup.ToString();
			BaseManager<AchievementManager>.Instance.addUsedItem(powerup);
			m_curActiveSlot = slot;
			BaseManager<PlayerManager>.Instance.PowerupFinishedAction += finishPowerup;
		}
		refreshPowerups(true);
	}
	
	public void finishPowerup()
	{
		BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_SwitchUse, 1);
		m_curActiveSlot = -1;
		refreshPowerups(true);
	}
	
	private void resetPowerup()
	{
		BaseManager<PlayerManager>.Instance.resetPowerup();
		m_curActiveSlot = -1;
	}
	
	/// <summary>
	/// svd packs two flags, with survived adding 1 and a revive token adding 2, so a won room after
	/// a token gives 3. ctr is the play count for this world, level and mode.
	/// </summary>
	private void DebugRequest(bool survived, bool usedReviveToken, string itemChoice, string itemUsed, string itemReward, int nbOfTry, string value, string hvalue)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("did", CGlobals.GetDeviceID());
		param.Add("wid", m_worldID.ToString());
		param.Add("lid", m_levelID.ToString());
		param.Add("mid", m_modeID.ToString());
		param.Add("svd", ((survived ? 1 : 0) + (usedReviveToken ? 2 : 0)).ToString());
		param.Add("itc", itemChoice);
		param.Add("itu", itemUsed);
		param.Add("itr", itemReward);
		param.Add("try", nbOfTry.ToString());
		param.Add("ctr", BaseManager<AchievementManager>.Instance.getLevelPlayed(m_modeID, m_worldID, m_levelID).ToString());
		param.Add("val", value);
		param.Add("hva", hvalue);
		BaseManager<BelvaLioNetworkManager>.Instance.addRequest("lg", param, null);
	}	
}
