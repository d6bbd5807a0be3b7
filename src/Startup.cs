/*
 * Boots the game once: launches the scene manager, keeps the screen awake, caps the frame rate at
 * 60, queues the first three scenes and then removes this component.
 */
using UnityEngine;

public class Startup : MonoBehaviour {
	
	public void Awake() {

		BaseManager<SceneManager>.Instance.launch();

		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 60;
			
		BaseManager<SceneManager>.Instance.AddScene(SceneList.MainCamera);
		BaseManager<SceneManager>.Instance.AddScene(SceneList.Background);
		BaseManager<SceneManager>.Instance.AddScene(SceneList.Loading);
		
		Destroy(this);
	}
}
