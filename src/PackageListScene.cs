/*
 * Shows one world at a time with its progress or unlock requirements, totals over all worlds, a
 * shop split into category grids, and a coupon form. currentWorldID, set by OnParam and the arrow
 * buttons, drives refreshUI; the shop is built in OnStart by fillShopList and then shown one
 * category at a time by refreshShopList. Purchases and world unlocks go through popups whose
 * outcome arrives in OnResult, which charges coins, grants the item or world, saves and redraws.
 * Coupon redemption is a multi-step exchange with the server handled in OnAnswer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PackageListScene : BaseLogic
{
	public UILabel LblWorldID;
	public UIButton BtnArrowLeft;
	public UIButton BtnArrowRight;

	public GameObject ContainerLocked;
	public GameObject ContainerFruitsLocked;
	public UILabel LblFruitsHave;
	public UILabel LblFruitsNeed;
	public GameObject ContainerFruitsUnlocked;
	public GameObject ContainerTimePointsLocked;
	public UILabel LblTimePointsHave;
	public UILabel LblTimePointsNeed;
	public GameObject ContainerTimePointsUnlocked;

	public GameObject ContainerUnlocked;
	
	public UILabel LblLevelCompleted;
	public UILabel LblFruitsCollected;
	public UILabel LblTimePoints;
	public UILabel LblHighscore;
	public UISprite SpriteCrownLevelCompleted;
	public UISprite SpriteCrownFruitsCollected;
	public UISprite SpriteCrownTimePoints;
	public UISprite SpriteCrownHighscore;
	
	public GameObject ContainerEarlyUnlock;
	
	public GameObject ContainerMoreWorlds;

	public UILabel LblAllCompleted;
	public UILabel LblAllFruits;
	public UILabel LblAllTimePoints;
	
	public GameObject ShopParent;
	public GameObject ShopPrefab;
	public UIGrid[] ShopGrid;
	public GameObject[] ShopParents;
	
	/// <summary>
	/// Shop item picked in BtnShopBuy, kept until the buy popup's result arrives in OnResult.
	/// </summary>
	private ShopItemData m_tempSID;
	
	/// <summary>
	/// Every instantiated shop item, refreshed together in refreshShopList.
	/// </summary>
	private List<ShopListItem> m_listItems;
	
	public RainbowColoredText[] ShopTextCategoryButtons;
	
	public GameObject RemoveAdsContainer;
	public UILabel AdPrice;
	
	public UILabel CouponErrorText;
	public UIInput CouponInput;
	/// <summary>
	/// Latest text of the coupon input, updated by OnChangeCoupon and sent with every coupon
	/// request step.
	/// </summary>
	private string CouponText;
	
	// Parameter
	private byte currentWorldID;
	
	/// <summary>
	/// Unlock price computed by BtnUnlock and charged in OnResult when the request popup confirms.
	/// </summary>
	private int m_curWorldPrice;
	
	/// <summary>
	/// Index of the shown shop category; starts at 0.
	/// </summary>
	private int m_curShopListCategory;
	
	public PackageListScreenshotHelper ScreenshotHelper;
	public RenderTexture ScreenshotTexture;
	
	#region Init

	public PackageListScene()
	{
		ACT_SCENE = SceneList.PackageList;
		
		m_listItems = new List<ShopListItem>();
	}
	
	public override void OnParam(SceneParam param)
	{
		base.OnParam(param);
		
		// Both the level list and the ingame scene return the world as a byte.
		if (param.identifier == "levelList" || param.identifier == "ingame")
		{
			if (param.resObject is byte)
			{
				currentWorldID = (byte) param.resObject;
				
				refreshUI();
			}
		}
	}

	public override void OnResult(SceneResult result)
	{
		base.OnResult(result);

		if (result.identifier == "requestpopup")
		{
			if (result.resObject is byte)
			{
				byte res = (byte) result.resObject;

				// A result of 1 confirms the unlock: coins are charged first and the world is
				// unlocked only if that succeeds, while the game is saved for any byte result.
				if (res == 1)
				{
					if (BaseManager<GameManager>.Instance.remCoins(m_curWorldPrice))
					{
						BaseManager<GameManager>.Instance.unlockWorld(currentWorldID);
					}
				}
				
				BaseManager<GameManager>.Instance.SaveGame();
			}
		}
		else if (result.identifier == "buypopup")
		{
			if (result.resObject is int)
			{
				int count = (int) result.resObject;
				
				if (count > 0)
				{
					// Charges price times count up front; a one-time bundle must be registered
					// first, then the item is added, and if either step fails the full amount is
					// refunded.
					if (BaseManager<GameManager>.Instance.remCoins(m_tempSID.Price * count))
					{
						bool buyResult = true;
						
						if (m_tempSID.OneTime)
						{
							buyResult = BaseManager<InventoryManager>.Instance.BuyBundle(m_tempSID.ID);
						}
						
						if (buyResult)
						{
							buyResult = BaseManager<InventoryManager>.Instance.AddItem(m_tempSID, count);
						}
							
						if (!buyResult)
						{
							BaseManager<GameManager>.Instance.addCoins(m_tempSID.Price * count);
						}
					}
					
					BaseManager<GameManager>.Instance.SaveGame();
				}
			}
		}
		
		// Shop and world panel are redrawn after every result, including unrelated ones.
		refreshShopList();
		refreshUI();
	}
	
	public override void OnStart()
	{
		base.OnStart();
		
		// Enables the helper that renders the image shared by BtnShareWorld.
		ScreenshotHelper.gameObject.SetActive(true);
		
		fillShopList();
		
		refreshUI();
		// m_curShopListCategory starts at 0, so switching to 2 is a change and shows category 2.
		changeShopListTo(0x02);
	}
	
	#endregion
	#region Functions

	public void BtnBack()
	{
		SwitchScene(SceneList.Title);
	}

	public void BtnShareWorld()
	{
		// Deactivated while sharing and reactivated by a timed call after 2 seconds.
		DeactivateMe();
		BaseManager<MobileManager>.Instance.shareTextWithImage(ScreenshotTexture);
		
		BaseManager<TimeManager>.Instance.addTimedCall(ActivateMe, 2f, false);
	}
	
	public void BtnRemoveAds()
	{
		// Ad removal is offered only on mobile.
		if (!CGlobals.IsMobile)
		{
			return;
		}
		
		DeactivateMe();
		
		BaseManager<MobileManager>.Instance.PurchaseAction += PurchaseCallback;
		BaseManager<MobileManager>.Instance.purchase(EInAppProduct.adfreepackage);
	}
	
	/// <summary>
	/// Unsubscribes right away so a purchase result is handled once; the shop is refreshed only on
	/// success.
	/// </summary>
	private void PurchaseCallback(bool b)
	{
		BaseManager<MobileManager>.Instance.PurchaseAction -= PurchaseCallback;
		ActivateMe();
		
		if (b)
		{
			refreshShopList();
		}
	}
	
	public void BtnNext()
	{
		SwitchScene(SceneList.LevelList, new SceneParam("packageList", String.Empty, currentWorldID));
	}

	public void BtnUnlock()
	{
		int missingFruits = (BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedFruits - BaseManager<GameManager>.Instance.getNbOfCollectedFruits());
		if (missingFruits < 0)
		{
			missingFruits = 0x00;
		}
		
		int missingTimePoints = (BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedTimePoints - BaseManager<GameManager>.Instance.getNbOfTimePoints());
		if (missingTimePoints < 0)
		{
			missingTimePoints = 0x00;
		}
		
		int missingHighscore = (BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedHighscore - BaseManager<GameManager>.Instance.getAccumulatedHighscore());
		if (missingHighscore < 0)
		{
			missingHighscore = 0x00;
		}
		
		// Each missing amount, clamped at 0 when already met, is multiplied by its unit price;
		// e.g. 4 missing fruits, 0 missing time points and 100 missing highscore cost 4 *
		// PRICE_PER_FRUIT + (int)(100 * PRICE_PER_HIGHSCOREPOINT).
		m_curWorldPrice = 0x00;
		m_curWorldPrice += missingFruits * CGlobals.PRICE_PER_FRUIT;
		m_curWorldPrice += missingTimePoints * CGlobals.PRICE_PER_TIMEPOINT;
		m_curWorldPrice += (int) (missingHighscore * CGlobals.PRICE_PER_HIGHSCOREPOINT);
		
		// The computed price is passed to the unlock popup.
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupRequestUnlockWorld, true, new SceneParam("popupworldunlock", String.Empty, m_curWorldPrice));
	}

	public void LastLevel()
	{
		if (currentWorldID > 0x00)
		{
			currentWorldID--;
		}
		
		refreshUI();
	}

	public void NextLevel()
	{
		// currentWorldID may reach Worlds.Length, one past the last world, where refreshUI shows
		// the "more worlds" panel instead of a world.
		if (currentWorldID < BaseManager<GameManager>.Instance.Worlds.Length)
		{
			currentWorldID++;
		}
		
		refreshUI();
	}
	
	public void BtnShopBuy(int id)
	{
		// Unknown IDs are ignored; otherwise the item is kept in m_tempSID for the buy popup's
		// result.
		m_tempSID = BaseManager<GameManager>.Instance.getShopItem(id);
		if (m_tempSID == null)
		{
			return;
		}
		
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupBuyItem, true, new SceneParam("buypopup", String.Empty, m_tempSID));
	}
	
	/// <summary>
	/// For each category index, shifts that grid by the offset stored during loading, then
	/// instantiates one ShopListItem per shop entry of that category; ShopGrid needs one entry per
	/// Category value. Calling it again would add the offset a second time and duplicate every
	/// item, so it is called from OnStart.
	/// </summary>
	public void fillShopList()
	{
		int nbCategories = Enum.GetValues(typeof(ShopItemData.Category)).Length;
		
		for (int category = 0x00; category < nbCategories; category++)
		{
			ShopGrid[category].transform.localPosition = new Vector3(ShopGrid[category].transform.localPosition.x + BaseManager<GameManager>.Instance.ScrollViewHelpOffsetX,
			                                                         ShopGrid[category].transform.localPosition.y,
			                                                         ShopGrid[category].transform.localPosition.z);
			bool gotItems = false;
			
			for (int i = 0x00; i < BaseManager<GameManager>.Instance.ShopData.Length; i++)
			{
				if ((int) BaseManager<GameManager>.Instance.ShopData[i].ShopCategory != category)
				{
					continue;
				}
				
				GameObject item = MonoBehaviour.Instantiate(ShopPrefab) as GameObject;
				item.name = "shopItem" + BaseManager<GameManager>.Instance.ShopData[i].ID;
				Transform t = item.transform;
				t.parent = ShopGrid[category].transform;
				t.localScale = Vector3.one;
				t.localPosition = Vector3.zero;
				ShopListItem sli = item.GetComponent<ShopListItem>();
				// Each item gets BtnShopBuy as its buy callback.
				sli.setValues(BaseManager<GameManager>.Instance.ShopData[i], BtnShopBuy);
				m_listItems.Add(sli);
				
				item.SetActive(true);
				
				gotItems = true;
			}
			
			// Only grids that received items are repositioned.
			if (gotItems)
			{
				ShopGrid[category].Reposition();
			}
		}
		
		AdPrice.text = InAppProductData.getPrice(EInAppProduct.adfreepackage);
		
		refreshShopList();
	}
	
	public void ChangeShopListTo0()
	{
		changeShopListTo(0x00);
	}
	
	public void ChangeShopListTo1()
	{
		changeShopListTo(0x01);
	}
	
	public void ChangeShopListTo2()
	{
		changeShopListTo(0x02);
	}
	
	public void ChangeShopListTo3()
	{
		changeShopListTo(0x03);
	}
	
	private void changeShopListTo(int id)
	{
		// Picking the category already shown does nothing.
		if (m_curShopListCategory != id)
		{
			m_curShopListCategory = id;
			
			refreshShopList();
		}
	}
	
	public void refreshShopList()
	{
		for (int i = 0x00; i < ShopGrid.Length; i++)
		{
			// The active category's button has its highlight text disabled; only the active grid's
			// parent is shown and repositioned.
			ShopTextCategoryButtons[i].enabled = (i != m_curShopListCategory);
			ShopParents[i].SetActive(i == m_curShopListCategory);
			
			if (i == m_curShopListCategory)
			{
				ShopGrid[i].Reposition();
			}
		}
		
		for (int i = 0x00; i < m_listItems.Count; i++)
		{
			m_listItems[i].refresh();
		}
		
		// The remove-ads offer shows only on mobile, once the store is initialized and while the
		// bundle has not been bought.
		RemoveAdsContainer.SetActive(CGlobals.IsMobile && !BaseManager<InventoryManager>.Instance.hasBoughtBundle(1001) && BaseManager<MobileManager>.Instance.Init);
	}
	
	/// <summary>
	/// With N worlds, IDs below N - 1 always show their world, the last world shows only after the
	/// early unlock and otherwise shows the early-unlock panel, and ID N shows the "more worlds"
	/// panel.
	/// </summary>
	private void refreshUI()
	{
		LblWorldID.text = (currentWorldID + 1).ToString();
		BtnArrowLeft.isEnabled = (currentWorldID > 0x00);
		BtnArrowRight.isEnabled = (currentWorldID < BaseManager<GameManager>.Instance.Worlds.Length);
		
		ContainerMoreWorlds.SetActive(currentWorldID >= BaseManager<GameManager>.Instance.Worlds.Length);
		
		ContainerEarlyUnlock.SetActive((currentWorldID == BaseManager<GameManager>.Instance.Worlds.Length-1) && !BaseManager<GameManager>.Instance.curEarlyUnlock());

		// E.g. with N = 5, ID 3 always passes, ID 4 passes only after curEarlyUnlock, and ID 5
		// falls to the else branch that hides both containers.
		if ((currentWorldID < BaseManager<GameManager>.Instance.Worlds.Length-1)
		 || (currentWorldID < BaseManager<GameManager>.Instance.Worlds.Length && BaseManager<GameManager>.Instance.curEarlyUnlock()))
		{
			GameManager.WorldSavestate ws = BaseManager<GameManager>.Instance.getSavestate(currentWorldID);
			
			ContainerLocked.SetActive(!ws.Unlocked);
			ContainerUnlocked.SetActive(ws.Unlocked);
			
			// Unlocked worlds show their progress, each stat with a crown tier from setCrown.
			if (ws.Unlocked)
			{
				LblLevelCompleted.text = "" + ws.getLevelCompleted() + "/" + CGlobals.MAX_LEVEL;
				setCrown(ws.getLevelCompleted(), CGlobals.MAX_LEVEL, SpriteCrownLevelCompleted, 0x00);
	
				LblFruitsCollected.text = CUtils.Format("{0:00}", ws.getAllCollectedFruits()) + "/" + CGlobals.MAX_FRUITS;
				setCrown(ws.getAllCollectedFruits(), CGlobals.MAX_FRUITS, SpriteCrownFruitsCollected, 0x01);
	
				LblTimePoints.text = CUtils.Format("{0:00}", ws.getTimePoints()) + "/" + CGlobals.MAX_TIMEPOINTS;
				setCrown(ws.getTimePoints(), CGlobals.MAX_TIMEPOINTS, SpriteCrownTimePoints, 0x02);
	
				LblHighscore.text = CUtils.Format("{0:000000}", ws.getHighscore());
				setCrown(ws.getHighscore(), CGlobals.MAX_HIGHSCORE, SpriteCrownHighscore, 0x03);
				
				ScreenshotHelper.setValues(currentWorldID);
			}
			else
			{
				// Locked
				bool enough = ws.enoughFruits(); 
				string digitPattern = String.Empty;
				
				// For a locked world, each requirement shows either its have/need numbers or its
				// met state.
				ContainerFruitsLocked.SetActive(!enough);
				ContainerFruitsUnlocked.SetActive(enough);
				
				if (!enough)
				{
					// The "have" count is zero-padded to the width of the requirement, e.g. need
					// 120 and have 7 shows "007".
					digitPattern = new String('0', BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedFruits.ToString().Length);
					LblFruitsHave.text = CUtils.Format("{0:" + digitPattern + "}", BaseManager<GameManager>.Instance.getNbOfCollectedFruits());
					LblFruitsNeed.text = BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedFruits.ToString();
				}
				
				enough = ws.enoughTimePoints();
				ContainerTimePointsLocked.SetActive(!enough);
				ContainerTimePointsUnlocked.SetActive(enough);
				
				if (!enough)
				{
					digitPattern = new String('0', BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedTimePoints.ToString().Length);
					LblTimePointsHave.text = CUtils.Format("{0:" + digitPattern + "}", BaseManager<GameManager>.Instance.getNbOfTimePoints());
					LblTimePointsNeed.text = BaseManager<GameManager>.Instance.Worlds[currentWorldID].NeedTimePoints.ToString();
				}
			}
		}
		else
		{
			// No more world
			ContainerLocked.SetActive(false);
			ContainerUnlocked.SetActive(false);
		}
		
		// Totals over all worlds compare against the per-world maximum times the number of worlds.
		LblAllCompleted.text = CUtils.Format("{0:00}/{1:00}", BaseManager<GameManager>.Instance.getNbOfCompletedLevel(), (CGlobals.MAX_LEVEL * BaseManager<GameManager>.Instance.Worlds.Length));
		LblAllFruits.text = CUtils.Format("{0:000}/{1:000}", BaseManager<GameManager>.Instance.getNbOfCollectedFruits(), (CGlobals.MAX_FRUITS * BaseManager<GameManager>.Instance.Worlds.Length));
		LblAllTimePoints.text = CUtils.Format("{0:000}/{1:000}", BaseManager<GameManager>.Instance.getNbOfTimePoints(), (CGlobals.MAX_TIMEPOINTS * BaseManager<GameManager>.Instance.Worlds.Length));
	}
	
	/// <summary>
	/// Crown tiers start at one, two and three steps of the ratio: 0.33, 0.66 and 0.99, or 0.3, 0.6
	/// and 0.9 in mode 3. Below the first step the crown is hidden and its sprite name is left
	/// unchanged. E.g. 20 of 30 gives 0.667, at least 0.66, so "crown1".
	/// </summary>
	private void setCrown(int value, int target, UISprite sprite, byte mode)
	{
		float ratio = (float) value / (float) target;
		float tierStep = 0.33f;
		
		if (mode == 3)
		{
			tierStep = 0.3f;
		}
		
		sprite.gameObject.SetActive(ratio >= 1f * tierStep);
		
		if (ratio >= 3f * tierStep)
		{
			sprite.spriteName = "crown2";
		}
		else if (ratio >= 2f * tierStep)
		{
			sprite.spriteName = "crown1";
		}
		else if (ratio >= 1f * tierStep)
		{
			sprite.spriteName = "crown0";
		}
	}
	
	public void OnChangeCoupon()
	{
		CouponText = UIInput.current.value;
	}
	
	public void OnSubmitCoupon()
	{
		// Codes shorter than 12 characters are rejected locally without any request.
		if (String.IsNullOrEmpty(CouponText) || CouponText.Length < 12)
		{
			errorCoupon("CouponError");
			
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Bumper);
		}
		else
		{
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_MenuClick);
			
			// The scene stays disabled during the exchange until stage 2 or errorCoupon
			// reactivates it.
			DeactivateMe();
			
			Dictionary<string, string> param = new Dictionary<string, string>();
			// Step "0" sends the code with an empty value.
			param.Add("stp", "0");
			param.Add("did", CGlobals.GetDeviceID());
			param.Add("cde", CouponText);
			param.Add("val", String.Empty);
			BaseManager<BelvaLioNetworkManager>.Instance.addRequest("cc", param, gameObject);
		}
	}
	
	public void BtnInviteFriends()
	{
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupInviteFriends, true);
	}
	
	public override void OnAnswer(string action, MemoryStream ms)
	{
		base.OnAnswer(action, ms);
		
		if (action == "cc")
		{
			// Stage 1 brings a coupon string from which calcCouponRewards computes a value sent
			// back as step "1"; stage 2 grants the rewards, clears the input and redraws; stages
			// 0x0A and 0x0B map to specific error texts and all others to the generic one.
			byte stage = CUtils.ReadFromStreamByte(ms);
			
			if (stage == 0x01)
			{
				string srvCoupon = CUtils.ReadFromStreamString(ms);
				
				string calcResult = BaseManager<GameManager>.Instance.calcCouponRewards(srvCoupon);
				
				Dictionary<string, string> param = new Dictionary<string, string>();
				param.Add("stp", "1");
				param.Add("did", CGlobals.GetDeviceID());
				param.Add("cde", CouponText);
				param.Add("val", calcResult);
				BaseManager<BelvaLioNetworkManager>.Instance.addRequest("cc", param, gameObject);
			}
			else if (stage == 0x02)
			{
				ActivateMe();
				
				BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_RoomClear);
				
				BaseManager<GameManager>.Instance.receiveCouponRewards();
				
				BaseManager<TrackingManager>.Instance.Tracking_SendEvent("System", "Coupon redeemed", CouponText);
				
				CouponInput.value = String.Empty;
				CouponText = String.Empty;
				
				refreshUI();
				refreshShopList();
			}
			else if (stage == 0x0A)
			{
				errorCoupon("CouponErrorOnceADay");
			}
			else if (stage == 0x0B)
			{
				errorCoupon("CouponErrorOnlyOneRefCode");
			}
			else
			{
				errorCoupon("CouponError");
			}
		}
	}
	
	public override void OnAnswerError(string action)
	{
		base.OnAnswerError(action);
		
		if (action == "cc")
		{
			errorCoupon("NetworkError");
		}
	}
	
	private void errorCoupon(string locastring)
	{
		ActivateMe();
		
		CouponErrorText.gameObject.SetActive(true);
		
		// The error text hides after 3 seconds; hideErrorText tolerates a null label.
		BaseManager<TimeManager>.Instance.addTimedCall(hideErrorText, 3f, true);
		
		CouponErrorText.text = Localization.Get(locastring);
		BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitWall);
	}
	
	private void hideErrorText()
	{
		if (CouponErrorText != null)
		{
			CouponErrorText.gameObject.SetActive(false);
		}
	}
	
	#endregion
}
