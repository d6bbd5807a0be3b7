/*
 * Scales the object uniformly so that its measured bounds width becomes XMaxSize percent of the
 * screen width, once in Awake and again every FixedUpdate unless calulateStartOnly is set.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {
	public bool scaleDownOnly = false;
	public bool calulateStartOnly = false;

	public float XMaxSize = 10;

	private void Awake()
	{
		Calculate();
	}

	private void FixedUpdate()
	{
		if(!calulateStartOnly)
			Calculate();
	}

	public void Calculate()
	{
		Rect rect = PreviewScreenUtil.getObjectBounds(gameObject);
		
		// A 1080-pixel screen and XMaxSize 10 give a target width of 108.
		float targetWidth = (Screen.width / 100f * XMaxSize);
		
		if(rect.width < targetWidth && scaleDownOnly)
			return;

		float scaleFactor = targetWidth / rect.width;

		transform.localScale = transform.localScale * scaleFactor;
	}
}
