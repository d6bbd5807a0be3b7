/*
 * Win popup for normal mode that lights one symbol slot per collected symbol and returns a
 * "resultpopup" byte for the next step: 0 back to choice, 1 play again, 2 next level.
 */
using UnityEngine;
public class PopupNormalModeWinScene : BaseLogic 
{
	public UISprite[] Fruits;
	
	public PopupNormalModeWinScene()
	{
		ACT_SCENE = SceneList.PopupNormalModeWin;
	}
	
	public override void OnStart ()
	{
		base.OnStart ();
		
		for (int i = 0; i < Fruits.Length; i++)
        {
            // With 3 collected and 5 slots, slots 0–2 are full white and slots 3–4 dim grey; every
            // slot uses the same sprite, taken from the room's SymbolType.
            Fruits[i].color = (i < BaseManager<RoomManager>.Instance.CollectedSymbols ? new Color(1f, 1f, 1f, 1f) : new Color(0.25f, 0.25f, 0.25f, 1f));
            Fruits[i].spriteName = "symbol" + BaseManager<RoomManager>.Instance.SymbolType;
        }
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
