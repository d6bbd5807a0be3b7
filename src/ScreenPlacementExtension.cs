/*
 * Extension methods that move a GameObject or Transform to one of nine screen anchors, optionally
 * inset by a pixel offset and projected through a chosen camera. Every public overload forwards to
 * DoScreenPlacement, filling in Vector2.zero for a missing offset and Camera.main for a missing
 * camera. DoScreenPlacement builds a screen point for the anchor, converts it to world space with
 * the camera, and assigns the result to the object's position.
 */
using UnityEngine;

/// <summary>
/// Extension to simplify the placement of objects.
/// </summary>
public static class ScreenPlacementExtension
{
#region GameObject Extensions
	public static void ScreenPlacement(this GameObject target, ScreenPosition position)
	{
		// Relies on a camera tagged MainCamera being present, since Camera.main supplies the
		// projection in this overload.
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}

	public static void ScreenPlacement(this GameObject target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
#endregion

#region Transform Extensions
	public static void ScreenPlacement(this Transform target, ScreenPosition position)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, Vector2.zero, renderingCamera);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, Camera.main);
	}
	
	public static void ScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
		DoScreenPlacement(target.transform, position, pixelsFromEdge, renderingCamera);
	}
#endregion
	
	private static void DoScreenPlacement(this Transform target, ScreenPosition position, Vector2 pixelsFromEdge, Camera renderingCamera)
	{
        // If position matches none of the nine cases this stays at the world origin, and the
        // target is moved there.
        Vector3 newPosition = Vector3.zero;
        // ScreenToWorldPoint takes z as distance from the camera, so this is the camera-to-target
        // gap; a camera at z -10 and a target at 0 give 10, keeping the object's z for a camera
        // facing along +z.
        float zPos = -renderingCamera.transform.position.z + target.position.z;

        switch (position)
        {
            case ScreenPosition.UpperLeft:
                // Edge offsets push inward: x is added from the left or subtracted from the right,
                // and y is subtracted from the top because screen y grows upward from the bottom.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.UpperMiddle:
                // Screen.width / 2 is integer division, so a 1081-pixel width gives a centre of
                // 540; on the middle column a positive x moves the point right.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.UpperRight:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.Left:
                // On the middle row a positive y moves the point down, since it is subtracted from
                // half the height, the same direction as on the top row.
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.Middle:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.Right:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, Screen.height / 2 - pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.LowerLeft:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(pixelsFromEdge.x, pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.LowerMiddle:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2 + pixelsFromEdge.x, pixelsFromEdge.y, zPos));
                break;

            case ScreenPosition.LowerRight:
                newPosition = renderingCamera.ScreenToWorldPoint(new Vector3(Screen.width - pixelsFromEdge.x, pixelsFromEdge.y, zPos));
                break;
        }
		
		// Apply the new position
		target.transform.position = newPosition;
	}
}
