/*
 * A level-select tile whose look is rebuilt by ChangeState from setter-stored data and MyState.
 * The setters only store values. Visuals change when ChangeState runs, which happens in Start and
 * whenever Update sees MyState differ from the last applied state. CenterIt scrolls the enclosing
 * list so this tile is in view.
 */
using UnityEngine;

public class LevelListItem : MonoBehaviour 
{
	private byte m_WID;
	private byte m_ID;

	public enum EMyState { Inactive, Active, Selected }
	public EMyState MyState = EMyState.Inactive;
	/// <summary>
	/// The state last drawn. Update compares against it so that a change to MyState redraws only
	/// once.
	/// </summary>
	private EMyState m_lastState = EMyState.Inactive;

	public UISprite[] spriteFruits;
	public UISprite spriteTime;
	public UISprite spriteCompleted;
	public UILabel LblLevelName;
	public UISprite spriteBackground;
	public GameObject GOLock;
	public GameObject SelectedBorder;
	private UISprite spriteBorder;

	private Collider m_myCollider;

	private short m_collectedFruits = 0;
	private bool m_isUnlocked = false;
	private short m_gotTime = 0;
	private bool m_completed = false;

	/// <summary>
	/// Properties
	/// </summary>
	public byte ID { get { return m_ID; } }

	/// <summary>
	/// Unity Methods
	/// </summary>
	void Start()
	{
		m_lastState = MyState;
		m_myCollider = GetComponent<Collider>();
		spriteBorder = GetComponent<UISprite>();
		ChangeState();
	}

	public void Update()
	{
		if (m_lastState != MyState)
		{
			ChangeState();
		}
	}

	/// <summary>
	/// Item Handlers
	/// </summary>
	public void setID(byte id)
	{
		m_ID = id;
	}
	public void setWID(byte worldID)
	{
		m_WID = worldID;
	}
	public void setFruits(short fruits)
	{
		m_collectedFruits = fruits;
	}

	public void setUnlocked(bool unlocked)
	{
		m_isUnlocked = unlocked;
	}

	public void setGotClock(short clock)
	{
		m_gotTime = clock;
	}

	public void setCompleted(bool completed)
	{
		m_completed = completed;
	}

	public void ChangeState()
	{
		// Before Start has cached the collider this does nothing, and Start calls it again
		// afterwards.
		if (m_myCollider == null)
		{
			return;
		}

		m_lastState = MyState;
		// Only an Active tile is tappable; Selected and Inactive tiles are not.
		m_myCollider.enabled = (MyState == EMyState.Active);

		for (int i = 0; i < spriteFruits.Length; i++)
		{
			spriteFruits[i].gameObject.SetActive(MyState != EMyState.Inactive);

			if (MyState != EMyState.Inactive)
			{
				spriteFruits[i].spriteName = "symbol" + m_ID;
				// Fruit slots below the collected count are white and the rest are dimmed. For
				// example, 2 collected lights slots 0 and 1.
				spriteFruits[i].color = m_collectedFruits > i ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1.0f);
			}
		}

		spriteBackground.color = m_isUnlocked ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		spriteBorder.color = spriteBackground.color;
		SelectedBorder.SetActive(MyState == EMyState.Selected);
		spriteCompleted.gameObject.SetActive(m_isUnlocked);
		GOLock.SetActive(!m_isUnlocked);
		spriteTime.gameObject.SetActive(m_isUnlocked);

		if (m_isUnlocked)
		{
			spriteCompleted.color = m_completed ? Color.white : Color.black;
			spriteTime.color = m_gotTime > 0 ? Color.white : Color.black;

			// A clock value of 3 shows clock2, 2 shows clock1, and anything else shows clock0. The
			// icon is blackened when the value is 0 or below.
			if (m_gotTime == 3)
			{
				spriteTime.spriteName = "clock2";
			}
			else if (m_gotTime == 2)
			{
				spriteTime.spriteName = "clock1";
			}
			else
			{
				spriteTime.spriteName = "clock0";
			}
		}

		LblLevelName.text = (m_WID + 1) + "-" + (m_ID + 1);
	}


    public void CenterIt()
    {
		UICenterOnChild tCenter = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		UIPanel tPanel = NGUITools.FindInParents<UIPanel>(gameObject);

		// A centring component takes precedence. If it exists but is disabled, nothing moves.
		if (tCenter != null)
		{
			if (tCenter.enabled)
			{
				tCenter.CenterOn(transform);
			}
		}
		else if (tPanel != null && tPanel.clipping != UIDrawCall.Clipping.None)
		{
			UIScrollView tScrollView = tPanel.GetComponent<UIScrollView>();
			// Negates the tile's position in panel space so the content shifts the tile to the
			// panel origin. Axes the scroll view cannot move along are zeroed, then the view is
			// pulled back inside its bounds.
			Vector3 offset = -tPanel.cachedTransform.InverseTransformPoint(transform.position);

			if (!tScrollView.canMoveHorizontally)
			{
				offset.x = 0;
			} 

			if (!tScrollView.canMoveVertically)
			{
				offset.y = 0;
			}

			tScrollView.MoveRelative(offset);
			tScrollView.RestrictWithinBounds(true);
		}
	}
}
