/*
 * Registers one wind particle source with RoomManager at Start, at its position plus
 * PositionOffset, with the given Speed.
 */
using UnityEngine;

public class TrapWindParticle : MonoBehaviour
{
	public Vector2 Speed = Vector2.zero;
	public Vector2 PositionOffset = Vector2.zero;

	public void Start ()
	{
		BaseManager<RoomManager>.Instance.addWindParticle((Vector2)base.transform.position + this.PositionOffset, this.Speed);
	}
}
