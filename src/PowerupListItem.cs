/*
 * An inventory entry for one power-up type. setValues looks up its shop data, and refresh sets the
 * icon, static or animated, and shows the pocket count with the localised AmountFormat. Dragging
 * is enabled only when the count is above 0.
 */
using UnityEngine;

public class PowerupListItem : MonoBehaviour 
{
	public UISprite MyIcon;
	public UILabel MyAmount;
	public BoxCollider DragCollider;
	private ShopItemData m_sid;

	/**
	 * Properties
	 */ 
	public InventoryManager.ItemList getItem
	{
		// The item type is the shop entry's first item type.
		get{return m_sid.getItemType(0);}
	}

	/**
	 * own Methods
	 */ 
	public void setValues(InventoryManager.ItemList item)
	{
		m_sid = BaseManager<GameManager>.Instance.getShopItem((int)item);
	
		refresh();
	}

	public void refresh()
	{
		if (!m_sid.HasMoreSprites)
		{
			MyIcon.spriteName = "item_iconsmall" + m_sid.ID;
			UISpriteAnimation tAnim = MyIcon.GetComponent<UISpriteAnimation>(); 
			
			if (tAnim != null)
			{
				GameObject.Destroy(tAnim);
			}
		}
		else
		{
			UISpriteAnimation tAnim = MyIcon.GetComponent<UISpriteAnimation>(); 
			
			if (tAnim == null)
			{
				tAnim = MyIcon.gameObject.AddComponent<UISpriteAnimation>();	
			}
			
			tAnim.framesPerSecond = 10;
			tAnim.namePrefix = "item_iconsmall" + m_sid.ID;
			tAnim.Reset();
		}

		int amount = BaseManager<InventoryManager>.Instance.getItemInPocket(m_sid.getItemType(0), false);
		MyAmount.text = CUtils.Format(Localization.Get("AmountFormat"), amount);

		DragCollider.enabled = amount > 0;
	}
}
