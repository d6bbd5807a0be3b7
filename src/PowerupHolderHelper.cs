/*
 * Shows the power-up equipped in one slot and forwards taps and drops, tagged with the slot ID, to
 * the callbacks given in setValues. refresh reads the slot from the inventory manager, and item 0
 * means empty, which hides the icon and bubble.
 */
using UnityEngine;

public class PowerupHolderHelper : MonoBehaviour 
{
	public UISprite MyPowerup;
	public GameObject MyGOBubble;

	private System.Action<int> m_callClick;
	private System.Action<int, InventoryManager.ItemList> m_callDrop;

	private int m_slotID;

	/**
	 * own Methods
	 */
	public void setValues(int slotID, System.Action<int> callClick, System.Action<int, InventoryManager.ItemList> callDrop)
	{
		m_slotID = slotID;
		m_callClick = callClick;
		m_callDrop = callDrop;

		refresh();
	}

	public void refresh()
	{
		int item = (int)BaseManager<InventoryManager>.Instance.getPowerupInSlot(m_slotID);
		MyPowerup.gameObject.SetActive(item > 0);
		MyGOBubble.gameObject.SetActive(item > 0);
		
		if (item > 0)
		{
			ShopItemData sid = BaseManager<GameManager>.Instance.getShopItem(item);
			
			// Single-sprite items get a static name and drop any animation left from an earlier
			// animated item. Multi-sprite items reuse or add an animation that cycles frames with
			// that name prefix at 10 fps.
			if (!sid.HasMoreSprites)
			{
				MyPowerup.spriteName = "item_iconsmall" + sid.ID;
				UISpriteAnimation tAnim = MyPowerup.GetComponent<UISpriteAnimation>(); 
				
				if (tAnim != null)
				{
					GameObject.Destroy(tAnim);
				}
			}
			else
			{
				UISpriteAnimation tAnim = MyPowerup.GetComponent<UISpriteAnimation>(); 
				
				if (tAnim == null)
				{
					tAnim = MyPowerup.gameObject.AddComponent<UISpriteAnimation>();	
				}
				
				tAnim.framesPerSecond = 10;
				tAnim.namePrefix = "item_iconsmall" + sid.ID;
				tAnim.Reset();
			}
		}
	}

	public void BtnClickOnIt()
	{
		// Tapping an empty slot does nothing, not even a sound.
		if ((int)BaseManager<InventoryManager>.Instance.getPowerupInSlot(m_slotID) == 0)
		{
			return;
		}
		
		BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Bumper, 1.0f);
		m_callClick.Invoke(m_slotID);
	}

	public void dropOnIt(InventoryManager.ItemList item)
	{
		// Drops reach the callback without the empty-slot check that taps have.
		BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Bumper, 1.0f);
		m_callDrop.Invoke(m_slotID, item);
	}
}
