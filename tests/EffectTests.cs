/*
 * Checks EffectManager's pool: an effect spawned at the camera takes the camera's x and y with the
 * given z, and one spawned at a point sits there with z zero. A finished effect is turned off and
 * handed out again for the next request of its kind, with its position and sprite alpha restored.
 * Reset turns off the effects still on.
 */
using UnityEngine;
using Xunit;
using EL = EffectManager.EffectList;

public class EffectTests : GameTest
{
	[Fact]
	public void EffectsArePooledHandedBackAndReset()
	{
		BaseManager<CameraManager>.Instance.create();
		EffectManager effects = BaseManager<EffectManager>.Instance;
		BaseManager<CameraManager>.Instance.moveTo(new Vector2(10, 20));

		GameObject text = effects.SpawnEffectAtCamera(new Vector3(0, 0, -5), EL.Text_321GO);
		Assert.Equal(new Vector3(10, 20, -5), text.transform.position);
		Assert.NotNull(text.GetComponent<TextAnnouncementEffect>());

		GameObject hit = effects.SpawnEffectAt(new Vector2(3, 4), EL.Char0_DieHit);
		Assert.Equal(new Vector3(3, 4, 0), hit.transform.position);
		// Thirty frames of the default 0.1 s are three seconds, after which the hit effect must
		// already be back in the pool.
		Frames(30);
		Assert.False(hit.activeSelf);

		GameObject again = effects.SpawnEffectAt(new Vector2(5, 6), EL.Char0_DieHit);
		Assert.Same(hit, again);
		Assert.True(again.activeSelf);
		Assert.Equal(new Vector3(5, 6, 0), again.transform.position);
		Assert.Equal(1f, again.GetComponent<tk2dSprite>().color.a);

		// A first spawn of a fall plays its clip by itself and hands itself back when it completes.
		GameObject fall = effects.SpawnEffectAt(Vector3.zero, EL.Char1_DieFall);
		Assert.NotSame(hit, fall);
		Frames(1);
		Assert.False(fall.activeSelf);
		effects.Reset();
		Assert.False(text.activeSelf || again.activeSelf);
	}
}
