/*
 * Moves a reusable dart in a straight line, checks ahead for walls and kills the player on
 * contact. LaunchInDirection sets the direction from the current rotation and rearms the dart;
 * Start calls it for a new object and the spawner calls it for a reused one. A wall hit or
 * touching the player spawns the destroy effect and hands the dart back through EffectManager, and
 * m_notAvailable blocks any further action until the next launch.
 */
using UnityEngine;

public class TrapDartProjectile : BaseEffectReseter
{
	public float Speed = 7.0f;
	public float LengthFactor = 0.8f;
	public float ImmuneToWall = 0.5f;

	private Transform m_myTransform;
	private Rigidbody2D m_myRigidbody;
	private Vector2 m_direction;
	private float m_immuneToWall;
	private bool m_notAvailable = false;

	private void Awake ()
	{
		this.m_myTransform = base.transform;
		this.m_myRigidbody = base.GetComponent<Rigidbody2D> ();

		this.m_immuneToWall = this.ImmuneToWall;
		this.m_notAvailable = false;
	}

	protected override void Start()
	{
		base.Start();

		this.LaunchInDirection();
	}

	public void LaunchInDirection ()
	{
		this.m_direction = this.m_myTransform.rotation * Vector3.down;

		// Rounding snaps each component to -1, 0 or 1. A 90° z rotation gives (1, 0). At 45° the
		// result is (1, -1), which is not normalised, so diagonal darts cover about 1.41 times
		// Speed per second.
		this.m_direction = new Vector2(Mathf.RoundToInt(this.m_direction.x), Mathf.RoundToInt(this.m_direction.y));

		this.m_immuneToWall = this.ImmuneToWall;
		this.m_notAvailable = false;
	}

	private void FixedUpdate ()
	{
		// Nothing moves while RoomManager is inactive.
		if (this.m_notAvailable || !BaseManager<RoomManager>.Instance.Active)
			return;

		// The step uses TimeManager's scaled DeltaTime, not the physics timestep.
		this.m_myRigidbody.MovePosition(new Vector2(this.m_myTransform.position.x + this.m_direction.x * this.Speed * BaseManager<TimeManager>.Instance.DeltaTime,
			this.m_myTransform.position.y + this.m_direction.y * this.Speed * BaseManager<TimeManager>.Instance.DeltaTime));

		// No wall check runs until ImmuneToWall seconds have passed, so walls touched at launch do
		// not stop the dart.
		if (this.m_immuneToWall > 0f)
			this.m_immuneToWall -= BaseManager<TimeManager>.Instance.DeltaTime;
		else
		{
			bool addx = (this.m_direction.x != 0);
			bool plusx = (this.m_direction.x > 0);

			bool addy = (this.m_direction.y != 0);
			bool plusy = (this.m_direction.y > 0);

			// The ray starts LengthFactor ahead of the centre on each moving axis; with the
			// default, direction (0, -1) gives a tipOffset of (0, -0.8).
			Vector2 tipOffset = new Vector2(this.LengthFactor * (addx ? (plusx ? 1.0f : -1.0f) : 0.0f), this.LengthFactor * (addy ? (plusy ? 1.0f : -1.0f) : 0.0f));
			// Ray length equals this step's travel so a wall is found before the dart passes it;
			// the collision mask (1) is layer 0 only.
			RaycastHit2D hit = Physics2D.Raycast(tipOffset + (Vector2)this.m_myTransform.position, this.m_direction, this.Speed * BaseManager<TimeManager>.Instance.DeltaTime, CGlobals.LAYER_COLLISION);
			if (hit.collider != null)
			{
				BaseManager<EffectManager>.Instance.SpawnEffectAt(hit.point, EffectManager.EffectList.TrapDartProjectile_Destroy);
				BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitWall, BaseManager<PlayerManager>.Instance.calcSoundVolume(hit.point));
				BaseManager<EffectManager>.Instance.DestroyMe(this);
				// Set after DestroyMe so that later FixedUpdate or trigger calls do nothing until
				// LaunchInDirection clears the flag.
				this.m_notAvailable = true;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D coll)
	{
		if (this.m_notAvailable)
			return;

		if (coll.tag == "Player")
		{
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_LaserHitPlayer, 1.0f);
			// The kill goes through PlayerManager's player, not a component on the collider.
			BaseManager<PlayerManager>.Instance.thePlayer.Die(PlayerMovement.DieType.ByLaser);
			BaseManager<EffectManager>.Instance.SpawnEffectAt(coll.transform.position, EffectManager.EffectList.TrapDartProjectile_Destroy);
			BaseManager<EffectManager>.Instance.DestroyMe(this);
			this.m_notAvailable = true;
		}
	}
}
