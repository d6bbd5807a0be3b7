/*
 * Shows the daily login bonus for the day number passed with "dailyreward", then on claim closes
 * itself, sends a tracking event and grants the rewards.
 */
using UnityEngine;

public class PopupDailyLoginScene : BaseLogic 
{
    public UILabel LblDay;
    public UILabel LblHint;

    private int curDay;

    public PopupDailyLoginScene()
    {
        ACT_SCENE = SceneList.PopupDailyLogin;
    }

	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);
		
		if (param.identifier == "dailyreward" && param.resObject is int)
        {
            curDay = (int)param.resObject;
            LblDay.text = Localization.Get("DayX").Format(curDay);
            // Day 1 uses the key LoginBonus1; any later day, for example day 4, uses LoginBonus2.
            LblHint.text = Localization.Get("LoginBonus" + (curDay > 1 ? "2" : "1"));
        }
	}	
	

	public void BtnClaim()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE );
        // curDay is still read after the removal call, for the tracking label, for example "Day
        // 4".
        BaseManager<TrackingManager>.Instance.Tracking_SendEvent("System", "Daily bonus", "Day " + curDay.ToString());

        BaseManager<GameManager>.Instance.receiveCouponRewards();
    }
}
