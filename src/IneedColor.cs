/*
 * Registers its sprite with the room manager for recoloring, then removes this component.
 */
using UnityEngine;

public class IneedColor : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	 tk2dSprite sprite = GetComponent<tk2dSprite>();
		
		RoomManager.Instance.addColorizeObject(sprite);
		
		Destroy(this);
	}
}
