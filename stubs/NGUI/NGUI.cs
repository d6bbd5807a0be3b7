// Stand-in for the NGUI plug-in: widgets hold their values (text, spriteName, colour, size,
// isEnabled, value); UIButton.current and UIInput.current are set by whoever clicks or types.
// Nothing is drawn; UICamera.Raycast finds the widget under a screen point from the layout, the UI
// laid out in screen pixels as NGUI's pixel-perfect root does.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.white;
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public string value = string.Empty;
}

/// <summary>Lays out nothing: the children keep their places.</summary>
public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
	}
}

public class UIDragDropItem : MonoBehaviour
{
	protected virtual void OnDragDropRelease(GameObject surface)
	{
	}
}

public static class UICamera
{
	/// <summary>
	/// The UI is laid out in screen pixels with its origin at the screen's centre, as NGUI's
	/// pixel-perfect root does. The hit is the topmost (lowest z, nearest the camera) active object
	/// with an enabled collider and a widget whose rectangle, centred on its transform, holds the
	/// point; hit.point is the point in world coordinates.
	/// </summary>
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		foreach (GameObject go in World.Objects)
		{
			UIWidget widget = go.GetComponent<UIWidget>();
			Collider collider = go.GetComponent<Collider>();
			if (widget == null || collider == null || !collider.enabled || !go.activeInHierarchy)
				continue;
			if (hit.collider != null && go.transform.position.z >= hit.point.z)
				continue;
			Vector3 point = new Vector3(inPos.x - Screen.width / 2f, inPos.y - Screen.height / 2f, go.transform.position.z);
			Vector3 local = go.transform.InverseTransformPoint(point);
			if (Mathf.Abs(local.x) <= widget.width / 2f && Mathf.Abs(local.y) <= widget.height / 2f)
			{
				hit.collider = collider;
				hit.point = point;
			}
		}
		return hit.collider != null;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public void CenterOn(Transform target)
	{
	}
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	public Transform cachedTransform { get { return transform; } }
}

public class UIScrollView : MonoBehaviour
{
	public bool canMoveHorizontally = true;
	public bool canMoveVertically = true;

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
	}

	public bool RestrictWithinBounds(bool instant)
	{
		return false;
	}
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null)
				return c;
		}
		return null;
	}
}

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		Debug.Log(string.Join(", ", objs));
	}
}

public class TweenColor : MonoBehaviour
{
}

/// <summary>Holds its frame settings; there are no frames to play.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = string.Empty;

	public void Reset()
	{
	}
}
