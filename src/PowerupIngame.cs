/*
 * An in-game power-up slot. refresh takes the item from the player's current item when thisItem is
 * set, otherwise from the inventory slot, and sets the icon, bubble, lock and loading bar from the
 * used flags. ActivateBuff subscribes refreshLoadingBar and powerupFinished to the player
 * manager's events, then calls the use callback. powerupFinished removes only the bar handler.
 */
using UnityEngine;

public class PowerupIngame : MonoBehaviour 
{
	public UISprite MyIcon;
	public UISprite MyLoadingBar;
	public BoxCollider MyCollider;
	public GameObject MyGOBubble;
	public GameObject MyLock;

	private System.Action<int> m_callUse;

	private int m_slotID;
	private bool m_itemWasUsed;
	private bool m_thisItem;
	private float m_itempercentage;

	/**
	 * own Methods
	 */
	public void setValues(int slotID, System.Action<int> callUse, bool itemWasUsed, bool thisItem)
	{
		m_slotID = slotID;
		m_callUse = callUse;
		m_itemWasUsed = itemWasUsed;
		m_thisItem = thisItem;

		refresh();
	}

	public void refresh()
	{
		int item = 0; 
		
		if (m_thisItem)
		{
			item = (int)BaseManager<PlayerManager>.Instance.CurItem;
		}
		else
		{
			item = (int)BaseManager<InventoryManager>.Instance.getPowerupInSlot(m_slotID);
		}
		
		MyIcon.gameObject.SetActive(item > 0);
		MyGOBubble.gameObject.SetActive(!m_thisItem && item > 0);
		
		// Once an item was used, other slots show a lock, the active slot shows the loading bar,
		// and taps are off for all.
		MyLock.SetActive(m_itemWasUsed && !m_thisItem);
		MyCollider.enabled = !m_itemWasUsed;
		MyLoadingBar.gameObject.SetActive(m_itemWasUsed && m_thisItem);
		
		if (item > 0)
		{
			ShopItemData sid = BaseManager<GameManager>.Instance.getShopItem(item);
			
			if (!sid.HasMoreSprites)
			{
				MyIcon.spriteName = "item_iconsmall" + sid.ID;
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
				tAnim.namePrefix = "item_iconsmall" + sid.ID;
				tAnim.Reset();
			}
		}
	}

	private void refreshLoadingBar(float f)
	{
		MyLoadingBar.fillAmount = f;
		
		// The colour runs from red through yellow to green as f rises. f 0.25 gives (1, 0.5, 0),
		// and f 0.75 gives (0.5, 1, 0).
		if (f >= 0.5f)
		{
			MyLoadingBar.color = new Color(2 * (1 - f), 1.0f, 0);
		}
		else
		{
			MyLoadingBar.color = new Color(1, 2 * f, 0);
		}
	}

	private void powerupFinished()
	{
		BaseManager<PlayerManager>.Instance.RefreshRemainingTimeAction -= refreshLoadingBar;
	}

	public void ActivateBuff()
	{
		BaseManager<PlayerManager>.Instance.RefreshRemainingTimeAction += refreshLoadingBar;
		BaseManager<PlayerManager>.Instance.PowerupFinishedAction += powerupFinished;
		BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Bumper, 1.0f);
		m_callUse.Invoke(m_slotID);
	}
}
