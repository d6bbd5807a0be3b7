/*
 * Cycles a label, and any UIButton on the same object, through a fixed colour list. It steps once
 * each ChangeTimer seconds of the time manager's unaffected delta time.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class NumberColoredText : MonoBehaviour 
{
	public float ChangeTimer = 0.1f;
	private float m_currentTimer = 0;
	private int m_currentColor = 0;
	private UnityEngine.Color[] m_colorList;
	private UILabel m_label = null;
	private UIButton m_button = null;

	/**
	 * Unity Methods
	 */ 
	void Start() 
	{
		m_label = GetComponent<UILabel>();
		m_button = GetComponent<UIButton>();

		// colors
		m_colorList = new Color[] {
			new Color(1,0.9372549f,0.5921569f),
			new Color(1,0.89411765f,0.2901961f),
			new Color(0.99215686f,0.84313726f,0),
			new Color(0.9490196f,0.67058825f,0.043137256f),
			new Color(0.90588236f,0.5019608f,0.08235294f),
			new Color(0.9490196f,0.67058825f,0.043137256f),
			new Color(0.99215686f,0.84313726f,0),
			new Color(1,0.89411765f,0.2901961f),
			new Color(1,0.9372549f,0.5921569f)
		};
	}
    
	/**
	 * Unity Methods
	 */ 
	void Update() 
	{
		m_currentTimer += BaseManager<TimeManager>.Instance.UnaffectedDeltaTime;

		if (m_currentTimer > ChangeTimer)
		{
			// Subtracting instead of zeroing keeps the leftover time. With a 0.1 s timer and a
			// 0.25 s frame, 0.15 carries over, and the next frame steps again.
			m_currentTimer -= ChangeTimer;
			m_currentColor++;
			if (m_currentColor >= m_colorList.Length)
			{
				m_currentColor = 0;
			}

			m_label.color = m_colorList [m_currentColor];

			if (m_button != null)
			{
				// Every button state gets the same colour, so hover or press does not override the
				// cycle.
				m_button.defaultColor = m_colorList [m_currentColor];
				m_button.hover = m_colorList [m_currentColor];
				m_button.pressed = m_colorList [m_currentColor];
			}
		}
	}
}
