/*
 * Recursively enables or disables the RainbowColoredText, UIButton and Collider components on
 * every descendant of this object, not on the object itself, and ignores calls that repeat the
 * last state.
 */
using UnityEngine;

public class Activation : MonoBehaviour
{
	private bool lastState;
	public bool activOnStartUp = true;

	void Start() {
		// Seeded with the opposite value so that the first Activate call passes the repeat check
		// and actually applies the startup state.
		lastState = !activOnStartUp;
		Activate(activOnStartUp);
	}

	public void Activate(bool status) {
		if(lastState == status)
			return;
		lastState = status;
		Activate(this.gameObject.transform, status);
	}

	void Activate(Transform parent, bool status) {
		for(int i=0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);

			RainbowColoredText rainbowText = child.GetComponent<RainbowColoredText>();
			if(rainbowText != null)
				rainbowText.enabled = status;

			UIButton button = child.GetComponent<UIButton>();
			if(button != null)
				button.isEnabled = status;

			Collider childCollider = child.GetComponent<Collider>();
			if(childCollider != null)
				childCollider.enabled = status;

			Activate(child, status);
		}
	}
}
