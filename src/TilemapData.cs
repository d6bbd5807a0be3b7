/*
 * Holds per-map flags, start music and start position. In the editor it draws a yellow two-unit
 * cross at StartPosition, at z -10.
 */
using UnityEngine;

public class TilemapData : MonoBehaviour{
    public bool IsTutorial;
    public bool IsLastLevel;
	public Vector2 StartPosition = Vector2.zero;

    public AudioManager.AudioFile StartupMusic;
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine((Vector3)StartPosition+new Vector3(-1,0,-10), (Vector3)StartPosition+new Vector3(1,0,-10));
		Gizmos.DrawLine((Vector3)StartPosition+new Vector3(0,-1,-10), (Vector3)StartPosition+new Vector3(0,1,-10));
	}
}
