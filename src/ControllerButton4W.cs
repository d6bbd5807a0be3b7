/*
 * A four-way pad that returns the dominant axis of the touch point.
 */
using UnityEngine;

public class ControllerButton4W : ControllerButton 
{
	/**
	 * Methods
	 */ 
	public override bool needPerfectHit()
	{
		return true;
	}

	public override Vector2 getDirection(Vector2 clickPosition)
	{
		// Near the centre (length under 0.1) there is no direction. For example, (0.6, -0.3) gives
		// (1, 0).
		if (clickPosition.magnitude < 0.1f)
		{
			return Vector2.zero;
		}

		if (Mathf.Abs(clickPosition.x) > Mathf.Abs(clickPosition.y))
		{
			return new Vector2(Mathf.Sign(clickPosition.x), 0);
		}

		return new Vector2(0, Mathf.Sign(clickPosition.y));
	}
}
