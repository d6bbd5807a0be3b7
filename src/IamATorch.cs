/*
 * Hands its sprite animator to the room manager's torch list, then removes this component.
 */
using UnityEngine;

public class IamATorch : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		
		RoomManager.Instance.addTorch(anim);
		
		Destroy(this);
	}
}
