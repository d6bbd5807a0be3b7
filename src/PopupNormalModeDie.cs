/*
 * Game-over popup for normal mode. On start it shows the player's token count, enables revive only
 * with at least one token, and shows the current character's death icon. The buttons return
 * "resultpopup" codes 0 back to choice, 1 play again and 3 revive with a token.
 */
using UnityEngine;

public class PopupNormalModeDie : BaseLogic 
{
	public UIButton BtnRevive;
	public UILabel TextTokenAmount;
	public UISprite DieIcon;
	
	
	
	public PopupNormalModeDie()
	{
		ACT_SCENE = SceneList.PopupNormalModeDie;
	}
	
	
	
	
	public override void OnStart ()
	{
		base.OnStart ();
		
		refreshUI();
	}
	
	public void BtnBackToChoice()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)0 ) );
	}
	
	public void BtnPlayAgain()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)1 ) );
	}
	
	public void BtnPlayAgainWithMonkeyToken()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "resultpopup", string.Empty, (System.Byte)3 ) );
	}
	
	private void refreshUI()
	{
		int amount = BaseManager<InventoryManager>.Instance.getItemInPocket(InventoryManager.ItemList.Token, false);
		TextTokenAmount.text = amount.ToString();
		
		BtnRevive.isEnabled = (amount > 0);
		
		// The sprite name is built from the character id, for example character 2 gives
		// "dieicon2".
		DieIcon.spriteName = "dieicon" + BaseManager<PlayerManager>.Instance.CurrentCharacterID;
	}
}
