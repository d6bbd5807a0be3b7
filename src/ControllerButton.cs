/*
 * A touch button that reports its fixed Direction and needs no exact hit position.
 */
using UnityEngine;

public class ControllerButton : MonoBehaviour 
{
	public Vector2 Direction;

	/**
	 * Methods
	 */ 
	public virtual bool needPerfectHit()
	{
		return false;
	}

	public virtual Vector2 getDirection(Vector2 clickPosition)
	{
		return Direction;
	}
}
