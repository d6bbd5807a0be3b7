/*
 * Options screen that toggles music and sound through the AudioManager and links to other settings
 * screens. OnStart syncs the on and off objects with the current audio state, and the toggle
 * buttons set m_hasChanged so BtnBack saves the game only when a setting was touched.
 */
using System;

using UnityEngine;

public class OptionsScene : BaseLogic
{
	public UIButton btnControls;
	
	public GameObject objMusicOn;
	public GameObject objMusicOff;
	
	public GameObject objSoundOn;
	public GameObject objSoundOff;
	
	/// <summary>
	/// True once any music or sound button was pressed during this visit.
	/// </summary>
	private bool m_hasChanged;
	
	#region Init

	public OptionsScene()
	{
		ACT_SCENE = SceneList.Options;
	}
	
	public override void OnStart()
	{
		base.OnStart();
		
		muteMusic(BaseManager<AudioManager>.Instance.MusicMuted);
		muteSound(BaseManager<AudioManager>.Instance.SoundMuted);
		
		// Controls can only be opened on mobile.
		btnControls.isEnabled = CGlobals.IsMobile;
	}
	
	#endregion
	#region Functions

	public void BtnBack()
	{
		if (m_hasChanged)
		{
			BaseManager<GameManager>.Instance.SaveGame();
		}
		
		SwitchScene(SceneList.Title);
	}

	public void BtnControls()
	{
		SwitchScene(SceneList.Controls);
	}
	
	public void BtnLanguage()
	{
		SwitchScene(SceneList.Language);
	}	
	
	
	public void BtnProgress()
	{
		SwitchScene(SceneList.Progress);
	}	

	
	public void BtnAbout()
	{
		SwitchScene(SceneList.About);
	}

	public void BtnTurnMusicOn()
	{
		m_hasChanged = true;
		
		muteMusic(false);
	}
	
	public void BtnTurnMusicOff()
	{
		m_hasChanged = true;
		
		muteMusic(true);
	}
	
	private void muteMusic(bool newValue)
	{
		// Writes the value, then shows the on or off object from the value read back from the
		// AudioManager.
		BaseManager<AudioManager>.Instance.MusicMuted = newValue;
		
		objMusicOn.SetActive(!BaseManager<AudioManager>.Instance.MusicMuted);
		objMusicOff.SetActive(BaseManager<AudioManager>.Instance.MusicMuted);
	}
	
	public void BtnTurnSoundOn()
	{
		m_hasChanged = true;
		
		muteSound(false);
	}
	
	public void BtnTurnSoundOff()
	{
		m_hasChanged = true;
		
		muteSound(true);
	}
	
	private void muteSound(bool newValue)
	{
		BaseManager<AudioManager>.Instance.SoundMuted = newValue;
		
		objSoundOn.SetActive(!BaseManager<AudioManager>.Instance.SoundMuted);
		objSoundOff.SetActive(BaseManager<AudioManager>.Instance.SoundMuted);
	}

	#endregion
}
