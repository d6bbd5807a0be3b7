/*
 * Shows one character in a selection list. setValues stores the ID and a choose callback, then
 * refresh sets the icon, padlock and checkmark from the player manager's unlock state and current
 * character. Tapping passes the stored ID back to that callback.
 */
using UnityEngine;

public class CharacterListItem : MonoBehaviour 
{
	public UISprite MyIcon;
	public GameObject GOPadlock;
	public GameObject GOCheckmark;

	private BoxCollider m_collider;
	private System.Action<int> m_chooseCharacterTarget;
	private int m_charID;

	/**
	 * own Methods
	 */ 
	public void setValues(int charID, System.Action<int> target)
	{
		m_charID = charID;
		m_chooseCharacterTarget = target;

		refresh();
	}

	public void refresh()
	{
		MyIcon.spriteName = "icon_char" + m_charID;
		GOPadlock.SetActive(!BaseManager<PlayerManager>.Instance.hasUnlockedCharacter(m_charID));
		GOCheckmark.SetActive(m_charID == BaseManager<PlayerManager>.Instance.CurrentCharacterID);

		if (m_collider == null)
		{
			m_collider = GetComponent<BoxCollider>();
		}

		// Taps only register for a character that is unlocked and not already the current one.
		m_collider.enabled = BaseManager<PlayerManager>.Instance.hasUnlockedCharacter(m_charID) && 
							(m_charID != BaseManager<PlayerManager>.Instance.CurrentCharacterID);
	}

	public void BtnActivateMe()
	{
		m_chooseCharacterTarget.Invoke(m_charID);
	}
}
