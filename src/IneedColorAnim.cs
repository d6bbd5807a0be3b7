/*
 * Registers with the room manager, which calls setColor on scheme changes. The clip played is
 * startAnim, plus the scheme name, plus any suffix.
 */
using UnityEngine;

public class IneedColorAnim : MonoBehaviour {

	private tk2dSpriteAnimator m_myAnim;
	public string startAnim = string.Empty;
	private string m_lastName;
	public string LastName
	{
		get {
			return m_lastName;
		}
	}
	
	public void Start () {
	 m_myAnim = GetComponent<tk2dSpriteAnimator>();
		
		RoomManager.Instance.addColorizeAnimation(this);
	}
	
	public void setColor(string colorScheme)
	{
		m_lastName = startAnim + colorScheme;
		playAnim(string.Empty);
	}
	
	public void playAnim(string suffix)
	{
		m_myAnim.Play(m_lastName+suffix);	
	}
}
