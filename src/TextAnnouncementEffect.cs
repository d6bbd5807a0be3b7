/*
 * A timed pop-in for a text mesh. After Delay it plays a sound and shows the text. It scales the
 * text from StartSize up to MaxSize over the first half of TimeForSizeChange and down to
 * TargetSize over the second half, then hides the text and deactivates the object once DisplayTime
 * is reached. ResetMe reactivates the object and restarts the same sequence.
 */
using UnityEngine;

/**
 * Changes text size in time
 */
public class TextAnnouncementEffect : BaseEffectReseter
{
	public float Delay = 0.0f;
	public Vector2 StartSize = new Vector2 (1.5f, 1.5f);
	public Vector2 TargetSize = new Vector2 (1.0f, 1.0f);
	public Vector2 MaxSize = new Vector2 (2.0f, 2.0f);
	public float TimeForSizeChange = 0.5f;
	public float DisplayTime = 1.0f;
	public AudioManager.AudioFile MySound;
	public float Volume = 1.0f;

	private tk2dTextMesh m_textMesh;
	private RainbowColoredText m_rainbowText;
	private bool m_started = false;
	private float m_myTime = 0.0f;

	/**
	 * Unity Methods
	 */ 
	protected override void Start()
	{
		base.Start();
		m_textMesh = GetComponent<tk2dTextMesh>();
		m_rainbowText = GetComponent<RainbowColoredText>();

		m_textMesh.color = new Color(1,1,1,0);
		if (m_rainbowText != null)
		{
			m_rainbowText.enabled = false;
		}

		// Time starts negative so the first Delay seconds pass before anything shows.
		m_myTime = -Delay;
		m_started = false;
	}

	/**
	 * Unity Methods
	 */ 
	void Update()
	{
		m_myTime += BaseManager<TimeManager>.Instance.DeltaTime;

		if (!m_started && m_myTime >= 0)
		{
			m_started = true;
			BaseManager<AudioManager>.Instance.PlaySound(MySound, Volume);
			m_textMesh.color = new Color(1,1,1,1);
			if (m_rainbowText != null)
			{
				m_rainbowText.enabled = true;
			}
			m_textMesh.scale = new Vector3(StartSize.x, StartSize.y, 1);
		}
		if (m_started && m_myTime <= 0.5f * TimeForSizeChange)
		{
			// The scale grows linearly with time. With StartSize 1.5, MaxSize 2 and 0.5 s, at
			// 0.125 s the scale is 1.5 + 2*0.125*0.5/0.5 = 1.75.
			m_textMesh.scale = new Vector3(StartSize.x + 2 * m_myTime * (MaxSize.x - StartSize.x) / TimeForSizeChange,
			                               StartSize.y + 2 * m_myTime * (MaxSize.y - StartSize.y) / TimeForSizeChange,1);
		}
		else if (m_started && m_myTime <= TimeForSizeChange)
		{
			m_textMesh.scale = new Vector3(MaxSize.x + 2 * (m_myTime - 0.5f * TimeForSizeChange) * (TargetSize.x - MaxSize.x) / TimeForSizeChange,
			                               MaxSize.y + 2 * (m_myTime - 0.5f * TimeForSizeChange) * (TargetSize.y - MaxSize.y) / TimeForSizeChange,1);
		}
		else if (m_myTime >= DisplayTime)
		{
			// Between the end of the resize and DisplayTime the text keeps its last scale, and
			// after that this branch hides it.
			m_textMesh.color = new Color(1,1,1,0);
			if (m_rainbowText != null)
			{
				m_rainbowText.enabled = false;
			}
			gameObject.SetActive(false);
		}
	}

	public override void ResetMe()
	{
		base.ResetMe();
		gameObject.SetActive(true);
		m_textMesh.color = new Color(1,1,1,0);
		if (m_rainbowText != null)
		{
			m_rainbowText.enabled = false;
		}
		
		m_myTime = -Delay;
		m_started = false;
	}
}
