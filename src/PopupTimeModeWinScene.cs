/*
 * Time-mode win popup. OnParam reads the clock rank, board and level from an object array, sets
 * the clock tint and sprite and the hint text, and lists the level's bronze, silver and gold
 * target times. OnStart shows the player's own time. Buttons return "resultpopup" 0 back, 1 play
 * again and 2 next level.
 */
using UnityEngine;
public class PopupTimeModeWinScene : BaseLogic 
{
	public UILabel TextHint;
	public UILabel MyTime;
	public UILabel[] NeededTimes;
	
	public UISprite Clock;
	private byte clockID;
	
	public PopupTimeModeWinScene()
	{
		ACT_SCENE = SceneList.PopupTimeModeWin;
	}
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);

		if ( param.identifier == "timepopup" && param.resObject is object[] )
        {
			object[] values = (object[])( param.resObject );
			
			// Each of the three slots must be a boxed byte, or the cast throws.
			clockID = (byte)values[0];
			byte boardType = (byte)values[1];
			byte levelNum = (byte)values[2];

            // Clock 0 is black with clock0, 1 is white with clock0, 2 uses clock1 and 3 uses
            // clock2.
            Clock.color = (clockID == 0 ? Color.black : Color.white);

            if (clockID == 2)
            {
                Clock.spriteName = "clock1";
            }
            else if (clockID == 3)
            {
                Clock.spriteName = "clock2";
            }
            else
            {
                Clock.spriteName = "clock0";
            }

			
			// Only clockID 3 selects "TimeModeHintGold"; every other value uses "TimeModeHint".
			TextHint.text = Localization.Get("TimeModeHint" + (clockID == 3 ? "Gold" : string.Empty));
			NeededTimes[0].text = "{0:0.0}".Format(BaseManager<GameManager>.Instance.Worlds[boardType].getBronzeTime(levelNum));
			NeededTimes[1].text = "{0:0.0}".Format(BaseManager<GameManager>.Instance.Worlds[boardType].getSilverTime(levelNum));
			NeededTimes[2].text = "{0:0.0}".Format(BaseManager<GameManager>.Instance.Worlds[boardType].getGoldTime(levelNum));
		}
	}
	
	public override void OnStart ()
	{
		base.OnStart ();
		// Rounds up to a tenth, so the shown time is never below the real one: 12.34 gives
		// Ceil(123.4)=124, shown as 12.4.
		MyTime.text = "{0:0.0}".Format(Mathf.Ceil(BaseManager<RoomManager>.Instance.NeededTime * 10) / 10);
	}
	
	public void BtnBackToChoice()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)0 ) );
	}
	
	public void BtnPlayAgain()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)1 ) );
	}
	
	public void BtnNextLevel()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)2 ) );
	}
}
