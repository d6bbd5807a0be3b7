// Stand-in for Stan's Assets' PreviewScreenUtil: with nothing rendered, an object's bounds are its
// scale in pixels at a hundred pixels per unit.
using UnityEngine;

public static class PreviewScreenUtil
{
	public static Rect getObjectBounds(GameObject go)
	{
		Vector3 scale = go.transform.localScale;
		return new Rect(0f, 0f, scale.x * 100f, scale.y * 100f);
	}
}
