/*
 * A timed spike trap driven by its sprite animator. The two events pick clips, finished clips
 * chain into wait clips, and frame events with eventInt 1 or 0 arm or disarm a deadly state. The
 * player in the trigger is remembered and is killed in Update once the state is armed.
 */
using UnityEngine;

public class TrapSpike : TimedTrap
{
	private tk2dSpriteAnimator m_myAnim;

	private bool m_playerWillDie = false;
	PlayerMovement m_player = null;

	public void Start ()
	{
		base.Start();
		this.m_myAnim = base.GetComponent<tk2dSpriteAnimator>();
		this.m_myAnim.AnimationCompleted += animComplete;
		this.m_myAnim.AnimationEventTriggered += animTrigger;
	}
	private void animTrigger (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame)
	{
		if (clip.frames [frame].eventInt == 1)
			this.m_playerWillDie = true;
		else if (clip.frames [frame].eventInt == 0)
			this.m_playerWillDie = false;
	}

	private void animComplete (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		if (clip.name == "SpikeTrigger" || clip.name == "SpikeDown")
			anim.Play("SpikeWait");
		else if (clip.name == "SpikeUp")
			anim.Play("SpikeWait2");
	}

	protected override void raiseEvent()
	{
		// With Ticks_Period2 at 0, the single SpikeTrigger clip covers the whole cycle; otherwise
		// SpikeUp here and SpikeDown from raiseEvent2 split it.
		if (this.Ticks_Period2 == 0)
			this.m_myAnim.Play ("SpikeTrigger");
		else
			this.m_myAnim.Play ("SpikeUp");
	}

	protected override void raiseEvent2()
	{
		this.m_myAnim.Play("SpikeDown");
	}

	public void Update ()
	{
		if (this.m_playerWillDie && m_player != null)
		{
			m_player.Die(PlayerMovement.DieType.BySpikes);
			// Cleared so Die is called once per entry into the trigger.
			m_player = null;
		}
	}

	public void OnTriggerEnter2D (Collider2D coll)
	{
		if (coll.tag == "Player")
		{
			m_player = coll.GetComponent<PlayerMovement>();
		}
	}

	public void OnTriggerExit2D (Collider2D coll)
	{
		if (coll.tag == "Player")
		{
			m_player = null;
		}
	}
}
