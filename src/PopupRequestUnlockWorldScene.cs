/*
 * Asks whether to unlock a world for the price passed as an int with "popupworldunlock". It shows
 * the buy text when the coins cover the price, otherwise a not-enough notice. Back returns 0 and
 * Buy returns 1 under "requestpopup".
 */
using UnityEngine;

public class PopupRequestUnlockWorldScene : BaseLogic 
{
	public UILabel MoneyText;

    public GameObject GONotEnoughMoney;
    public GameObject GOBuyText;
	
	public PopupRequestUnlockWorldScene()
	{
		ACT_SCENE = SceneList.PopupRequestUnlockWorld;
	}
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);

		if ( param.identifier == "popupworldunlock" && param.resObject is int )
        {
			int money = (int)( param.resObject );
			MoneyText.text = "{0:#,0}".Format(money);

			// The two tests are complementary, so exactly one object shows; coins equal to the
			// price count as enough.
			GOBuyText.SetActive(BaseManager<GameManager>.Instance.Coins >= money);
			GONotEnoughMoney.SetActive(BaseManager<GameManager>.Instance.Coins < money);
		}
	}
	
	
	public void BtnBack()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "requestpopup", string.Empty, (System.Byte)0 ) );
	}
	
	public void BtnBuy()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "requestpopup", string.Empty, (System.Byte)1 ) );
	}
}
