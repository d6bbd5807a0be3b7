/*
 * Tracks one additively loaded Unity scene. The constructor starts the load, and
 * checkForGameObject is then called until the root object named "Scn" plus the scene name exists.
 * At that point it sends OnStart, sends OnParam if a parameter was given, and applies the pending
 * active state. setState toggles the root's Activation component and notifies the scene logic.
 */
using UnityEngine;

public class GameScene {

	public GameObject _scene;
	private Activation _cacheActivation;
	
	private Transform _myTransform;
	
	public SceneList _name;
	private int id_X;
	private bool isActiv;
	private float depth;
	private SceneParam _param;

	public GameScene(SceneList scene, SceneParam param) {
		Application.LoadLevelAdditive(scene.ToString());
		
		if(scene != SceneList.Switching && scene != SceneList.Ingame) {
			BaseManager<TrackingManager>.Instance.Tracking_SendScene(scene.ToString());
		}
		
		_name = scene;
		isActiv = true;
		_param = param;
	}

	public void setState(bool state) {
		isActiv = state;
		// Before the root is found only isActiv is stored, and checkForGameObject applies it
		// later.
		if(_cacheActivation != null) {
			_cacheActivation.Activate(state);
			
			if(state == true) {
				_scene.SendMessage("OnStateActivation", SendMessageOptions.DontRequireReceiver);
			} else {
				_scene.SendMessage("OnStateDeactivation", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public bool checkForGameObject() {
		_scene = GameObject.Find("Scn" + _name.ToString());
		if(_scene == null) {
			return false;
		}
		_cacheActivation = _scene.GetComponent<Activation>();
		
		_myTransform = _scene.transform;
		
		_scene.SendMessage("OnStart", null, SendMessageOptions.DontRequireReceiver);
		
		if(_param != null) {
			_scene.SendMessage("OnParam", _param, SendMessageOptions.DontRequireReceiver);
		}
		
		setState(isActiv);
		muteSceneCamera();
		
		return true;
	}
	
	public void muteSceneCamera() {
		Camera attCamera = _scene.GetComponentInChildren<Camera>();
		
		// Only a child camera named exactly "Camera" is silenced, by not clearing the screen and
		// rendering no layers.
		if(_myTransform != null && attCamera != null && attCamera.name == "Camera") {
			attCamera.clearFlags = CameraClearFlags.Nothing;
			attCamera.cullingMask = 0;
		}
	}
}
