/*
 * Plays the chosen AudioFile at full volume when OnClick is called.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
	public AudioManager.AudioFile AudioFile;

	public void OnClick ()
	{
		BaseManager<AudioManager>.Instance.PlaySound (AudioFile, 1.0f);
	}
}
