/*
 * Drives the player character. Update turns raw or injected input into a velocity with
 * acceleration, drag and a speed cap. FixedUpdate moves the Rigidbody2D by that velocity plus room
 * wind and any forced push, and after a physics contact it zeroes the velocity parts that head
 * into walls. LateUpdate then puts the camera on the player. m_Movement and m_ForcedMovement are
 * the state these phases share, while Die and isInvulnerable decide whether a hazard kills the
 * player or is absorbed by the held item.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	/// <summary>
	/// Gates both input reading and movement; while it is false, updateInput leaves both axes at 0.
	/// </summary>
	public bool CanMove;
	private float movHori;
	private float movVert;
	/// <summary>
	/// Set to false by Die; any later Die call returns early.
	/// </summary>
	public bool IsAlive = true;
	/// <summary>
	/// The four direction properties pick the dominant input axis. On a tie such as (1, 1),
	/// IsMovingUp and IsMovingRight are both true, and with no input all four are false.
	/// </summary>
	public bool IsMovingUp {
		get {
			return (movVert > 0 && movVert >= Mathf.Abs(movHori));
		}
	}
	public bool IsMovingRight {
		get {
			return (movHori > 0 && movHori >= Mathf.Abs(movVert));
		}
	}
	public bool IsMovingDown {
		get {
			return (movVert < 0 && movVert <= -Mathf.Abs(movHori));
		}
	}
	public bool IsMovingLeft {
		get {
			return (movHori < 0 && movHori <= -Mathf.Abs(movVert));
		}
	}

	public float MaxSpeed = 1.0f;
	public float Acceleration = 40.0f;
	/// <summary>
	/// Negative, so multiplying it by the sign of a velocity component gives a deceleration that
	/// opposes that component.
	/// </summary>
	public float Drag = -40.0f;
	public float SpeedFactor = 1.0f;
	public float WindInfluenceFactor = 1.0f;
	public float TimeFactor = 1.0f;
	
	private Transform myTransform;
	private Vector2 m_Movement = new Vector2();
	/// <summary>
	/// External push set by setForcedMovement; updateMovement adds it on top of m_Movement and lets
	/// it decay with Drag.
	/// </summary>
	private Vector2 m_ForcedMovement = new Vector2();
	private Rigidbody2D myRigidbody;
	private BoxCollider2D myCollider;
	/// <summary>
	/// Set by OnCollisionEnter2D and consumed by the next updateCollision, so wall rays are cast
	/// only after a contact.
	/// </summary>
	private bool m_hitCollisionThisFrame = false;
	/// <summary>
	/// Four origin/direction pairs: even slots hold the midpoint of the collider's left, right,
	/// bottom and top edge relative to the transform, and odd slots hold the matching unit
	/// direction.
	/// </summary>
	private Vector2[] m_cacheRays;
	
	private tk2dSpriteAnimator m_myAnim;
	private PlayerAnimation m_pAnim;

	/// <summary>
	/// Whole-unit position where the player last stood away from a hole; the crane rescue returns
	/// the player there, offset by 0.5 on both axes.
	/// </summary>
	private Vector2 m_lastSavePosition = new Vector2();
	
	void Awake() {
		// cache and initialize all components that we will use in this class
		// ---- START ----
		myTransform = transform;
		myRigidbody = GetComponent ("Rigidbody2D") as Rigidbody2D;
		// Requires a BoxCollider2D: the as cast gives null for other collider types, and the ray
		// setup below then fails.
		myCollider = GetComponent ("Collider2D") as BoxCollider2D;
		// cache rays for later usage
		m_cacheRays = new Vector2[8];
		m_cacheRays[ 0] = new Vector2(myCollider.offset.x - myCollider.size.x/2, myCollider.offset.y);
		m_cacheRays[ 1] = new Vector2(-1,0);
		m_cacheRays[ 2] = new Vector2(myCollider.offset.x + myCollider.size.x/2, myCollider.offset.y);
		m_cacheRays[ 3] = new Vector2(1,0);
		m_cacheRays[ 4] = new Vector2(myCollider.offset.x, myCollider.offset.y - myCollider.size.y/2);
		m_cacheRays[ 5] = new Vector2(0,-1);
		m_cacheRays[ 6] = new Vector2(myCollider.offset.x, myCollider.offset.y + myCollider.size.y/2);
		m_cacheRays[ 7] = new Vector2(0,1);
		// ---- END ----
	}

	void Start() {
		m_myAnim = GetComponent("tk2dSpriteAnimator") as tk2dSpriteAnimator;
		// Subscribes so that frame events in the sprite animations can trigger step sounds.
		m_myAnim.AnimationEventTriggered += animEvent;
	}

	private void animEvent(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame) {
		// A frame's eventInt selects the sound: 10 and 11 play the two footsteps and 12 plays the
		// statue step, while other values play nothing.
		if (clip.frames[frame].eventInt == 10) {
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Footstep1, 1.0f);
		}
		if (clip.frames[frame].eventInt == 11) {
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_Footstep2,1.0f);
		}
		if (clip.frames[frame].eventInt == 12) {
			BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_StatueStep,1.0f);
		}
	}
	
	void Update() {
		// update input data for this movement
		// ---- START ----
		this.updateInput();
		// Runs after updateInput so the velocity uses this frame's input.
		this.updateInputVars();
		// ---- END ----
	}
	
	void FixedUpdate() {
		// set the new position for this manual MOVING object
		// ---- START ----
		this.updateMovement();
		// The wall check runs after the move, so a velocity heading into a wall is zeroed before
		// the next step.
		this.updateCollision();
		// ---- END ----
	}
	
	void LateUpdate() {
		// LateUpdate runs after Update and the physics step, so the camera gets the position
		// reached this frame.
		this.updateCamera();
	}
	
	private void updateInput() {
		movHori = 0;
		movVert = 0;
		if (CanMove) {
			// For each axis, a non-zero injected value from PlayerManager.MovementInput wins;
			// otherwise the input axis is used.
			movHori = BaseManager<PlayerManager>.Instance.MovementInput.x != 0 ? BaseManager<PlayerManager>.Instance.MovementInput.x : Input.GetAxis("Horizontal");
			movVert = BaseManager<PlayerManager>.Instance.MovementInput.y != 0 ? BaseManager<PlayerManager>.Instance.MovementInput.y : Input.GetAxis("Vertical");
			// Without diagonals only the larger axis survives, and a tie keeps the horizontal one:
			// (0.5, 0.5) becomes (0.5, 0).
			if(!CGlobals.ControlsAllowDiagonal) {
				if(Mathf.Abs(movHori) >= Mathf.Abs(movVert))
					movVert = 0;
				else
					movHori = 0;
			}
			// Injected input is consumed every frame, so it must be supplied again each frame to
			// keep the player moving.
			BaseManager<PlayerManager>.Instance.ResetMovementInput();
		}
	}

	private void updateInputVars() {
		// these vars use user input to create their results; usefull for framerate indepence 
		float x = SpeedFactor * this.Acceleration * movHori * BaseManager<TimeManager>.Instance.DeltaTime;
		// Adds input times Acceleration times frame time on each axis: Acceleration 40, full input
		// and DeltaTime 0.02 add 0.8 per frame.
		float y = SpeedFactor * this.Acceleration * movVert * BaseManager<TimeManager>.Instance.DeltaTime;

		// With no input on an axis, Drag times the sign of the velocity pulls that velocity toward
		// 0, clamped so it cannot overshoot. With m_Movement.x at 0.3, Drag at -40 and DeltaTime
		// at 0.02, x would be -0.8, so it becomes -0.3 and the axis stops. At a velocity of 0,
		// Mathf.Sign returns 1, but the clamp still gives 0.
		if(movHori == 0) {
			x = SpeedFactor * Drag * Mathf.Sign(m_Movement.x) * BaseManager<TimeManager>.Instance.DeltaTime;
			if(Mathf.Abs(x) > Mathf.Abs(m_Movement.x))
				x = -m_Movement.x;
		}
		if(movVert == 0) {
			y = SpeedFactor * Drag * Mathf.Sign(m_Movement.y) * BaseManager<TimeManager>.Instance.DeltaTime;
			if(Mathf.Abs(y) > Mathf.Abs(m_Movement.y))
				y = -m_Movement.y;
		}

		m_Movement = new Vector2(m_Movement.x + x, m_Movement.y + y);
		// limit direction speed to make sure MaxSpeed will finally work
		float magMove = m_Movement.magnitude;
		// Caps the whole vector rather than each axis, keeping its direction: (1, 1) with a cap of
		// 1 becomes about (0.71, 0.71).
		if(magMove > (MaxSpeed * SpeedFactor)) {
			m_Movement = m_Movement * (MaxSpeed * SpeedFactor) / magMove;
		}
	}

	private void updateMovement() {
		// While movement is disabled, the body does not move and the safe position does not
		// update.
		if(!CanMove)
			return;
		// Room wind at the current position is added every step, scaled by WindInfluenceFactor.
		Vector2 moveVec = m_Movement + (WindInfluenceFactor * BaseManager<RoomManager>.Instance.getWindVector(myTransform.position));
		// The forced push adds to this step's motion, then decays toward 0 under the same clamped
		// Drag rule used in updateInputVars.
		if(m_ForcedMovement != Vector2.zero) {
			moveVec = new Vector2(moveVec.x + m_ForcedMovement.x, moveVec.y + m_ForcedMovement.y);
			float x = SpeedFactor * Drag * Mathf.Sign(m_ForcedMovement.x) * BaseManager<TimeManager>.Instance.DeltaTime;
			if(Mathf.Abs(x) > Mathf.Abs(m_ForcedMovement.x))
				x = -m_ForcedMovement.x;
			float y = SpeedFactor * Drag * Mathf.Sign(m_ForcedMovement.y) * BaseManager<TimeManager>.Instance.DeltaTime;
			if(Mathf.Abs(y) > Mathf.Abs(m_ForcedMovement.y))
				y = -m_ForcedMovement.y;
			m_ForcedMovement = new Vector2(m_ForcedMovement.x + x, m_ForcedMovement.y + y);
		}

		// The displacement is the combined velocity times frame time, and PlayerManager is told
		// the distance covered, which is moveVec's length times DeltaTime.
		myRigidbody.MovePosition((Vector2)myTransform.position + (moveVec)*BaseManager<TimeManager>.Instance.DeltaTime);
		BaseManager<PlayerManager>.Instance.playerMoved(moveVec.magnitude * BaseManager<TimeManager>.Instance.DeltaTime);
		
		// The safe position updates only while the player is not over a hole. The int casts drop
		// the fraction, so it changes only when a whole-unit coordinate changes.
		if(!BaseManager<RoomManager>.Instance.playerFallIntoHole(myTransform.position)) {
			if(m_lastSavePosition.x != (int) myTransform.position.x || m_lastSavePosition.y != (int) myTransform.position.y) {
				m_lastSavePosition = new Vector2((int) myTransform.position.x, (int) myTransform.position.y);
			}
		}
	}
	
	private void updateCollision() {
		// The flag is cleared first, so each reported contact triggers one check.
		if(m_hitCollisionThisFrame) {
			m_hitCollisionThisFrame = false;
			// Each side casts outward from its edge midpoint, and a hit zeroes only the velocity
			// components moving into that side, so the player can still slide along a wall on the
			// other axis.
			Vector2 position = myTransform.position;

			// The ray length equals the frame delta and the mask is the collision bit (1), so only nearby
			// colliders on that layer stop movement.
			if(Physics2D.Raycast(position + m_cacheRays[ 0], m_cacheRays[ 1], BaseManager<TimeManager>.Instance.DeltaTime, CGlobals.LAYER_COLLISION).collider != null) {
				// left
				if(m_Movement.x < 0)
					m_Movement = new Vector2(0, m_Movement.y);
				if(m_ForcedMovement.x < 0)
					m_ForcedMovement = new Vector2(0, m_ForcedMovement.y);
			}
			if(Physics2D.Raycast(position + m_cacheRays[ 2], m_cacheRays[ 3], BaseManager<TimeManager>.Instance.DeltaTime, CGlobals.LAYER_COLLISION).collider != null) {
				// right
				if(m_Movement.x > 0)
					m_Movement = new Vector2(0, m_Movement.y);
				if(m_ForcedMovement.x > 0)
					m_ForcedMovement = new Vector2(0, m_ForcedMovement.y);
			}
			if(Physics2D.Raycast(position + m_cacheRays[ 4], m_cacheRays[ 5], BaseManager<TimeManager>.Instance.DeltaTime, CGlobals.LAYER_COLLISION).collider != null) {
				// down
				if(m_Movement.y < 0)
					m_Movement = new Vector2(m_Movement.x, 0);
				if(m_ForcedMovement.y < 0)
					m_ForcedMovement = new Vector2(m_ForcedMovement.x, 0);
			}
			if(Physics2D.Raycast(position + m_cacheRays[ 6], m_cacheRays[ 7], BaseManager<TimeManager>.Instance.DeltaTime, CGlobals.LAYER_COLLISION).collider != null) {
				// up
				if(m_Movement.y > 0)
					m_Movement = new Vector2(m_Movement.x, 0);
				if(m_ForcedMovement.y > 0)
					m_ForcedMovement = new Vector2(m_ForcedMovement.x, 0);
			}
		}
	}
	
	private void updateCamera() {
		BaseManager<CameraManager>.Instance.theCamera.position = myTransform.position;
	}
  
  void OnTriggerEnter2D(Collider2D coll) {
    // The tag decides the reaction: Finish ends the room, and Collectable hands the object to
    // RoomManager.
    if(coll.tag == "Finish") {
		BaseManager<RoomManager>.Instance.FinishedRoom();
    }
    if(coll.tag == "Collectable") {
		BaseManager<RoomManager>.Instance.collectCollectable(coll.gameObject, true);
    }
  }
  
  void OnCollisionEnter2D(Collision2D coll) {
	// Only records the contact; the ray checks run in the next FixedUpdate.
	m_hitCollisionThisFrame = true;
  }
  
  /// <summary>
  /// Each value chooses the death sound and effect in Die, and which held item can prevent that
  /// death in isInvulnerable.
  /// </summary>
  public enum DieType {
    FallDown,
    ByLaser,
	BySpikes,
    ByGhost,
    ByBigRock
  }
  
  /// <summary>
  /// Ignored once the player is dead or when the held item absorbs the hazard. Otherwise it stops
  /// all movement, blocks the room and shows the death text before the cause-specific sound and
  /// effect.
  /// </summary>
  public void Die(PlayerMovement.DieType type) {
    if(!IsAlive)
      return;
    if(isInvulnerable(type))
      return;
    IsAlive = false;
    CanMove = false;
    m_ForcedMovement = Vector2.zero;
    BaseManager<RoomManager>.Instance.BlockRoom();
    BaseManager<EffectManager>.Instance.SpawnEffectAtCamera(new Vector3(0,0,-5), EffectManager.EffectList.Text_DeadAnimation);
    
    // A fall places the effect at the truncated position plus 0.5 on both axes. The effect is
    // found by building its enum name from the character ID, and Enum.Parse throws if no such
    // member exists. Every other cause uses the hit sound and the _DieHit effect at the exact
    // position.
    if(type == PlayerMovement.DieType.FallDown) {
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerFeltDown, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(new Vector2((int)myTransform.position.x+0.5f, (int)myTransform.position.y+0.5f), 
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieFall")  );
    }else if(type == PlayerMovement.DieType.ByLaser) {
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerGotKilled, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(myTransform.position,
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieHit")  );
    }else if(type == PlayerMovement.DieType.BySpikes) {
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerGotKilled, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(myTransform.position,
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieHit")  );
    }else if(type == PlayerMovement.DieType.ByGhost) {
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerGotKilled, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(myTransform.position,
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieHit")  );
    }else if(type == PlayerMovement.DieType.ByBigRock) {
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerGotKilled, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(myTransform.position,
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieHit")  );
    }
  }

	private bool isInvulnerable(DieType type) {

    // With no item held, nothing is absorbed.
    if(BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList._NONE)
      return false;
    
    bool hasCrane = false;
    bool fly = false;
    bool water = false;
    hasCrane = (BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Crane);
    fly = (BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Wings
           || BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Broom);
    // The Broom counts as both a flying item and a water item.
    water = (BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Barrel
             || BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Broom);

    // Crane rescue: the player is moved to the last safe position and hidden while the crane
    // effect plays. The player is shown again after the effect's delay and gets control back after
    // twice that delay, with traps paused until then. Returning true makes Die exit with IsAlive
    // still true.
    if(type == PlayerMovement.DieType.FallDown && hasCrane) {
      BaseManager<PlayerManager>.Instance.resetPowerup();
      BaseManager<EffectManager>.Instance.Reset();
      BaseManager<AudioManager>.Instance.PlaySound(AudioManager.AudioFile.SE_PlayerFeltDown, 1.0f);
      BaseManager<EffectManager>.Instance.SpawnEffectAt(new Vector2((int)myTransform.position.x+0.5f, (int)myTransform.position.y+0.5f), 
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_DieFall")  );
      
      BaseManager<PlayerManager>.Instance.DisableMovement();
      BaseManager<PlayerManager>.Instance.SetPosition(m_lastSavePosition + new Vector2(0.5f,0.5f));
      BaseManager<CameraManager>.Instance.moveTo(m_lastSavePosition + new Vector2(0.5f,0.5f));
      BaseManager<PlayerManager>.Instance.hide();
      
      GameObject craneObject = BaseManager<EffectManager>.Instance.SpawnEffectAt(new Vector2((int)myTransform.position.x+0.5f, (int)myTransform.position.y+0.5f), 
                                                        (EffectManager.EffectList) System.Enum.Parse(typeof(EffectManager.EffectList), "Char"+BaseManager<PlayerManager>.Instance.CurrentCharacterID+"_Crane"));
      CraneEffect craneEffect = craneObject.GetComponent<CraneEffect>();
      // Default duration used when the spawned effect has no CraneEffect.
      float delay = 3.0f;
      if(craneEffect != null)
        delay = craneEffect.TimeForMovement;
      BaseManager<RoomManager>.Instance.TrapPause = true;
      BaseManager<TimeManager>.Instance.addTimedCall(BaseManager<PlayerManager>.Instance.show, delay, false);
      BaseManager<TimeManager>.Instance.addTimedCall(afterCrane, 2*delay, false);
      return true;
    }

    // A water item absorbs a laser at a cost of 20 powerup time, and a flying item absorbs spikes
    // at a cost of 5; the Broom pays nothing. Ghost and big rock deaths are never absorbed.
    if(type == PlayerMovement.DieType.ByLaser && water) {
      if(BaseManager<PlayerManager>.Instance.CurItem != InventoryManager.ItemList.Broom) {
        BaseManager<PlayerManager>.Instance.reducePowerupTime(20f);
      }
      return true;
    }
    
    if(type == PlayerMovement.DieType.BySpikes && fly) {
      if(BaseManager<PlayerManager>.Instance.CurItem != InventoryManager.ItemList.Broom) {
        BaseManager<PlayerManager>.Instance.reducePowerupTime(5f);
      }
      return true;
    }

		return false;
	}

	/// <summary>
	/// Runs at twice the crane delay, after show, to end the rescue.
	/// </summary>
	private void afterCrane() {
		BaseManager<PlayerManager>.Instance.EnableMovement();
		BaseManager<RoomManager>.Instance.TrapPause = false;
	}
  
  public void setForcedMovement(Vector2 movVector) {
    // A push replaces the player's own velocity, which then builds up again from input.
    m_Movement = Vector2.zero;
    m_ForcedMovement = movVector * WindInfluenceFactor;
    
	// While the Statue is held, a push with both components non-zero costs 5 powerup time.
	if(BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Statue && movVector.x != 0 && movVector.y != 0) {
		BaseManager<PlayerManager>.Instance.reducePowerupTime(5f);
	}
  }

	public void setDirection(byte id) {
		// PlayerAnimation is fetched on first use and then reused.
		if(m_pAnim == null)
			m_pAnim = GetComponent("PlayerAnimation") as PlayerAnimation;
		m_pAnim.setDirection(id);
	}
}
