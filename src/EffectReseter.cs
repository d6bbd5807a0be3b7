/*
 * Four effect behaviours built on BaseEffectReseter, each of which hands its object back through
 * EffectManager.DestroyMe when it ends. One blinks a set number of times, one ends when its sprite
 * animation completes, one ends after a fixed delay, and one fades its sprite out. Their timers
 * run on TimeManager's scaled DeltaTime. Each ResetMe override calls the base first, so child
 * reseters restart too, and then restores the values set in Awake or Start, so the same object can
 * be reused.
 */
using UnityEngine;

public class BlinkXTimes : BaseEffectReseter
{
	public float FirstBlink = 1.0f;
	public float SwitchTime = 0.5f;
	public int times = 3;

	private tk2dSprite m_mySprite;
	private tk2dTextMesh m_myText;

	private bool m_visible = false;
	private int m_remBlinks;
	private float m_time;

	void Awake()
	{
		// The first toggle waits FirstBlink plus SwitchTime; with the defaults that is 1.5 seconds
		// before the object first appears.
		this.m_time = SwitchTime + this.FirstBlink;
		this.m_remBlinks = this.times;
	}

	protected override void Start ()
	{
		base.Start();
		
		this.m_mySprite = base. GetComponent<tk2dSprite>();
		this.m_myText = base. GetComponent<tk2dTextMesh>();

		// The sprite starts hidden; a text mesh keeps its own colour until the first toggle.
		if (this.m_mySprite != null)
			this.m_mySprite.color = new Color(1,1,1,0);
	}

	void Update()
	{
		if (this.m_time > 0)
		{
			this.m_time -= BaseManager<TimeManager>.Instance.DeltaTime;
		} else {
			this.m_time = this.SwitchTime;

			this.m_visible = !this.m_visible;

			if (this.m_mySprite != null)
				this.m_mySprite.color = new Color(1, 1, 1, m_visible ? 1f : 0f);
			if (this.m_myText != null)
				this.m_myText.color = new Color(1,1,1,m_visible ? 1f : 0f);

			// A blink is counted each time the object turns invisible, so with times = 3 it makes
			// six toggles (show, hide, three times) before it is returned.
			if (!m_visible)
				this.m_remBlinks--;

			if (this.m_remBlinks <= 0)
				BaseManager<EffectManager>.Instance.DestroyMe(this);
		}
	}

	public override void ResetMe ()
	{
		base.ResetMe();

		this.m_time = SwitchTime + this.FirstBlink;
		this.m_remBlinks = this.times;
		if (this.m_mySprite != null)
			this.m_mySprite.color = new Color(1, 1, 1, 0);
	}
}

public class DestroyAfterAnim : BaseEffectReseter
{
	private tk2dSpriteAnimator m_anim;

	protected override void Start ()
	{
		base.Start();
		
		this.m_anim = base. GetComponent<tk2dSpriteAnimator>();
		
		// The handler is attached once, in Start; ResetMe replays the clip, so the same
		// subscription fires again when the object is reused.
		this.m_anim.AnimationCompleted += destroyMe;
	}
	
	private void destroyMe (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		BaseManager<EffectManager>.Instance.DestroyMe(this);
	}

	public override void ResetMe ()
	{
		base.ResetMe();

		// Rewinding before Play makes the clip restart from its first frame.
		this.m_anim.StopAndResetFrame();
		this.m_anim.Play();
	}
}

public class DestroyMeIn : BaseEffectReseter
{
	public float Seconds = 1.0f;

	private float m_time;

	void Awake ()
	{
		// Awake copies Seconds once; ResetMe copies it again for each reuse.
		this.m_time = this.Seconds;
	}

	void Update()
	{
		this.m_time -= BaseManager<TimeManager>.Instance.DeltaTime;

		if (this.m_time < 0)
			BaseManager<EffectManager>.Instance.DestroyMe(this);
	}

	public override void ResetMe ()
	{
		base.ResetMe();

		this.m_time = Seconds;
	}
}

public class FadeOutDestroying : BaseEffectReseter
{
	public float StartToFadeOut = 1.0f;
	public float FadeOutTime = 1.0f;
	
	private tk2dSprite m_mySprite;
	private tk2dSpriteAnimator m_myAnim;
	
	private float m_alpha = 1.0f;
	
	private float m_time;
	
	void Awake ()
	{
		this.m_time = this.StartToFadeOut;
	}
	
	protected override void Start ()
	{
		base.Start();
		
		this.m_mySprite = base.GetComponent<tk2dSprite>();
		this.m_myAnim = base.GetComponent<tk2dSpriteAnimator>();
		
		this.m_mySprite.color = new Color(1, 1, 1, 1);
		
		this.m_alpha = 1.0f;
	}
	
	void Update()
	{
		if (this.m_time > 0.0f)
			this.m_time -= BaseManager<TimeManager>.Instance.DeltaTime;
		else
		{
			// The colour is set before alpha drops, so each frame shows the previous value. With
			// FadeOutTime = 1, alpha falls by DeltaTime per frame, and the object is returned
			// about one second after the StartToFadeOut delay ends.
			this.m_mySprite.color = new Color(1, 1, 1, this.m_alpha);
			this.m_alpha -= BaseManager<TimeManager>.Instance.DeltaTime / this.FadeOutTime;
			
			if (this.m_alpha < 0f)
				BaseManager<EffectManager>.Instance.DestroyMe(this);
		}
	}
	
	public override void ResetMe ()
	{
		base.ResetMe();
		
		this.m_time = this.StartToFadeOut;
		this.m_myAnim.StopAndResetFrame();
		this.m_myAnim.Play();
		
		this.m_mySprite.color = new Color(1, 1, 1, 1);
		
		this.m_alpha = 1.0f;
	}
}
