/*
 * Shows one in-app coin pack, with the icon, price and coin amount taken from InAppProductData for
 * the stored product. A tap passes that product to the buy callback given to setValues.
 */
using UnityEngine;

public class InAppListItem : MonoBehaviour 
{
	private EInAppProduct m_pid;

	public UISprite BigIcon;
	public UILabel PriceText;
	public UILabel CoinAmountText;
	public System.Action<EInAppProduct> callBuy;

	/**
	 * own Methods
	 */ 
	public void setValues(EInAppProduct product, System.Action<EInAppProduct> actionBuy)
	{
		m_pid = product;
		callBuy = actionBuy;

		refresh();
	}

	public void refresh()
	{
		// The sprite name uses the enum's numeric value.
		BigIcon.spriteName = "moneyicon" + (int)m_pid;
		PriceText.text = CUtils.Format("{0:0}", InAppProductData.getPrice(m_pid));
		CoinAmountText.text = CUtils.Format("{0:#,0}", InAppProductData.getCoins(m_pid));
	}

	public void BtnBuy()
	{
		callBuy.Invoke(m_pid);
	}
}
