// Stand-in for the NGUI plug-in: widgets hold their values (text, spriteName, colour, size,
// isEnabled, value); UIButton.current and UIInput.current are set by whoever clicks or types.
// Nothing is drawn.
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

/// <summary>No renderer, so a ray from the screen hits no widget.</summary>
public static class UICamera
{
	public static bool Raycast(Vector3 inPos, out RaycastHit hit)
	{
		hit = new RaycastHit();
		return false;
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
