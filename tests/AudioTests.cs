/*
 * Drives AudioManager through the sixteen AudioSources under the _Audio object: music loops on the
 * first one, and effects take the other fifteen in turn. A repeated effect within one frame keeps
 * the louder volume. Muting silences music and blocks new effects, and music asked for during a
 * fade-out waits for the fade to end.
 */
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
	[Fact]
	public void MusicHasItsChannelAndEffectsTakeTheOtherFifteenInTurn()
	{
		StartGame();
		AudioManager audio = BaseManager<AudioManager>.Instance;
		AudioSource[] channels = GameObject.Find("_Audio").GetComponentsInChildren<AudioSource>();
		Assert.Equal(16, channels.Length);
		audio.PlayMusic(AudioManager.AudioFile.MSC_Menu);
		Assert.True(channels[0].isPlaying && channels[0].loop);
		Assert.Equal("MSC_Menu", channels[0].clip.name);

		// The same effect twice in a frame plays once, at the louder volume.
		audio.PlaySound(AudioManager.AudioFile.SE_Bumper, 0.3f);
		audio.PlaySound(AudioManager.AudioFile.SE_Bumper, 0.8f);
		Assert.Equal(0.8f, channels[1].volume);
		Assert.Null(channels[2].clip);
		Frames(1);
		// With the bumper on channel 1, these nine effects and the six below make fifteen: they
		// fill channels 2 to 15, and the fifteenth wraps round to channel 1, skipping music
		// channel 0.
		for (int i = 0; i <= 8; i++)
			audio.PlaySound((AudioManager.AudioFile)(50 + i), 1f);
		foreach (AudioManager.AudioFile af in new[] { AudioManager.AudioFile.SE_321, AudioManager.AudioFile.SE_GO,
			AudioManager.AudioFile.SE_SwitchUse, AudioManager.AudioFile.SE_ItemUsed, AudioManager.AudioFile.SE_LaserLaunch,
			AudioManager.AudioFile.SE_LaserHitWall })
			audio.PlaySound(af, 1f);
		Assert.Equal("SE_LaserHitWall", channels[1].clip.name);
		Assert.Equal("SE_Fruit0", channels[2].clip.name);
		Assert.Equal("SE_LaserLaunch", channels[15].clip.name);
		Assert.Equal("MSC_Menu", channels[0].clip.name);

		// Mute: music silent, effects not started.
		audio.MusicMuted = true;
		audio.SoundMuted = true;
		Assert.Equal(0f, channels[0].volume);
		Assert.Equal(1, PlayerPrefs.GetInt("MuteMusic", 0));
		audio.PlaySound(AudioManager.AudioFile.SE_RoomClear, 1f);
		// Channel 2 was next in turn, so its unchanged clip shows that the muted effect took no
		// channel.
		Assert.Equal("SE_Fruit0", channels[2].clip.name);

		// Fading out over half a second, then the music asked for meanwhile starts.
		audio.MusicMuted = false;
		audio.PlayMusic(AudioManager.AudioFile.MSC_Menu);
		audio.FadeOutMusic(0.5f);
		Frames(3);
		// Three frames into the half-second fade, the volume has only dropped to 0.6, so the fade
		// lowers it gradually.
		Assert.Equal(0.6f, channels[0].volume, 3);
		audio.PlayMusic(AudioManager.AudioFile.MSC_TimeMode);
		Assert.Equal("MSC_Menu", channels[0].clip.name);
		Frames(5);
		Assert.Equal("MSC_TimeMode", channels[0].clip.name);
		Assert.Equal(1f, channels[0].volume);
	}
}
