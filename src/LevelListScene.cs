/*
 * Shows the levels of one world as a selectable grid and, for the selected level, its completion,
 * fruits, time-mode records and share buttons, plus a hard-mode panel for the whole world. OnParam
 * picks the world and level, loads that world's savestate into m_currentWS, then builds the list
 * and the hard-mode panel, and every later UI update reads from that savestate. markListItem is
 * the one place that changes the selection, so the item held in m_lastLevelItem is reset before
 * the new one is highlighted. The play buttons turn the selection into a level key and switch to
 * the ingame scene.
 */
using System;
using UnityEngine;

public class LevelListScene : BaseLogic
{
	public GameObject ListItemPrefab;
	public UIGrid ListGrid;
	
	// Param
	private byte m_worldID;
	private byte m_selLevelID;
	
	/// <summary>
	/// Savestate of the shown world, fetched in OnParam; generateList, markListItem and
	/// refreshHardmode all read it, so it must be set before any of them runs.
	/// </summary>
	private GameManager.WorldSavestate m_currentWS;
	
	/// <summary>
	/// Currently highlighted list item; null until the first selection, after which markListItem
	/// resets it to Active when another item is picked.
	/// </summary>
	private LevelListItem m_lastLevelItem;
	
	public UILabel LblCurrentWorld;
	public UILabel LblCurrentLevel;
	
	public GameObject[] ShareButtons;
	
	public UISprite CompletedLevel;
	public UISprite[] Fruits;
	
	public GameObject ContainerTimemodeLocked;
	public GameObject ContainerTimemodeUnlocked;
	public UILabel LblTimemodeBronze;
	public UILabel LblTimemodeSilver;
	public UILabel LblTimemodeGold;
	
	public UILabel LblMyBestTime;
	public UISprite SpriteMyBestTime;
	
	public GameObject ContainerHardmodeLocked;
	
	public UILabel LblHighscore;
	
	public GameObject ContainerHardmodeUnlocked;
	public UISprite[] SpriteFruits;
	
	public LevelListScreenshotHelper ScreenshotHelper;
	public RenderTexture ScreenshotTexture;
	
	#region Init

	public LevelListScene()
	{
		ACT_SCENE = SceneList.LevelList;
	}
	
	public override void OnParam(SceneParam param)
	{
		base.OnParam(param);
		// "packageList" carries only a world byte and starts at the first level; "level" carries a
		// two-byte array of world and level, e.g. {1, 4} opens world 1 with level 4 selected.
		if (param.identifier == "packageList")
		{
			if (param.resObject is byte)
			{
				m_worldID = (byte) param.resObject;
				m_selLevelID = 0x00;
			}
		}
		if (param.identifier == "level")
		{
			if (param.resObject is byte[])
			{
				byte[] worldAndLevel = (byte[]) param.resObject;
				m_worldID = worldAndLevel[0];
				m_selLevelID = worldAndLevel[1];
			}
		}
		
		// Out-of-range selections fall back to level 0.
		if (m_selLevelID < 0 || m_selLevelID > CGlobals.MAX_LEVEL)
		{
			m_selLevelID = 0x00;
		}
		
		m_currentWS = BaseManager<GameManager>.Instance.getSavestate(m_worldID);
		
		// The helper renders the image that BtnShare later shares.
		ScreenshotHelper.gameObject.SetActive(true);
		
		generateList();
		
		refreshHardmode();
	}
	
	private void generateList()
	{
		LblCurrentWorld.text = (m_worldID + 1).ToString();
		
		// One item per level in the savestate: unlocked items are Selected or Active, locked ones
		// Inactive.
		for (int i = 0; i < m_currentWS.Count; i++)
		{
			GameObject levitem = MonoBehaviour.Instantiate(ListItemPrefab) as GameObject;
			levitem.SetActive(true);
			Transform levTransform = levitem.transform;
			levTransform.parent = ListGrid.transform;
			levTransform.localPosition = Vector3.zero;
			levTransform.localScale = Vector3.one;
			
			LevelListItem lli = levitem.GetComponent<LevelListItem>();
			lli.MyState = (m_currentWS.isUnlocked(i) ? (m_selLevelID == i ? LevelListItem.EMyState.Selected : LevelListItem.EMyState.Active) : LevelListItem.EMyState.Inactive);
			
			lli.setWID(m_worldID);
			lli.setID((byte) i);
			lli.setFruits(m_currentWS.getCollectedFruits(i));
			lli.setGotClock(m_currentWS.getCollectedClock(i));
			lli.setUnlocked(m_currentWS.isUnlocked(i));
			lli.setCompleted(m_currentWS.isLevelCompleted(i));
			lli.ChangeState();
			
			// The selected level goes through markListItem so the info panels and m_lastLevelItem
			// are filled in; the grid is then centered on it after repositioning.
			if (m_selLevelID == i)
			{
				markListItem(lli);
			}
		}
		
		ListGrid.Reposition();
		if (m_lastLevelItem != null)
		{
			m_lastLevelItem.CenterIt();
		}
	}
	
	#endregion
	#region Functions
	
	public void BtnBack()
	{
		// Returns the world ID as a byte under "levelList", which PackageListScene.OnParam accepts
		// to show the same world again.
		SwitchScene(SceneList.PackageList, new SceneParam("levelList", String.Empty, m_worldID));
	}
	
	public void ChangeListItem()
	{
		// Called by a list item's button; UIButton.current is the button that fired, and objects
		// without a LevelListItem are ignored.
		LevelListItem lli = UIButton.current.GetComponent<LevelListItem>();
		if (lli != null)
		{
			markListItem(lli);
		}
	}
	
	public void PlayNormalMode()
	{
		// Keys use zero-based IDs, so world 1 level 3 gives "1-3", and "1-3_tm" in time mode.
		openLevel("" + m_worldID + "-" + m_selLevelID);
	}
	
	public void PlayTimeMode()
	{
		openLevel("" + m_worldID + "-" + m_selLevelID + "_tm");
	}
	
	public void PlayHardMode()
	{
		// Hard mode ignores the selection and always opens level 0 of the world with the "_hm"
		// suffix.
		openLevel(m_worldID + "-0_hm");
	}
	
	public void BtnShare()
	{
		// The scene stays deactivated while sharing and is reactivated by a timed call after 2
		// seconds.
		DeactivateMe();
		
		BaseManager<MobileManager>.Instance.shareTextWithImage(ScreenshotTexture);
		
		BaseManager<TimeManager>.Instance.addTimedCall(ActivateMe, 2f, false);
	}

	private void openLevel(string levelKey)
	{
		BaseManager<AudioManager>.Instance.FadeOutMusic(0.5f);
		
		SwitchScene(SceneList.Ingame, new SceneParam("levellist", String.Empty, levelKey));
	}
	
	/// <summary>
	/// Moves the highlight and refreshes every per-level panel; the shown level number is
	/// one-based, e.g. world 0 level 2 displays "1-3".
	/// </summary>
	private void markListItem(LevelListItem lli)
	{
		m_selLevelID = lli.ID;
		if (m_lastLevelItem != null)
		{
			m_lastLevelItem.MyState = LevelListItem.EMyState.Active;
			m_lastLevelItem.ChangeState();
		}
		
		lli.MyState = LevelListItem.EMyState.Selected;
		lli.ChangeState();
		
		m_lastLevelItem = lli;
		
		ScreenshotHelper.setValues(m_currentWS, m_worldID, lli.ID);
		
		// Update Level-Feld
		LblCurrentLevel.text = "" + (m_worldID + 1) + "-" + (lli.ID + 1);

		bool completed = m_currentWS.isLevelCompleted(lli.ID);
		
		CompletedLevel.color = (completed ? Color.white : Color.black);
		
		short collectedFruits = m_currentWS.getCollectedFruits(lli.ID);
		
		// The first collectedFruits sprites are white and the rest dark grey, e.g. 2 fruits with 3
		// sprites lights the first two.
		for (int i = 0; i < Fruits.Length; i++)
		{
			Fruits[i].spriteName = "symbol" + lli.ID;
			Fruits[i].color = ((collectedFruits > i) ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f));
		}
		
		// Time mode and sharing are offered only once the level is completed.
		ContainerTimemodeLocked.SetActive(!completed);
		ContainerTimemodeUnlocked.SetActive(completed);
		
		for (int i = 0; i < ShareButtons.Length; i++)
		{
			ShareButtons[i].SetActive(completed);
		}
		
		if (completed)
		{
			LblTimemodeBronze.text = CUtils.Format("{0:0.0}", BaseManager<GameManager>.Instance.Worlds[m_worldID].getBronzeTime(lli.ID));
			LblTimemodeSilver.text = CUtils.Format("{0:0.0}", BaseManager<GameManager>.Instance.Worlds[m_worldID].getSilverTime(lli.ID));
			LblTimemodeGold.text = CUtils.Format("{0:0.0}", BaseManager<GameManager>.Instance.Worlds[m_worldID].getGoldTime(lli.ID));
			// The best time is rounded up to one decimal: 12.34 becomes ceil(123.4) / 10 = 12.4.
			LblMyBestTime.text = CUtils.Format("{0:0.0}", Mathf.Ceil(10f * m_currentWS.getTime(lli.ID)) / 10f);
			
			byte clockCollected = m_currentWS.getCollectedClock(lli.ID);
			
			// Clock sprite: 3 clocks show "clock2", 2 show "clock1", fewer show "clock0", drawn
			// black when none was collected.
			SpriteMyBestTime.color = (clockCollected > 0 ? Color.white : Color.black);
			
			if (clockCollected == 3)
			{
				SpriteMyBestTime.spriteName = "clock2";
			}
			else if (clockCollected == 2)
			{
				SpriteMyBestTime.spriteName = "clock1";
			}
			else
			{
				SpriteMyBestTime.spriteName = "clock0";
			}
		}
	}
	
	/// <summary>
	/// Hard mode unlocks only when every level of the world has at least one fruit; each level
	/// lights its own sprite when it has a fruit, and the world highscore is zero-padded to six
	/// digits.
	/// </summary>
	private void refreshHardmode()
	{
		bool allFruits = true;
		for (int i = 0; i < m_currentWS.Count; i++)
		{
			SpriteFruits[i].color = (m_currentWS.getCollectedFruits(i) > 0 ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f));
			
			if (m_currentWS.getCollectedFruits(i) < 1)
			{
				allFruits = false;
			}
		}
		
		LblHighscore.text = CUtils.Format("{0:000000}", m_currentWS.getHighscore());
		
		ContainerHardmodeLocked.SetActive(!allFruits);
		ContainerHardmodeUnlocked.SetActive(allFruits);
	}
	
	#endregion
}
