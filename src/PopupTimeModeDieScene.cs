/*
 * Time-mode loss popup that shows the current character's death icon and returns "resultpopup" 0
 * back to choice or 1 play again.
 */
using UnityEngine;

public class PopupTimeModeDieScene : BaseLogic 
{
	public UISprite DieIcon;
	
	public PopupTimeModeDieScene()
	{
		ACT_SCENE = SceneList.PopupTimeModeDie;
	}
	
	public override void OnStart ()
	{
		base.OnStart ();
		
		DieIcon.spriteName = "dieicon" + BaseManager<PlayerManager>.Instance.CurrentCharacterID;
	}
	
	public void BtnBackToChoice()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)0 ) );
	}
	
	public void BtnPlayAgain()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)1 ) );
	}
}
