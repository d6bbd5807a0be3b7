/*
 * A shop row for one ShopItemData. refresh draws the big icon, localised name, price and owned
 * count, and switches between the buy and bought containers for one-time bundles. It enables the
 * buy button and its rainbow effect only when coins cover the price. BtnBuy passes the item ID to
 * the callback from setValues, and CenterIt scrolls the list to this row.
 */
using UnityEngine;

public class ShopListItem : MonoBehaviour 
{
	public GameObject ContainerOneTime;
	public GameObject ContainerBought;
	public UISprite BigIcon;
	public UILabel NameText;
	public UILabel PriceText;
	public UILabel Amount;
	public System.Action<int> callBuy;

	public GameObject XIcon;
	public UIButton UIBtnBuy;

	private ShopItemData m_sid;
	private RainbowColoredText m_btnColorEffect;

	/**
	 * own Methods
	 */ 
	public void setValues(ShopItemData sid, System.Action<int> actionBuy)
	{
		m_sid = sid;
		callBuy = actionBuy;

		refresh();
	}

	public void refresh()
	{
		if (!m_sid.HasMoreSprites)
		{
			BigIcon.spriteName = "item_iconbig" + m_sid.ID;
		}
		else
		{
			UISpriteAnimation tAnim = BigIcon.gameObject.GetComponent<UISpriteAnimation>();

			if (tAnim == null)
			{
				tAnim = BigIcon.gameObject.AddComponent<UISpriteAnimation>();
			}

			tAnim.framesPerSecond = 10;
			tAnim.namePrefix = "item_iconbig" + m_sid.ID;
			tAnim.Reset();
		}

		NameText.text = Localization.Get("ItemName" + m_sid.ID);
		PriceText.text = CUtils.Format("{0:#,0}", m_sid.Price);
		// The count is shown only for single-item, repeatable entries; otherwise the label is
		// hidden.
		if (m_sid.ItemCount == 1 && !m_sid.OneTime)
		{
			Amount.text = CUtils.Format(Localization.Get("AmountFormat"), BaseManager<InventoryManager>.Instance.getItemInPocket(m_sid.getItemType(0), true));
		}
		else
		{
			Amount.gameObject.SetActive(false);
		}

		// The buy container shows for repeatable items or unbought bundles, and the bought
		// container only for one-time bundles already bought, so exactly one of the two is active.
		ContainerOneTime.SetActive(!m_sid.OneTime || !BaseManager<InventoryManager>.Instance.hasBoughtBundle(m_sid.ID));
		ContainerBought.SetActive(m_sid.OneTime && BaseManager<InventoryManager>.Instance.hasBoughtBundle(m_sid.ID));

		bool canAfford = m_sid.Price <= BaseManager<GameManager>.Instance.Coins;
		UIBtnBuy.isEnabled = canAfford;

		// The rainbow effect is looked up once and then cached.
		if (m_btnColorEffect == null)
		{
			m_btnColorEffect = UIBtnBuy.GetComponent<RainbowColoredText>();
		}
		m_btnColorEffect.enabled = canAfford;
		XIcon.SetActive(!canAfford);
	}

	public void BtnBuy()
	{
		callBuy.Invoke(m_sid.ID);
	}

	public void CenterIt()
	{
		UICenterOnChild tCenter = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel tPanel = NGUITools.FindInParents<UIPanel>(gameObject);

		// A centring component wins if present. Otherwise the clipped panel's scroll view shifts
		// by the negated local position on its movable axes and is then kept within bounds.
		if (tCenter != null)
		{
			if (tCenter.enabled)
			{
				tCenter.CenterOn(transform);
			}
		}
		else if (tPanel != null && tPanel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView tScrollView = tPanel.GetComponent<UIScrollView>();
			Vector3 offset = -tPanel.cachedTransform.InverseTransformPoint(transform.position);

			if (!tScrollView.canMoveHorizontally)
			{
				offset.x = 0;
			} 

			if (!tScrollView.canMoveVertically)
			{
				offset.y = 0;
			}

			tScrollView.MoveRelative(offset);
			tScrollView.RestrictWithinBounds(true);
		}
	}
}
