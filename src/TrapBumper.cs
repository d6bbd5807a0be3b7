/*
 * Pushes the player away when they hit this object's box collider. It plays the bumper sound, sets
 * a forced movement of PushAcceleration along the direction from the collider centre to the
 * player, and plays the "_bump" colour animation.
 */
using UnityEngine;

public class TrapBumper : MonoBehaviour
{
	private Transform m_myTransform;
	private BoxCollider2D m_myCollider;
	private IneedColorAnim m_cAnim;

	public float PushAcceleration = 30.0f;

	public void Awake()
	{
		this.m_myTransform = base.transform;
		this.m_myCollider = (BoxCollider2D)base.GetComponent<Collider2D>();
	}

	public void Start()
	{
		this.m_cAnim = base.GetComponent<IneedColorAnim>();
	}
    public void OnCollisionEnter2D(Collision2D coll)
    {
		if (coll.transform.tag == "Player")
		{
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Bumper, 1.0f);

			Vector2 pushDirection = ((Vector2)coll.transform.position - (Vector2)this.m_myTransform.position - this.m_myCollider.offset).normalized;

			PlayerMovement player = coll.transform.GetComponent<PlayerMovement>();
			player.setForcedMovement(this.PushAcceleration * pushDirection);
			this.m_cAnim.playAnim("_bump");
		}
    }
}
