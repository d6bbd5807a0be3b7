/*
 * Lets the player choose English or German for Localization and shows a checkmark beside the
 * active language; on leaving, the game is saved once, only if a choice was made.
 */
using UnityEngine;

public class LanguageScene : BaseLogic
{
	public GameObject GOCheckmarkEN;
	public GameObject GOCheckmarkDE;

	private bool m_hasChanged;

	public LanguageScene()
	{
		ACT_SCENE = SceneList.Language;
		m_hasChanged = false;
	}

	public override void OnStart()
	{
		base.OnStart();
		refreshUI();
	}

	public void BtnBack()
	{
		// Saving waits until BtnBack, so several switches cause a single write.
		if (m_hasChanged)
			BaseManager<GameManager>.Instance.SaveGame();
		SwitchScene(SceneList.Options);
	}
	
	public void BtnEN()
	{
		Localization.language = "English";
		m_hasChanged = true;
		CUtils.ResetCultureInfo();
		refreshUI();
	}

	public void BtnDE()
	{
		Localization.language = "German";
		m_hasChanged = true;
		CUtils.ResetCultureInfo();
		refreshUI();
	}

	private void refreshUI()
	{
		GOCheckmarkEN.SetActive(Localization.language == "English");
		GOCheckmarkDE.SetActive(Localization.language == "German");
	}
}
