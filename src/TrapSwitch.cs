using UnityEngine;

public class TrapSwitch : MonoBehaviour {

	private tk2dSpriteAnimator m_myAnim;
	private bool m_alreadyUsed;
	/// <summary>
	/// Set by OnTriggerEnter2D and cleared in Update, so the switch's effects run on the next
	/// Update.
	/// </summary>
	private bool m_triggered;

	public void Start () {
		m_myAnim = GetComponent<tk2dSpriteAnimator> ();
	}

	public void Update()
	{
		if(m_triggered && ! m_alreadyUsed)
		{
			m_triggered = false;
			m_myAnim.Play ("SwitchOff");
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_SwitchUse, 1);
			BaseManager<RoomManager>.Instance.openDoor();
			// Stays true from here on, so later player contacts never replay the animation or
			// sound, or reopen the door.
			m_alreadyUsed = true;
		}
	}
	
	public void OnTriggerEnter2D(Collider2D coll)
	{
		if(m_alreadyUsed)
			return;
		if(coll.tag == "Player")
		{
			m_triggered = true;
		}
	}
}
