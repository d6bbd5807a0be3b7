/*
 * Title screen logic: the buttons switch to the package list or options scene, and Escape first
 * tries an exit ad, quitting the app only when that call returns false.
 */
using UnityEngine;

public class TitleScene : BaseLogic {

	public TitleScene() {
		ACT_SCENE = SceneList.Title;
	}

	public void BtnPlay() {
		SwitchScene(SceneList.PackageList);
	}
	
	public void BtnOptions() {
		SwitchScene(SceneList.Options);
	}

	// #### INTERN CALLS ####

	public void DebugBtn1() {
	}

	public void DebugBtn2() {
	}

	// #### UNITY CALLS ####

	public override void OnUpdate() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(BaseManager<AdManager>.Instance.closeGameEvent() == false) {
				Application.Quit();
			}
		}
	}
}
