/*
 * Turns touches on ControllerButton colliders into a joystick value for the player manager. Each
 * finger gets a Click entry holding its current direction. changePosition and resetClick keep
 * m_dX/m_dY equal to the sum of all entries' directions by taking away the old value before adding
 * the new one. Each frame, Update raycasts moving touches and ends by passing the clamped sum to
 * SetController.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerInput : MonoBehaviour 
{
	private List<Click> m_listClicks;

	private class Click
	{
		public int FingerID = 0;
		public Vector2 Position = Vector2.zero;
		public GameObject GO = null;

		public Click(int touchID)
		{
			FingerID = touchID;
			Position = Vector2.zero;
			GO = null;
		}
	}

	private UIWidget m_lastWidget = null;

	/**
	 * Unity Methods
	 */ 
	void Start() 
	{
		m_listClicks = new List<Click>();
	}

	/**
	 * Own Methods
	 */ 

	private float m_dX = 0;
	/// <summary>
	/// Running sum of every Click's Position. It is changed only through changePosition and
	/// resetClick, so it stays in step with the list.
	/// </summary>
	private float m_dY = 0;

	private void updateController()
	{
		// Each axis is clamped to -1..1 by sign, so two fingers both pushing right (sum 2) still
		// give 1.
		float dX = Mathf.Abs(m_dX) > 1 ? Mathf.Sign(m_dX) : m_dX;
		float dY = Mathf.Abs(m_dY) > 1 ? Mathf.Sign(m_dY) : m_dY;
		BaseManager<PlayerManager>.Instance.SetController(dX, dY);
	}

	/**
	 * Unity Methods
	 */ 
	void Update() 
	{
		int touchCount = Input.touchCount;

		// Without diagonal controls, only the first touch is read.
		if (!CGlobals.ControlsAllowDiagonal)
		{
			if (touchCount > 1)
			{
				touchCount = 1;
			}
		}

		for (int i = 0; i < touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			int clickIndex = getClickID(touch.fingerId);

			if (touch.phase == TouchPhase.Began)
			{
				resetClick(clickIndex);
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				resetClick(clickIndex);
				// The click is reset before removal so that the finger's direction leaves the
				// running sum.
				m_listClicks.RemoveAt(clickIndex);
			}
			else if(touch.phase == TouchPhase.Moved)
			{
				RaycastHit hit;
				bool didHit = UICamera.Raycast(touch.position, out hit);
			
				if (didHit && hit.collider.gameObject != null)
				{
					ControllerButton button = hit.collider.gameObject.GetComponent<ControllerButton>();

					if(button != null)
					{
						m_listClicks[clickIndex].GO = hit.collider.gameObject;

						if(button.needPerfectHit())
						{
							// Caches the widget for its size; refreshed when the finger is on
							// another button.
							if (m_lastWidget == null || m_lastWidget.gameObject != m_listClicks[clickIndex].GO)
							{
								m_lastWidget = m_listClicks[clickIndex].GO.GetComponent<UIWidget>();
							}

							Vector2 hitPoint = m_listClicks[clickIndex].GO.transform.InverseTransformPoint(hit.point);
							// Divides the local hit point by half the widget size, giving -1..1
							// from edge to edge. For example, x 30 on a 120-wide widget gives 0.5.
							hitPoint = new Vector2(2 * hitPoint.x /  m_lastWidget.width, 2 * hitPoint.y / m_lastWidget.height);
							changePosition(clickIndex, button.getDirection(hitPoint));
						}
						else
						{
							changePosition(clickIndex, button.Direction);
						}
					}
					else
					{
						resetClick(clickIndex);
					}
				}
				else
				{
					resetClick(clickIndex);
				}
			}
		}

		updateController();
	}

	/**
	 * Helper Methods 
	 */ 

	private int getClickID(int fingerID)
	{
		// Returns the index for a finger. If none exists yet, it adds a zero Click, so a finger
		// first seen in any phase still gets an entry.
		for (int i = 0; i < m_listClicks.Count; i++)
		{
			if (m_listClicks[i].FingerID == fingerID)
			{
				return i;
			}
		}

		m_listClicks.Add(new Click(fingerID));
		return m_listClicks.Count - 1;
	}

	private void resetClick(int id)
	{
		m_listClicks[id].GO = null;
		m_dX -= m_listClicks[id].Position.x;
		m_dY -= m_listClicks[id].Position.y;

		m_listClicks[id].Position = Vector2.zero;
	}

	private void changePosition(int id, Vector2 newpos)
	{
		m_dX -= m_listClicks[id].Position.x;
		m_dY -= m_listClicks[id].Position.y;

		m_listClicks[id].Position = newpos;

		m_dX += m_listClicks[id].Position.x;
		m_dY += m_listClicks[id].Position.y;
	}

}
