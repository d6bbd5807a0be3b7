/*
 * Starts the game's managers, waits until they finish loading and the mobile store reports
 * initialization, then optionally shows a rating popup and asks the server for a daily reward
 * before opening the title scene. The steps run in a fixed order: OnStart launches managers,
 * OnUpdate polls the three conditions, displayRatingPopup leads to afterRatePopup, which sends the
 * "dr" request, and both its answer and its error lead to openIngame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LoadingScene : BaseLogic
{
	public Transform m_Helper;

	/// <summary>
	/// Cleared once the load step has run, so OnUpdate performs it only once.
	/// </summary>
	private bool m_waitForLoading;
	/// <summary>
	/// Set by the store's InitAction callback; loading does not continue until it fires.
	/// </summary>
	private bool m_storeInit;
	
	public LoadingScene()
	{
		ACT_SCENE = SceneList.Loading;
	}

	public override void OnStart ()
	{
		base.OnStart();
		
		BaseManager<TrackingManager>.Instance.launch();
		BaseManager<InventoryManager>.Instance.launch();
		BaseManager<RoomManager>.Instance.launch();
		BaseManager<AudioManager>.Instance.launch();
		BaseManager<CameraManager>.Instance.create();
		BaseManager<PlayerManager>.Instance.create();
		BaseManager<GameManager>.Instance.launch();
		BaseManager<TimeManager>.Instance.launch();
		BaseManager<AdManager>.Instance.launch();
		
		BaseManager<MobileManager>.Instance.InitAction += storeInit;
		m_storeInit = false;
		
		m_waitForLoading = true;
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate ();
		
		if (m_waitForLoading && m_storeInit && MainManager.loadingFinished())
		{
			m_waitForLoading = false;
			BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_Menu);
			
			// Stores the helper's X position, which PackageListScene.fillShopList adds to each
			// shop grid.
			BaseManager<GameManager>.Instance.ScrollViewHelpOffsetX = m_Helper.localPosition.x;
			
			displayRatingPopup();
		}
	}
	
	private void displayRatingPopup()
	{
		bool showRating = BaseManager<GameManager>.Instance.shouldShowRatingPopup();
		if (showRating)
		{
			// afterRatePopup runs either when the popup closes or at once; it unsubscribes itself
			// so a later close does not send the request again.
			BaseManager<MobileManager>.Instance.RatePopupClosed += afterRatePopup;
			BaseManager<MobileManager>.Instance.showRatePopup();
		}
		else
		{
			afterRatePopup();
		}
	}
	
	private void afterRatePopup()
	{
		BaseManager<MobileManager>.Instance.RatePopupClosed -= afterRatePopup;
		
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("did", CGlobals.GetDeviceID());
		BaseManager<BelvaLioNetworkManager>.Instance.addRequest("dr", param, gameObject);
	}
	
	public override void OnAnswer(string action, MemoryStream ms)
	{
		base.OnAnswer(action, ms);
		if (action == "dr")
		{
			// Answer fields are read in order: a bool, then, only when it is true, an int day and
			// a coupon string.
			bool receiveReward = CUtils.ReadFromStreamBool(ms);
			
			// The title scene opens whether or not a reward follows; the reward popup is added on
			// top of it.
			openIngame();
			
			if (receiveReward)
			{
				int day = CUtils.ReadFromStreamInt(ms);
				
				BaseManager<GameManager>.Instance.calcCouponRewards(CUtils.ReadFromStreamString(ms));
				
				BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupDailyLogin, true, new SceneParam("dailyreward", String.Empty, day), true);
			}
		}
	}
	
	public override void OnAnswerError(string action)
	{
		base.OnAnswerError(action);
		
		if (action == "dr")
		{
			// A failed request still continues to the title scene.
			openIngame();
		}
	}
	
	private void storeInit()
	{
		m_storeInit = true;
	}
	
	private void openIngame()
	{
		// Replaces the loading scene with the title scene and, when the game manager asks for it,
		// adds the starter package popup.
		BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
		BaseManager<SceneManager>.Instance.AddScene(SceneList.Title);
		
		if (BaseManager<GameManager>.Instance.shouldShowStarterPackage())
		{
			BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupBuyStarterPackage, true);
		}
	}
}
