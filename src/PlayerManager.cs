/*
 * Creates and controls the single player object: spawning it from the Player resource, positioning
 * it, feeding it movement input, showing or hiding it and handling death. OnUpdate checks for
 * falling into a hole, waits three seconds after death before firing DieAction, and counts down
 * the active powerup. Powerups arrive from InventoryManager.UseItem through usePowerup, which sets
 * speed, wind and time factors on PlayerMovement; the timer runs down with elapsed time and,
 * except for the broom, with distance moved, and resetPowerup restores the defaults and notifies
 * listeners. create, run from OnStart, must come before calls that use thePlayer.
 */
using UnityEngine;

public class PlayerManager : BaseManager<PlayerManager>
{
  public System.Action DieAction;
  /// <summary>
  /// Objekt, an das die Skripts angehängt sind.
  /// </summary>
  public GameObject thePlayerObject;
  /// <summary>
  /// Assets/scripts/PlayerMovement.cs
  /// </summary>
  public PlayerMovement thePlayer;

  private GameObject prefabPlayer;
  private Transform m_thePlayer;
  /// <summary>
  /// Last requested position, kept so create can place the player even if SetPosition ran first.
  /// </summary>
  private Vector2 m_startPosition;
  private Vector2 m_movementInput;
  /// <summary>
  /// Seconds counted since death, reset to zero when DieAction fires.
  /// </summary>
  private float m_waited;
  /// <summary>
  /// Set by show and cleared after DieAction; OnUpdate does nothing while it is false.
  /// </summary>
  private bool m_active;
  private int m_curCharacter;

  public Vector2 MovementInput
  {
    get { return m_movementInput; }
  }
  public int CurrentCharacterID
  {
    get { return m_curCharacter; }
  }

  #region Powerup props
  public System.Action<float> RefreshRemainingTimeAction;
  public System.Action PowerupFinishedAction;
  private float m_curTime;
  private float m_maxTime;
  private InventoryManager.ItemList m_curItem;
  private AudioManager.AudioFile m_lastMusic;

  public InventoryManager.ItemList CurItem
  {
    get { return m_curItem; }
  }
  #endregion

  public override void OnAwake()
  {
    prefabPlayer = Resources.Load<GameObject>("Player");
    m_lastMusic = AudioManager.AudioFile._NONE;
  }
  public override void OnStart()
  {
    create();
  }

  /// <summary>
  /// erstellt den Player neu. Muss aufgerufen werden, um ihn ersteinmal zu erstellen.
  /// </summary>
  public void create()
  {
    // Only the first call instantiates; the new player starts hidden and unable to move until show
    // and EnableMovement are called.
    if (thePlayerObject == null)
    {
      thePlayerObject = GameObject.Instantiate(prefabPlayer) as GameObject;
      m_thePlayer = thePlayerObject.transform;
      m_thePlayer.position = new Vector3(m_startPosition.x, m_startPosition.y, m_thePlayer.position.z);
      thePlayer = m_thePlayer.GetComponent<PlayerMovement>();
      DisableMovement();
      hide();
    }
  }

  public void SetPosition(Vector2 position)
  {
    m_startPosition = position;
    if (m_thePlayer != null)
      m_thePlayer.position = new Vector3(position.x, position.y, m_thePlayer.position.z);
    if (thePlayer != null)
      thePlayer.setDirection(2);
  }

  /// <remarks>
  /// Der letzte Wert wird nicht behalten. Also wenn nach unten und dann nach rechts kommt, geht es nur noch nach rechts.
  /// </remarks>
  public void SetController(float x, float y)
  {
    // In diagonal mode an axis is taken only while it is still zero, so a held direction is not
    // replaced by a new press on that axis; otherwise the input is replaced outright. Normalize
    // turns (1,1) into about (0.71,0.71).
    if (CGlobals.ControlsAllowDiagonal)
    {
      if (x != 0 && m_movementInput.x == 0)
        m_movementInput = new Vector2(x, m_movementInput.y);
      if (y != 0 && m_movementInput.y == 0)
        m_movementInput = new Vector2(m_movementInput.x, y);
    }
    else
      m_movementInput = new Vector2(x, y);
    m_movementInput.Normalize();
  }

  public void ResetMovementInput()
  {
    m_movementInput = Vector2.zero;
  }

  public void show()
  {
    thePlayer.IsAlive = true;
    thePlayer.gameObject.SetActive(true);
    m_active = true;
  }

  public void hide()
  {
    thePlayer.gameObject.SetActive(false);
  }

  public void EnableMovement()
  {
    thePlayer.CanMove = true;
  }

  public void DisableMovement()
  {
    thePlayer.CanMove = false;
    thePlayer.setForcedMovement(Vector2.zero);
  }

  public override void OnUpdate()
  {
    if (!m_active || thePlayer == null)
      return;

    // The hole check runs only while alive, so Die is triggered once.
    if (thePlayer.IsAlive && BaseManager<RoomManager>.Instance.playerFallIntoHole(m_thePlayer.position))
      thePlayer.Die(PlayerMovement.DieType.FallDown);

    if (!thePlayer.IsAlive)
    {
      m_waited += BaseManager<TimeManager>.Instance.DeltaTime;
      // Clearing m_active makes DieAction fire only once, after more than 3 seconds of TimeManager
      // time.
      if (m_waited > 3f)
      {
        m_waited = 0;
        m_active = false;
        if (DieAction != null)
          DieAction();
      }
    }
    // m_maxTime above zero means a powerup is active; the callback gets the remaining fraction,
    // e.g. 30 of 60 seconds gives 0.5.
    if (m_maxTime > 0)
    {
      m_curTime -= BaseManager<TimeManager>.Instance.DeltaTime;
      if (m_curTime < 0)
        resetPowerup();
      else
        RefreshRemainingTimeAction(m_curTime / m_maxTime);
    }
  }

  public float calcSoundVolume(Vector2 target)
  {
    // Volume is full within 3 units horizontally and 2 vertically, then falls off over 8 and 6
    // units per axis. Example: 7 units away horizontally gives x 0.5, y 0 and volume 0.5. The
    // result is not clamped and turns negative far away.
    float x = (Mathf.Abs(target.x - m_thePlayer.position.x) - 3f) / 8f;
    float y = (Mathf.Abs(target.y - m_thePlayer.position.y) - 2f) / 6f;
    if (x < 0f) x = 0f;
    if (y < 0f) y = 0f;

    return 1f - Mathf.Sqrt(x * x + y * y);
  }

  #region PowerupMethods
  public void reducePowerupTime(float time)
  {
    m_curTime -= time;
  }

  public bool usePowerup(InventoryManager.ItemList item)
  {
    // Refused while the player cannot move or is dead, in which case UseItem keeps the slot
    // filled.
    if (!thePlayer.CanMove || !thePlayer.IsAlive)
      return false;
    if (item == InventoryManager.ItemList.Broom)
      m_maxTime = 12f;
    else if (item == InventoryManager.ItemList.Wings)
      m_maxTime = 60f;
    else
      m_maxTime = 60f;
    m_curItem = item;
    m_curTime = m_maxTime;
    // Factors are reset first so a new powerup does not inherit the previous one's effects.
    thePlayer.SpeedFactor = 1f;
    thePlayer.WindInfluenceFactor = 1f;
    thePlayer.TimeFactor = 1f;
    if (item == InventoryManager.ItemList.Bike)
      thePlayer.SpeedFactor = 1.25f;
    if (item == InventoryManager.ItemList.Broom)
    {
      thePlayer.WindInfluenceFactor = 0.5f;
      thePlayer.TimeFactor = 0.75f;
      thePlayer.SpeedFactor = 0.75f;
      // Only the broom saves the current music, which resetPowerup plays again.
      m_lastMusic = BaseManager<AudioManager>.Instance.LastMusic;
      BaseManager<AudioManager>.Instance.PlayMusic(AudioManager.AudioFile.MSC_Broom);
    }
    if (item == InventoryManager.ItemList.Statue || item == InventoryManager.ItemList.Broom)
      thePlayer.WindInfluenceFactor = 0.5f;
    return true;
  }

  public void resetPowerup()
  {
    thePlayer.SpeedFactor = 1f;
    thePlayer.WindInfluenceFactor = 1f;
    thePlayer.TimeFactor = 1f;
    if (m_lastMusic != AudioManager.AudioFile._NONE)
      BaseManager<AudioManager>.Instance.PlayMusic(m_lastMusic);
    m_lastMusic = AudioManager.AudioFile._NONE;
    m_maxTime = 0;
    m_curTime = 0;
    m_curItem = InventoryManager.ItemList._NONE;
    // Both callbacks are cleared, so listeners must register again for each powerup;
    // PowerupFinishedAction runs at most once per reset.
    RefreshRemainingTimeAction = null;
    if (PowerupFinishedAction != null)
      PowerupFinishedAction();
    PowerupFinishedAction = null;
  }
  #endregion

  public void setCharacter(int id)
  {
    if (hasUnlockedCharacter(id))
      m_curCharacter = id;
  }

  /// <returns>true falls der Spieler den Charakter besitzt</returns>
  public bool hasUnlockedCharacter(int id)
  {
    if (id < 0 || id >= 2)
      return false;
    // Id 0 maps to UnlockCharacter0 (10) and id 1 to UnlockCharacter1 (11); other ids are rejected
    // above.
    int itemID = 10 + id;
    return BaseManager<InventoryManager>.Instance.hasItem((InventoryManager.ItemList)itemID);
  }

  public void playerMoved(float distance)
  {
    // Movement wears down every active powerup except the broom by the distance moved, on top of
    // the elapsed time taken in OnUpdate.
    if (m_curItem != InventoryManager.ItemList._NONE && m_curItem != InventoryManager.ItemList.Broom)
      reducePowerupTime(distance);
  }
}
