/*
 * Shows a purchase dialog for one shop item and hands the chosen quantity back to whoever opened
 * it. OnParam takes the ShopItemData from a "buypopup" parameter, fills the icon, name,
 * description and stock, then calls refreshUI. The arrow buttons change m_Amount and call
 * refreshUI again, which clamps the amount and recomputes the arrows and the total price. Closing
 * reports 0 and buying reports m_Amount, both under "buypopup".
 */
using UnityEngine;

public class PopupBuyItemScene : BaseLogic
{
    public GameObject ContainerChangeAmount;
    public GameObject ContainerOneTimeItem;
    public UISprite BigIcon;
    public UILabel NameText;
    public UILabel InfoText;
    public UILabel InStockText;
    public UILabel AmountText;
    public UILabel PriceText;

    public UIButton LeftArrow;
    public UIButton RightArrow;

    // Private
    ShopItemData SID;
    int m_Amount;

    // Methods
    public PopupBuyItemScene() 
    {
        ACT_SCENE = SceneList.PopupBuyItem;
    }

    public override void OnParam( SceneParam param ) 
    {
        base.OnParam( param );

		if ( param.identifier == "buypopup" && param.resObject is ShopItemData ) 
        {
			SID = (ShopItemData)(param.resObject);
            m_Amount = 1;

            // Items with several sprites get an animation at 5 frames per second, cycling sprites
            // whose names start with the big-icon prefix.
            if (!SID.HasMoreSprites)
            {
                BigIcon.spriteName = "item_iconbig" + SID.ID;
            }
            else
            {
                UISpriteAnimation animation = BigIcon.gameObject.AddComponent<UISpriteAnimation>();
                animation.framesPerSecond = 5;
                animation.namePrefix = "item_iconbig" + SID.ID;
                animation.Reset();
            }

            NameText.text = Localization.Get("ItemName" + SID.ID);
            InfoText.text = Localization.Get("ItemDesc" + SID.ID);

            // Stock is shown only for a single-item entry, read from the pocket count of its first
            // item type; bundles hide the label.
            if (SID.ItemCount == 1)
            {
                InStockText.text = Localization.Get("AmountFormat").Format(BaseManager<InventoryManager>.Instance.getItemInPocket(SID.getItemType(0), true));
            }
            else
            {
                InStockText.gameObject.SetActive(false);
            }

			refreshUI();
		}
	}


    public void BtnMore()
    {
        if (SID.OneTime)
            return;

        m_Amount ++;
        refreshUI();
    }

    public void BtnLess()
    {
        if (SID.OneTime)
            return;

        // Going below 1 is allowed here because refreshUI clamps it: 1 becomes 0, then 1 again.
        m_Amount--;
        refreshUI();
    }

    public void BtnClose()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "buypopup", string.Empty, 0 ) );
    }

    public void BtnBuy()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("buypopup", string.Empty, m_Amount) );
    }

    private void refreshUI()
    {
        ContainerChangeAmount.SetActive(!SID.OneTime);
        ContainerOneTimeItem.SetActive(SID.OneTime);

        if (!SID.OneTime)
        {
            if (m_Amount < 1)
                m_Amount = 1;

            LeftArrow.isEnabled = (m_Amount > 1);
            // The right arrow stays enabled only while one more unit is affordable: with Price 250
            // and 1000 coins, amount 3 checks 4*250=1000 and stays enabled, amount 4 checks 1250
            // and disables it.
            RightArrow.isEnabled = ((m_Amount + 1) * SID.Price <= BaseManager<GameManager>.Instance.Coins);

            AmountText.text = "{0:00}".Format(m_Amount);
        }

        // For one-time items m_Amount stays 1, so this shows the single price.
        PriceText.text = "{0:#,0}".Format(SID.Price * m_Amount);
    }
}
