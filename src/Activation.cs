using UnityEngine;

public class Activation : MonoBehaviour
{
	private bool lastState;
	public bool activOnStartUp = true;

	void Start() {
		// Starting from the opposite state ensures the same-state check never skips the first
		// Activate call.
		lastState = !activOnStartUp;
		Activate(activOnStartUp);
	}

	public void Activate(bool status) {
		if(lastState == status)
			return;
		lastState = status;
		Activate(this.gameObject.transform, status);
	}

	/// <summary>
	/// Only children and deeper descendants are switched. The parent's own components stay
	/// untouched.
	/// </summary>
	void Activate(Transform parent, bool status) {
		for(int i=0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);

			RainbowColoredText s1 = child.GetComponent<RainbowColoredText>();
			if(s1 != null)
				s1.enabled = status;

			UIButton s2 = child.GetComponent<UIButton>();
			if(s2 != null)
				s2.isEnabled = status;

			Collider s3 = child.GetComponent<Collider>();
			if(s3 != null)
				s3.enabled = status;

			Activate(child, status);
		}
	}
}
