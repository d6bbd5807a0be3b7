/*
 * Progress submenu that resets the game after a confirmation popup, resets hints, or goes back to
 * Options. Reset opens PopupRequestAccountReset, and OnResult resets and goes to Title only for
 * choice 1 under "requestpopup".
 */
using UnityEngine;

public class ProgressScene : BaseLogic 
{
	public ProgressScene()
	{
		ACT_SCENE = SceneList.Progress;
	}

	public override void OnResult (SceneResult result)
	{
		base.OnResult (result);

		if ( result.identifier == "requestpopup" && result.resObject is byte )
        {
			byte choiceID = (byte)( result.resObject );
			if (choiceID == 1)
            {
                BaseManager<GameManager>.Instance.ResetGame();
                SwitchScene(SceneList.Title);
			}
		}
	}

	public void BtnBack() { SwitchScene( SceneList.Options ); }

	public void BtnResetGame()
    {
        // The answer comes back later through OnResult, not from this call.
        BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupRequestAccountReset, true);
	}

	public void BtnResetHints() 
    {
        BaseManager<GameManager>.Instance.ResetHints();
        SwitchScene( SceneList.Title );
    }

	public void BtnRestorePurchases()
	{
	}
}
