/*
 * Bobs a collectible symbol up and down around its starting height and shows the sprite named
 * "symbol" plus its ID. In hard mode it also cycles through the symbol IDs. Start takes the symbol
 * ID from the room manager and then asks it whether this cell was already collected, which can
 * collect and destroy the object right away.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {
	public byte SymbolID = 0;
	public float SpeedY = 0.2f;
	public float MaxYDifference = 0.5f;
	public float TimeCollectableChange = 0.5f;
	
	private Transform m_myTransform;
	
	private tk2dSprite m_mySprite;
	
	private float m_baseY;
	
	private float m_diff;
	private bool m_floatUp = false;
	
	private float m_changeTime;
	
	private bool m_changeIt;
	
	void Awake()
	{
		m_myTransform = transform;
		
	}
	
	// Use this for initialization
	void Start () {
		m_mySprite = GetComponentInChildren<tk2dSprite>();
		SymbolID = RoomManager.Instance.SymbolType;
		m_baseY = m_myTransform.position.y;
		
		if (RoomManager.Instance.IsHardMode)
				m_changeIt = true;
		updateSprite();
		
		RoomManager.Instance.checkIsAlreadyCollected(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		// The offset moves SpeedY per second in the current direction. With MaxYDifference 0.5 it
		// swings between -0.5 and 0.5, flipping direction each time it is clamped to an edge.
		m_diff += (m_floatUp?1.0f:-1.0f)*SpeedY*TimeManager.Instance.DeltaTime;
		if (Mathf.Abs(m_diff) > MaxYDifference)
		{
			m_diff = MaxYDifference*(m_floatUp?1.0f:-1.0f);
			m_floatUp = !m_floatUp;
		}
		m_myTransform.position = new Vector3(m_myTransform.position.x, m_baseY+m_diff, m_myTransform.position.z);
		if (m_changeIt)
		{
			m_changeTime += TimeManager.Instance.DeltaTime;
			if (m_changeTime > TimeCollectableChange)
			{
				// Subtracting rather than zeroing keeps the leftover time, so uneven frames don't
				// slow the cycle.
				m_changeTime -= TimeCollectableChange;
				SymbolID++;
				// IDs wrap after 8. A starting ID above 8, such as the 9 given to rooms ending in
				// "_hm", becomes 0 at the first change.
				if (SymbolID > 8)
				{
					SymbolID = 0;
				}
				updateSprite();
			}
		}
	}
	
	private void updateSprite()
	{
		m_mySprite.SetSprite("symbol"+SymbolID);
	}
}
