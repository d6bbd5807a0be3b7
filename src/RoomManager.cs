/*
 * Runs one room at a time. LoadRoom resets state, reads the room name's suffix, instantiates the
 * tile map prefab and waits for MapLoader to call launchRoom. launchRoom scans the map, picks a
 * color scheme, recolors the map and every registered torch, sprite and animation, places the
 * player and fades in. Room objects register torches, colorized sprites, traps, wind cells and
 * trap values into collections that ResetRoom clears. While the room is unblocked, OnUpdate drives
 * traps in 0.1 second ticks and, in timed rooms, adds up the player's time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class RoomManager : BaseManager<RoomManager>
{

	public enum ColorScheme
	{
		White,
		Purple,
		Green,
		Blue,
		Red
	}

	
	/// <summary>
	/// roomLoaded is raised from setMovement, roomBlocked from BlockRoom, and roomCompleted two
	/// seconds after FinishedRoom.
	/// </summary>
	public System.Action roomCompleted;
	public System.Action roomBlocked;
	public System.Action roomLoaded;
	

	private List<tk2dSpriteAnimator> m_torchList;
	private List<IneedColorAnim> m_colorizeAnimList;
	private List<tk2dSprite> m_colorizeList;
	private List<TimedTrap> m_trapList;
	private List<ValueCache> m_cacheList;
	
	/// <summary>
	/// The scheme last applied by SetTilemapColor. Objects that register later get this scheme at
	/// once.
	/// </summary>
	private ColorScheme m_lastCS;
	
	private GameObject m_lastRoom;
	private tk2dTileMap m_lastTilemap;
	private bool m_active = false;
	private Vector2 m_entrancePosition;
	
	/// <summary>
	/// Wind movement per tile cell, keyed by width*y+x of the current tile map.
	/// </summary>
	private Dictionary<int,Vector2> m_windList;
	
	/// <summary>
	/// Counted up by getNecessaryColorScheme without being reset there, so ResetRoom must zero it
	/// before each scan.
	/// </summary>
	private byte m_nbOfSymbols = 0;
	private byte m_collectedSymbols = 0;
	private List<byte> m_collectedOnes;
	/// <summary>
	/// Holds, per symbol slot, the collected SymbolID plus one, with 0 meaning not yet collected.
	/// It survives ResetRoom when a revive token was used.
	/// </summary>
	private byte[] m_collectedSymbolIDs;
	/// <summary>
	/// Grid cells of the symbol tiles, in scan order. A slot index links a cell to
	/// m_collectedSymbolIDs.
	/// </summary>
	private Vector2[] m_SymbolPositions;
	
	private string m_curRoom;
	private bool m_customMap = false;
	
	private byte m_symbolType = 0;
	public bool Active
	{
		get {
			return m_active;
		}
	}
	public byte NbOfCollectables
	{
		get {
			return m_nbOfSymbols;
		}
	}
	public byte CollectedSymbols {
		get {
			return m_collectedSymbols;
		}
	}
	
	public byte[] CollectedSymbolList {
		get {
			return m_collectedOnes.ToArray();
		}
	}
	public bool IsCustomMap
	{
		get {
			return m_customMap;
		}
		set {
			m_customMap = value;
		}
	}
	
	public byte SymbolType
	{
		get {
			return m_symbolType;
		}
	}
		
	private bool m_isTimeRoom = false;
	public bool IsTimeRoom
	{
		get {
			return m_isTimeRoom;
		}
	}
	private bool m_hardMode = false;
	
	public bool IsHardMode
	{
		get {
			return m_hardMode;
		}
	}
	
	private GameObject m_curRoomObject = null;
	
	public float NeededTime
	{
		get {
			return m_Timer;
		}
	}
	
	private float m_curTime = 0;
	
	private int m_curTick = 0;
	
	
	
	private bool m_roomBlocked;
	
	public bool IsRoomBlocked
	{
		get {
			return m_roomBlocked;
		}
	}
	private float m_Timer = 0;

	public override void OnAwake()
	{
		m_torchList = new List<tk2dSpriteAnimator>();
		m_colorizeList = new List<tk2dSprite>();
		m_colorizeAnimList = new List<IneedColorAnim>();
		
		m_trapList = new List<TimedTrap>();
		m_cacheList = new List<ValueCache>();
		
		m_windList = new Dictionary<int, Vector2>();
		
		m_collectedOnes = new List<byte>();
		
		// Starting blocked keeps traps and the timer idle until a room is launched.
		m_roomBlocked = true;
	}
	
	private GameObject m_tileMapPrefab;
		
	private bool m_trapPause = false;
	
	public bool TrapPause
	{
		get {
			return m_trapPause;
		}
		set {
			m_trapPause = value;
		}
	}
	
	public override void OnUpdate()
	{
		if (m_roomBlocked)
		{
			// Dropping leftover time means ticking restarts from a clean zero once the room
			// unblocks.
			m_curTime = 0;
			return;	
		}
		if (m_trapPause)
			return;
		m_curTime += TimeManager.Instance.DeltaTime;
		
		// Runs fixed 0.1 second ticks. A 0.25 second frame runs two ticks and carries 0.05 into
		// the next frame.
		while (m_curTime >= 0.1f)
		{
			m_curTime -= 0.1f;
			
			m_curTick++;
			
			if (m_trapList != null)
			{
			for (int i = 0; i < m_trapList.Count; i++)
			{
				m_trapList[i].Tick(m_curTick);	
			}
			}
			
			// Pulls the tick count back by 720720 so it doesn't grow without bound.
			if (m_curTick > 720720)
			{
				m_curTick -= 720720;	
			}
		}
		
		if (IsTimeRoom)
		{
			// The timer advances only while the player can move, scaled by the player's time
			// factor.
			if (PlayerManager.Instance.thePlayer.CanMove)
			{
                m_Timer += TimeManager.Instance.DeltaTime * PlayerManager.Instance.thePlayer.TimeFactor;
			}
			CameraManager.Instance.UpdateTimer(m_Timer);
		}
	}
	
	private Color getColor(ColorScheme cs)
	{
		if (cs == ColorScheme.Purple)
		{
			return new Color(194.0f/255.0f, 61.0f/255.0f, 185.0f/255.0f);
		}
		if (cs == ColorScheme.Green)
		{
			return new Color(35.0f/255.0f, 219.0f/255.0f, 47.0f/255.0f);
		}
		if (cs == ColorScheme.Red)
		{
			return new Color(231.0f/255.0f, 24.0f/255.0f, 27.0f/255.0f);	
		}
		if (cs == ColorScheme.Blue)
		{
			return new Color(45.0f/255.0f, 61.0f/255.0f, 210.0f/255.0f);		
		}
		// White, and any scheme not listed above, falls back to Color.white.
		return Color.white;
	}
	
	private string getTile(ColorScheme cs)
	{
		// The enum name builds ground sprite names; Red, for example, gives "ground_Red0" and
		// "ground_Red1".
		return cs.ToString();
	}
	
	// map editing
	
	public void addTorch(tk2dSpriteAnimator anim)
	{
		if (m_torchList == null)
			m_torchList = new List<tk2dSpriteAnimator>();
		m_torchList.Add(anim);
		
		// A late-registered torch plays the white clip only while the current scheme is White.
		playTorchAnim(anim, m_lastCS == ColorScheme.White);
	}
	
	public void addColorizeObject(tk2dSprite sprite)
	{
		if (m_colorizeList == null)
			m_colorizeList = new List<tk2dSprite>();
		m_colorizeList.Add(sprite);
		
		sprite.color = getColor(m_lastCS);
	}
	
	public void addColorizeAnimation(IneedColorAnim anim)
	{
		if (m_colorizeAnimList == null)
			m_colorizeAnimList = new List<IneedColorAnim>();
		m_colorizeAnimList.Add(anim);
		
		anim.setColor(m_lastCS.ToString());
	}
	
	
	public void addWindParticle (Vector2 position, Vector2 movement)
	{
		// Key is width*y + x, the same formula getWindVector uses; Dictionary.Add throws if two
		// particles share a cell.
		m_windList.Add(m_lastTilemap.width*(int)position.y+(int)position.x, movement);
	}
	
	public void registerTrap(TimedTrap trap)
	{
		if (m_trapList == null)
			m_trapList = new List<TimedTrap>();
		m_trapList.Add(trap);
	}
	
	private void playTorchAnim(tk2dSpriteAnimator anim, bool white)
	{
		anim.Play(white? "TorchWhite" : "Torch");
	}
	
	/// <summary>
	/// Scans layer 4 of the tile map. Any red key tile gives Red, otherwise any blue key tile gives
	/// Blue, otherwise Purple. With no room it gives White and a zero entrance. Along the way it
	/// records the entrance (the last one found wins) and each symbol tile's cell.
	/// </summary>
	private ColorScheme getNecessaryColorScheme()
	{
		if (m_lastRoom == null)
		{
			m_entrancePosition = new Vector2(0,0);
			return ColorScheme.White;
		}
		bool hasRedKey = false;
		bool hasBlueKey = false;
		int redKeyTile = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("trap_switch0");
		int blueKeyTile = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("bluelevel");
		int entranceTile = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("entrance");
		int symbolTile = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("symbol");
		
		// The 27 slots match the 27-byte m_collectedSymbolIDs array that slot indices point into.
		m_SymbolPositions = new Vector2[27];
		for (int y=0; y<m_lastTilemap.height; y++)
		{
			for (int x=0; x<m_lastTilemap.width; x++)
			{
				int tile = m_lastTilemap.GetTile(x,y,4);
				if (tile == redKeyTile)
				{
					hasRedKey = true;
				}
				if (tile == blueKeyTile)
				{
					hasBlueKey = true;
				}
				if (tile == entranceTile)
				{
					// Adding 0.5 centres the player in the cell; tile (3,5) gives (3.5,5.5).
					m_entrancePosition = new Vector2(x+0.5f,y+0.5f);
				}
				if (tile == symbolTile)
				{
					m_SymbolPositions[m_nbOfSymbols] = new Vector2(x,y);
					m_nbOfSymbols++;
				}
			}
		}
		if (hasRedKey)
		{
			return ColorScheme.Red;	
		}
		if (hasBlueKey)
		{
			return ColorScheme.Blue;	
		}
		return ColorScheme.Purple;
	}
	private void getReferences()
	{
		m_lastRoom = m_curRoomObject;
		m_lastTilemap = m_lastRoom.GetComponentInChildren<tk2dTileMap>();
		
	}
	
	/// <summary>
	/// Callback from MapLoader; loaded is false when loading failed, and then only the room object is removed.
	/// </summary>
	private void launchRoom(bool loaded)
	{
		if (!loaded)
		{
			Debug.Log("MapLoader was unsuccessful :(");
			Destroy(m_curRoomObject);
			return;	
		}
		// Trap ticks restart from zero, so trap delays count from room start.
		m_curTick = 0;

			
		getReferences();
		SetTilemapColor(getNecessaryColorScheme());
		if (PlayerManager.Instance.thePlayer != null)
		{
			PlayerManager.Instance.show();
		}
		PlayerManager.Instance.SetPosition(m_entrancePosition);
		
		CameraManager.Instance.FadeIn(setMovement);
		
		CameraManager.Instance.UpdateCollectables();
		CameraManager.Instance.UpdateTimer(m_Timer);
		
		// Timed rooms stay blocked until setMovement runs after the fade-in.
		if (!IsTimeRoom)
		{
			m_roomBlocked = false;
		}
	}
	
	/// <summary>
	/// Called when the fade-in ends. In timed rooms it shows the countdown text and unblocks at
	/// once, but enables movement and raises roomLoaded only after 1.5 seconds, so the timer waits
	/// for movement. Other rooms get both immediately.
	/// </summary>
	public void setMovement()
	{
		if (IsTimeRoom)
		{
			EffectManager.Instance.SpawnEffectAtCamera(Vector3.zero, EffectManager.EffectList.Text_321GO);
			TimeManager.Instance.addTimedCall(PlayerManager.Instance.EnableMovement, 1.5f, false);
			if (roomLoaded != null)
				TimeManager.Instance.addTimedCall(roomLoaded, 1.5f, false);
			m_roomBlocked = false;
		} else {
			if (roomLoaded != null)
				roomLoaded();
			PlayerManager.Instance.EnableMovement();	
		}
	}
	
	/// <summary>
	/// Tints every cell, redraws ground tiles and every registered torch, sprite and animation,
	/// then rebuilds the map. Does nothing before a room has been referenced.
	/// </summary>
	public void SetTilemapColor(ColorScheme cs)
	{
		if (m_lastRoom == null)
			return;
		m_lastCS = cs;
		
		Color color = getColor(m_lastCS);
		
		string schemeName = getTile(m_lastCS);
		
		for (int y = 0; y < m_lastTilemap.height; y++)
		{
			for (int x = 0; x < m_lastTilemap.width; x++)
			{
				m_lastTilemap.ColorChannel.SetColor(x, y, color);
			}
		}	
		
		
		int tile1 = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("ground_"+schemeName+"0");
		int tile2 = m_lastTilemap.SpriteCollectionInst.GetSpriteIdByName("ground_"+schemeName+"1");
		
		for (int y = 0; y < m_lastTilemap.height; y++)
		{
			for (int x = 0; x < m_lastTilemap.width; x++)
			{
				// Negative tile IDs are empty cells (holes, see playerFallIntoHole), and they stay
				// empty.
				if (m_lastTilemap.GetTile(x,y,2) >= 0)
				{
					// This makes a checkerboard. Cells where exactly one of x and y is even, such
					// as (1,0), get tile1; cells like (0,0) and (1,1) get tile2.
					m_lastTilemap.SetTile(x, y, 2, ((x%2==0)^(y%2==0))?tile1:tile2);
				}
			}
		}
		
		
		if (m_torchList != null)
		{
			for (int i = 0; i < m_torchList.Count; i++)
			{
				playTorchAnim(m_torchList[i], m_lastCS == ColorScheme.White);
			}
		}
		
		if (m_colorizeList != null)
		{
			for (int i = 0; i < m_colorizeList.Count; i++)
			{
				m_colorizeList[i].color = getColor(m_lastCS);
			}
		}
		if (m_colorizeAnimList != null)
		{
			for (int i = 0; i < m_colorizeAnimList.Count; i++)
			{
				m_colorizeAnimList[i].setColor(m_lastCS.ToString());
			}
		}
			
		
		
		// Build is what makes the tile and color changes show.
		m_lastTilemap.Build();
	}
	
	
	public void LoadRoom(string roomName, bool usedReviveToken)
	{
		ResetRoom(usedReviveToken);
		
		m_active = true;
		m_curRoom = roomName;
		m_isTimeRoom = false;
		m_symbolType = 0;
		
		// The name suffix decides the mode. "_hm" gives symbol type 9 and "_tm" a timed room.
		// Otherwise a trailing digit in a name longer than two characters sets the type, capped at
		// 8; "room5" gives 5.
		if (m_curRoom.EndsWith("_hm")) // hard mode
		{
			m_symbolType = 9;
		} 
		else if (m_curRoom.EndsWith("_tm"))
		{
			m_isTimeRoom = true;
		}
		else
		{
			byte lastDigit;
			if (m_curRoom.Length > 2 && byte.TryParse(m_curRoom.Substring(m_curRoom.Length-1), out lastDigit))
			{
				m_symbolType = lastDigit;
				if (m_symbolType < 0)
					m_symbolType = 0;
				if (m_symbolType > 8)
					m_symbolType = 8;
			}
		}
		
		CameraManager.Instance.UpdateCollectables();
		CameraManager.Instance.ShowTimer(m_isTimeRoom);
		
		// The prefab is loaded from Resources once and kept for later rooms.
		if (m_tileMapPrefab == null)
		{
			m_tileMapPrefab = Resources.Load<GameObject>("TileMap");
			if (m_tileMapPrefab == null)
			{
				Debug.LogError("Couldn't find TileMap-Prefab :(" );
				return;
			}
		}
		

		
		m_curRoomObject = (GameObject)GameObject.Instantiate(m_tileMapPrefab);
		
		if (m_curRoomObject == null)
		{
			Debug.LogError("Could not find room-template");
			return ;	
		}
		
		MapLoader loader = m_curRoomObject.AddComponent<MapLoader>();
		
		// Room setup continues in launchRoom once MapLoader reports back.
		loader.EventMapLoaded+= launchRoom;
		loader.loadMap(m_curRoom);
	}
	
	public void BlockRoom()
	{
		if (roomBlocked != null)
			roomBlocked();
		m_roomBlocked = true;
		EffectManager.Instance.Reset();
		PlayerManager.Instance.DisableMovement();
		PlayerManager.Instance.hide();
	}
	
	/// <summary>
	/// Ignored while blocked, so a second finish or a finish during a transition does nothing.
	/// Otherwise it blocks the room, plays the clear sound and effect, and raises roomCompleted two
	/// seconds later.
	/// </summary>
	public void FinishedRoom()
	{
		if (m_roomBlocked)
			return;

		BlockRoom();
		
		AudioManager.Instance.PlaySound(AudioManager.AudioFile.SE_RoomClear, 1.0f);
		
		EffectManager.Instance.SpawnEffectAtCamera(new Vector3(0,0,-5), EffectManager.EffectList.Text_WinningAnimation);
		
		TimeManager.Instance.addTimedCall(roomCompleted, 2.0f, true);
	}
	
	public bool playerFallIntoHole(Vector2 position)
	{
		// A negative tile on layer 2 means no ground at that cell.
		return m_lastTilemap.GetTile((int)position.x, (int)position.y, 2) < 0; 
	}
	
	public Vector2 getWindVector(Vector2 position)
	{
		// Uses the same width*y+x key as addWindParticle; cells without wind give zero.
		int id = m_lastTilemap.width * (int)position.y + (int)position.x;
		if (m_windList.ContainsKey(id))
		{
			return m_windList[id];
		}
		return Vector2.zero;
	}

	public void ResetRoom(bool usedReviveToken)
	{
		m_active = false;
		m_isTimeRoom = false;
		m_SymbolPositions = null;
		m_trapPause = false;
		// Collected IDs are kept only when a revive token was used and an array already exists.
		if (m_collectedSymbolIDs == null || !usedReviveToken)
			m_collectedSymbolIDs = new byte[27];
		
		if (m_lastTilemap != null && m_lastTilemap.renderData != null)
		{
			Destroy(m_lastTilemap.renderData);
		}
		if (m_lastRoom != null)
		{
			Destroy(m_lastRoom);	
		}
		
		m_collectedOnes.Clear();
		m_nbOfSymbols = 0;
		m_collectedSymbols = 0;
		m_Timer = 0;
		m_curTime = 0;
		
		m_torchList.Clear();
		m_colorizeList.Clear();
		m_colorizeAnimList.Clear();
		
		m_trapList.Clear();
		m_cacheList.Clear();
		
		m_windList.Clear();
		PlayerManager.Instance.resetPowerup();
		CameraManager.Instance.UpdateCollectables();
		
	}
	#region Special RoomAction
	/// <summary>
	/// Hides the first object tagged LockedDoor and switches the scheme to Green unless it is
	/// White.
	/// </summary>
	public void openDoor()
	{
		GameObject door = GameObject.FindGameObjectWithTag("LockedDoor");
		if (door != null)
		{
			door.SetActive(false);
		}
		if (m_lastCS != ColorScheme.White)
		{
			SetTilemapColor(ColorScheme.Green);
		}
	}
	#endregion
	#region Traps
	/// <summary>
	/// Trap timing for one cell, stored by addTrapValues and read by each TimedTrap at Start.
	/// </summary>
	private struct ValueCache
	{
		public int x;
		public int y;
		
		public int delay;
		public int period;
		public int period2;
	}
	

	
	/// <summary>
	/// Stores the same values for every cell of the w by h rectangle starting at (x,y). For
	/// example, w=2 and h=1 at (3,4) fills (3,4) and (4,4).
	/// </summary>
	public void addTrapValues(int x, int y, int w, int h, int delay,  int period, int period2)
	{
		if (m_cacheList == null)
			m_cacheList = new List<ValueCache>();
		for (int cellY = y; cellY < y+h; cellY++)
		{
			for (int cellX = x; cellX < x+w; cellX++)
			{
				internAddTrapValues(cellX,cellY,delay,period,period2);
			}	
		}	
	}
	
	private void internAddTrapValues(int x, int y, int delay, int period, int period2)
	{
		// A later entry for the same cell replaces the earlier one, keeping at most one entry per
		// cell.
		int curVC = internGetTrapValueID(x,y);
		if (curVC >= 0)
		{
			m_cacheList.RemoveAt(curVC);
		}
		ValueCache vc = new ValueCache();
		vc.x = x;
		vc.y = y;
		vc.delay = delay; 
		vc.period = period;
		vc.period2 = period2;	
		
		m_cacheList.Add(vc);
	}
	
	
	public void getTrapValue(int x, int y, out int delay, out int period, out int period2)
	{
		delay = -1;
		period = -1;
		period2 = -1;
		
		if (m_cacheList == null)
		{
			return;	
		}
		
		int curVC = internGetTrapValueID(x,y);
		if (curVC >= 0)
		{
			// Delays below 0 and periods below 10 come back as -1, which TimedTrap treats as
			// keeping its default.
			delay = m_cacheList[curVC].delay >= 0 ? m_cacheList[curVC].delay : -1;
			period = m_cacheList[curVC].period >= 10 ? m_cacheList[curVC].period : -1;
			period2 = m_cacheList[curVC].period2 >= 10 ? m_cacheList[curVC].period2 : -1;
		}
	}
	
	private int internGetTrapValueID(int x, int y)
	{
		for (int i = 0; i < m_cacheList.Count; i++)
		{
			if (m_cacheList[i].x == x)
			{
				if (m_cacheList[i].y == y)
				{
					return i;
				}	
			}	
		}
		return -1;
	}
	
	public void setHardMode(bool hardMode)
	{
		m_hardMode = hardMode;	
	}
	#endregion
	
	private void SetCollectables(byte count)
	{
		if (count < 0)
			count = 0;
		// Caps the count at the number of symbol tiles in the room.
		if (count>m_nbOfSymbols)
			count = m_nbOfSymbols;
		
		m_collectedSymbols = count;
		CameraManager.Instance.UpdateCollectables();
	}
	
	public void collectCollectable(GameObject go, bool withSound)
	{
		if (go == null)
			return;
		Collectable coll = go.GetComponent<Collectable>();
		
		if (coll == null)
			return;
		
		int posID = getCollectedPositionID(go.transform.position);
		if (posID >= 0)
		{
			// Stored as ID plus one so that 0 can mean not collected.
			m_collectedSymbolIDs[posID] = (byte)(coll.SymbolID+1);
		}
		m_collectedOnes.Add(coll.SymbolID);
		if (withSound)
			AudioManager.Instance.PlaySound((AudioManager.AudioFile)Enum.Parse(typeof(AudioManager.AudioFile),"SE_Fruit"+coll.SymbolID), 1.0f);
		
		GameObject.Destroy(go);
		// Goes through SetCollectables, which caps the count and refreshes the camera's display.
		SetCollectables((byte)(m_collectedSymbols+1));
	}
	
	/// <summary>
	/// Called by each Collectable at Start. If its slot was collected before a revive, the object
	/// takes the stored symbol and is collected without sound.
	/// </summary>
	public void checkIsAlreadyCollected(GameObject go)
	{
		int posID = getCollectedPositionID(go.transform.position);
		if (m_collectedSymbolIDs[posID] > 0)
		{
			Collectable coll = go.GetComponent<Collectable>();
			
			coll.SymbolID = (byte)(m_collectedSymbolIDs[posID] - 1);
			collectCollectable(go, false);
		}
	}
	
	private int getCollectedPositionID(Vector2 pos)
	{
		// Compares truncated x and y, so any position within a symbol's cell finds its slot.
		// Returns -1 when no slot matches.
		for (int i=0; i<m_SymbolPositions.Length; i++)
		{
			if ((int)m_SymbolPositions[i].x == (int)pos.x && (int)m_SymbolPositions[i].y == (int)pos.y)
			{
				return i;
			}
		}
		return -1;
	}
}	
