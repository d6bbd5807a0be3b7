/*
 * Base for per-scene logic components, driven by message names such as OnStart, OnParam and
 * OnStateActivation that GameScene sends to the scene root. Update forwards to OnUpdate only after
 * OnStart has set _isLoaded, and OnDestroy clears that flag again. SwitchingScene and TitleScene
 * set ACT_SCENE in their constructors. Every helper here passes ACT_SCENE to SceneManager to name
 * the owning scene. SwitchScene either routes through the Switching scene or replaces the current
 * scene directly.
 */
using System.IO;
using UnityEngine;

public abstract class BaseLogic : MonoBehaviour {
	
	public bool DebugOn;

	protected BaseLogic() {
	}

	// #### PUBLIC CALLS ####
	
	public void ActivateMe() {
		BaseManager<SceneManager>.Instance.activateScene(ACT_SCENE);
	}
	
	public void DeactivateMe() {
		BaseManager<SceneManager>.Instance.deactivateScene(ACT_SCENE);
	}

	protected bool OwnState {
		get { return _ownState; }
	}

	// #### CLEARED UNITY CALLS ####

	public virtual void OnStart() {
		if(DebugOn) {
			CDebug.Log("OnStart", ACT_SCENE.ToString());
		}
		// Until this flag is set Update skips OnUpdate, so overrides must call base.OnStart.
		_isLoaded = true;
	}
	
	public virtual void OnDestroy() {
		if(DebugOn) {
			CDebug.Log("OnDestroy", ACT_SCENE.ToString());
		}
		_isLoaded = false;
	}

	public virtual void OnParam(SceneParam param) {
		if(DebugOn) {
			CDebug.Log("OnParam (string " + (param != null ? param.message : "_null_") + ")", ACT_SCENE.ToString());
		}
		// Stored so subclasses can read the parameter after start; null is stored as is.
		ACT_PARAMS = param;
	}
	
	public virtual void OnResult(SceneResult result) {
		if(DebugOn) {
			CDebug.Log("OnResult (string " + (result != null ? result.message : "_null_") + ")", ACT_SCENE.ToString());
		}
	}

	public virtual void OnStateActivation() {
		if(DebugOn) {
			CDebug.Log("OnStateActivation", ACT_SCENE.ToString());
		}
		_ownState = true;
	}

	public virtual void OnStateDeactivation() {
		if(DebugOn) {
			CDebug.Log("OnStateDeactivation", ACT_SCENE.ToString());
		}
		_ownState = false;
	}

	public void OnEventRaisedIntern(string value) {
		if(DebugOn) {
			CDebug.Log("OnEventRaised (" + value + ")", ACT_SCENE.ToString());
		}
	}
	
	public void OnAnswerIntern(BelvaLioNetworkManager.NetworkResult result) {
		if(DebugOn) {
			CDebug.Log("OnAnswer (Action: " + result.Action + ")", ACT_SCENE.ToString());
		}
		// Unpacks the network result so subclasses can override OnAnswer with just the action and
		// the stream.
		OnAnswer(result.Action, result.ms);
	}
	
	public void OnAnswerErrorIntern(BelvaLioNetworkManager.NetworkResult result) {
		if(DebugOn) {
			CDebug.LogError("OnAnswerError (Action: " + result.Action + ")", ACT_SCENE.ToString());
		}
		OnAnswerError(result.Action);
	}

	public virtual void OnLoggedOut() {
		if(DebugOn) {
			CDebug.Log("OnLoggedOut", ACT_SCENE.ToString());
		}
	}

	public virtual void OnAnswer(string action, MemoryStream ms) {
	}

	public virtual void OnAnswerError(string action) {
	}

	public void Update() {
		if(_isLoaded == false) {
			return; // early-out here if forgot sth. (pars, etc.)
		}

		OnUpdate(); // delegate to main logic

	}

	public virtual void OnUpdate() {
	}
	
	public virtual void OnSwitched() {
	}

	public void SwitchScene(SceneList targetScene) {
		SwitchScene(targetScene, null);
	}
	
	public void SwitchScene(SceneList targetScene, SceneParam param) {
		// With the effect on, the Switching scene is given the current scene, the target and
		// param, and it does the removal and load itself; otherwise the current scene is dropped
		// and the target added at once.
		if(CGlobals.SWITCHING_EFFECT) {
			BaseManager<SceneManager>.Instance.AddScene(SceneList.Switching, true, new SwitchingParam(ACT_SCENE, targetScene, param));
		} else {
			BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
			BaseManager<SceneManager>.Instance.AddScene(targetScene, false, param);
		}
	}

	// #### HIDDEN VARIABLES ####

	protected SceneList ACT_SCENE;
	protected SceneParam ACT_PARAMS;
	private bool _isLoaded;
	private bool _ownState;
}
