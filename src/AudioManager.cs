/*
 * Plays music and sound effects over a fixed pool of AudioSource channels built by create, which
 * must run before any play or mute call. Channel 0 loops music, and channels 1 up to
 * CGlobals.SOUND_CHANNEL minus one are handed out round-robin to sounds. Clips load lazily from
 * Resources under "Audio/" plus the enum name and are then cached. Sounds requested twice in the
 * same frame are merged through m_lastLaunched, which OnLateUpdate empties. Music fades out in
 * OnUpdate, after which any music requested meanwhile starts. Both mute flags persist in
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : BaseManager<AudioManager> {

	/// <summary>
	/// Each member name must match a clip under Resources/Audio, since getClip loads by
	/// af.ToString().
	/// </summary>
	public enum AudioFile {
		_NONE								= 0,

		MSC_Menu							= 1,
		MSC_NormalMode						= 2,
		MSC_TimeMode						= 3,
		MSC_HardMode						= 4,
		MSC_Broom							= 5,

		SE_Footstep1						= 20,
		SE_Footstep2						= 21,
		SE_PlayerFeltDown					= 22,
		SE_PlayerGotKilled					= 23,
		SE_StatueStep						= 24,

		SE_RoomClear						= 30,
		SE_MenuClick						= 31,

		SE_Fruit0							= 50,
		SE_Fruit1							= 51,
		SE_Fruit2							= 52,
		SE_Fruit3							= 53,
		SE_Fruit4							= 54,
		SE_Fruit5							= 55,
		SE_Fruit6							= 56,
		SE_Fruit7							= 57,
		SE_Fruit8							= 58,

		SE_321								= 60,
		SE_GO								= 61,

		SE_SwitchUse						= 100,

		SE_ItemUsed							= 101,
		SE_Bumper							= 110,

		SE_LaserLaunch						= 120,
		SE_LaserHitWall						= 121,
		SE_LaserHitPlayer					= 122,
	}

	private GameObject m_ChannelParent;

	private bool m_SoundMuted;
	private bool m_MusicMuted;
	
	private AudioSource[] m_listAudios;
	private Dictionary<AudioFile, AudioClip> m_audioClips;
	/// <summary>
	/// Sounds started during the current frame, used by PlaySound to merge repeat requests; cleared
	/// every late update.
	/// </summary>
	private List<AudioPlay> m_lastLaunched;

	/// <summary>
	/// Next sound channel to use; PlaySound keeps it between 1 and SOUND_CHANNEL minus one before
	/// using it.
	/// </summary>
	private int lastChannel;
	private AudioFile m_lastMusic;

	private bool m_fadeOut;
	/// <summary>
	/// Current music level, also the volume playAtAudio applies to channel 0 when no explicit
	/// volume is passed.
	/// </summary>
	private float m_volume;
	private float m_fadeOutMultiplier;

	public bool SoundMuted {
		get {
			return m_SoundMuted;
		}
		set {
			m_SoundMuted = value;
			PlayerPrefs.SetInt("MuteSound", value ? 1 : 0);
		}
	}

	public bool MusicMuted {
		get {
			return m_MusicMuted;
		}
		set {
			m_MusicMuted = value;
			PlayerPrefs.SetInt("MuteMusic", value ? 1 : 0);
			// Only music volume is touched here; muting sound blocks new sounds in PlaySound but
			// leaves sounds already playing alone.
			m_listAudios[0].volume = (m_MusicMuted ? 0 : 1);
		}
	}

	public AudioFile LastMusic {
		get { return m_lastMusic; }
	}

	public void create() {
		if(m_ChannelParent == null) {
			m_ChannelParent = new GameObject ("_Audio");
			m_ChannelParent.AddComponent<AudioListener>();
		}

		m_audioClips = new Dictionary<AudioFile, AudioClip>();

		// Channel count must stay in step with the SOUND_CHANNEL wrap limit in PlaySound.
		m_listAudios = new AudioSource[CGlobals.SOUND_CHANNEL];
		m_lastLaunched = new List<AudioPlay>();
		for(int i = 0; i < m_listAudios.Length; i++) {
			GameObject subChannel = new GameObject();
			subChannel.name = "AudioChannel" + i;
			subChannel.transform.parent = m_ChannelParent.transform;
			subChannel.transform.localPosition = Vector3.zero;

			m_listAudios[i] = subChannel.AddComponent<AudioSource>();
			m_listAudios[i].playOnAwake = false;
		}
		// Only the music channel loops; sound channels play once.
		m_listAudios[0].loop = true;

		SoundMuted = PlayerPrefs.GetInt ("MuteSound", 0) == 1;
		MusicMuted = PlayerPrefs.GetInt ("MuteMusic", 0) == 1;
	}

	public override void OnUpdate() {
		if(m_fadeOut) {
			// When the fade reaches zero, PlayMusic starts whatever was requested during the fade,
			// or plays nothing if m_lastMusic is still the _NONE that FadeOutMusic set.
			if(m_volume <= 0.0f) {
				m_volume = 0.0f;
				m_fadeOut = false;

				m_listAudios[0].volume = 0.0f;

				PlayMusic(m_lastMusic);
			} else {
				m_listAudios[0].volume = m_volume;
				// Example: FadeOutMusic(2) sets the multiplier to 0.5, so volume falls from 1 by
				// 0.5 per second of UnaffectedDeltaTime and reaches 0 after about 2 seconds.
				m_volume -= BaseManager<TimeManager>.Instance.UnaffectedDeltaTime * m_fadeOutMultiplier;
			}
		}
	}

	public override void OnLateUpdate() {
		// clear last update
		m_lastLaunched.Clear();
	}

	// can be called more than once
	public void PlaySound(AudioFile af, float volume = 1.0f) {
		if(SoundMuted) { 
			return;
		}

		if(volume <= 0.0f) {
			return;
		}

		// A repeat of a sound already started this frame only raises that channel to the louder
		// level; requests at 0.4 and 0.7 play once at 0.7.
		int idx = getLastLaunched (af);
		if(idx >= 0) {
			if(m_listAudios[m_lastLaunched[idx].channelID].volume < volume) {
				m_listAudios[m_lastLaunched[idx].channelID].volume = volume;
			}
			return;
		}

		if(lastChannel < 1) { // "0" is reserved for music!
			lastChannel = 1;
		}
		
		// Wraps back to channel 1 after the last one; if SOUND_CHANNEL were 4, sounds would take
		// channels 1, 2, 3, 1, and a reused channel is cut off because playAtAudio stops it first.
		if(lastChannel >= CGlobals.SOUND_CHANNEL) {
			lastChannel = 1;
		}
	
		if(volume > 1.0f) {
			volume = 1.0f;
		}

		m_lastLaunched.Add(new AudioPlay(af, volume, lastChannel));
		playAtAudio(lastChannel, af, volume);
		lastChannel++;
	}

	public void PlayMusic(AudioFile af) {
		m_lastMusic = af;

		// During a fade the request is only remembered in m_lastMusic; OnUpdate plays it when the
		// fade ends.
		if(m_fadeOut) {
			return;
		}
		
		m_volume = 0.0f;

		if(af == AudioFile._NONE) {
			return;
		}
		if(MusicMuted == false) {
			m_volume = 1.0f;
		}

		// When the same clip is already playing on channel 0 it is not restarted, so the track
		// keeps its position and only its volume is reset.
		if(isAlreadyPlayed (0, af) == false) {
			// Passing -1 selects the m_volume branch in playAtAudio, which is 1, or 0 when music
			// is muted.
			playAtAudio(0, af, -1.0f);
		} else {
			m_listAudios[0].volume = m_volume;
		}
	}

	public void FadeOutMusic(float seconds) {
		// m_volume is 0 when music is muted or nothing has started, so there is nothing to fade.
		if(m_fadeOut == true || m_volume == 0.0f) {
			return;
		}

		if(MusicMuted) {
			StopMusic();
			return;
		}

		m_lastMusic = AudioFile._NONE;
		m_fadeOut = true;
		m_volume = 1.0f;
		// A seconds value of 0 gives an infinite multiplier, so the fade ends within two updates.
		m_fadeOutMultiplier = 1.0f / seconds;
	}

	public void StopMusic() {
		m_lastMusic = AudioFile._NONE;
		m_listAudios[0].Stop();
	}

	private void playAtAudio(int channel, AudioFile af, float volume) {
		AudioClip clip = getClip(af);
		if(clip == null) {
			return;
		}
		
		m_listAudios[channel].Stop ();
		m_listAudios[channel].clip = clip;

		// direct volume set
		if(volume >= 0.0f && volume <= 1.0f) {
			m_listAudios[channel].volume = volume;

			// needs to be faded / the only use-case for music (0 <= volume <= 1)
		} else {
			m_listAudios[channel].volume = m_volume;
		}
		
		m_listAudios[channel].Play ();
	}

	private int getLastLaunched(AudioFile af) {
		if(af == AudioFile._NONE) {
			return -1;
		}

		for(int i = 0; i < m_lastLaunched.Count; i++) {
			if(m_lastLaunched[i].audioFile == af) {
				return i;
			}
		}
		
		return -1;
	}

	private bool isAlreadyPlayed(int channel, AudioFile af) {
		if(af == AudioFile._NONE) {
			return true;
		}

		AudioClip clip = getClip(af);
		if(clip == null) {
			return false;
		}
		
		// Requires both the same clip and isPlaying, so a stopped track with the same clip is
		// started again.
		return (m_listAudios[channel].clip == clip) && m_listAudios[channel].isPlaying;
	}

	private AudioClip getClip(AudioFile af) {
		// A missing clip is never cached, so each later request calls Resources.Load again and
		// logs another error.
		if(m_audioClips.ContainsKey(af)) {
			return m_audioClips[af];
		}

		AudioClip clip = Resources.Load<AudioClip>("Audio/" + af.ToString ());
		if (clip == null) {
			Debug.LogError("AudioClip " + af.ToString() + " not found");
			return null;
		}

		m_audioClips.Add(af, clip);
		return clip;
	}

	private struct AudioPlay {
		public AudioFile audioFile;
		public float volume;
		public int channelID;

		public AudioPlay(AudioFile af, float vol, int cid) {
			audioFile = af;
			volume = vol;
			channelID = cid;
		}
	}
}
