/*
 * Fires darts in step with its animation. Shoot only starts the "_attack" colour animation, and
 * shots come from the sprite animator's frame events. Each event plays the launch sound, with
 * volume set by distance to the player, and spawns a TrapDartProjectile at the eye's position and
 * rotation.
 */
using UnityEngine;

public class TrapDartEye : MonoBehaviour
{
	private Transform m_myTransform;
	private tk2dSpriteAnimator m_myAnim;
	private IneedColorAnim m_myColorAnim;

	public void Start ()
	{
		this.m_myTransform = base.transform;
		this.m_myAnim = base.GetComponent<tk2dSpriteAnimator> ();
		this.m_myColorAnim = base.GetComponent<IneedColorAnim> ();

		this.m_myAnim.AnimationEventTriggered += this.eventTrigger;
	}

	private void eventTrigger (tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame)
	{
		// No dart is fired while the room is blocked or traps are paused, even if the animation
		// event fires.
		if (BaseManager<RoomManager>.Instance.IsRoomBlocked || BaseManager<RoomManager>.Instance.TrapPause)
			return;

		BaseManager<AudioManager>.Instance.PlaySound (AudioManager.AudioFile.SE_LaserLaunch, BaseManager<PlayerManager>.Instance.calcSoundVolume (this.m_myTransform.position));

		GameObject projectile = BaseManager<EffectManager>.Instance.SpawnEffectAt (this.m_myTransform.position, this.m_myTransform.rotation, EffectManager.EffectList.TrapDartProjectile);
		TrapDartProjectile trapDart = projectile.GetComponent<TrapDartProjectile> ();

		// LaunchInDirection re-reads the rotation; a reused projectile needs this because its
		// Start does not run again.
		if (trapDart != null)
			trapDart.LaunchInDirection ();
	}

	public void Shoot ()
	{
		this.m_myColorAnim.playAnim ("_attack");
	}
}
