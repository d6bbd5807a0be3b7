/*
 * Shows the final score of a hard-mode run, passed as an int with "hardmodepopup", and returns to
 * the caller with result code 2 under "resultpopup".
 */
using UnityEngine;

public class PopupHardModeFinishScene : BaseLogic
{
    public UILabel NewScore;
    public UILabel Reward;

    public PopupHardModeFinishScene()
    {
        ACT_SCENE = SceneList.PopupHardModeFinish;
    }
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);
		
		if (param.identifier == "hardmodepopup" && param.resObject is int)
        {
            int score = (int)param.resObject;

            // Zero-pads the score to six digits, so 4210 shows as 004210.
            NewScore.text = "{0:000000}".Format(score);
        }
	}	
	

    public void BtnBackToMenu()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("resultpopup", string.Empty, (byte)2));
    }
}
