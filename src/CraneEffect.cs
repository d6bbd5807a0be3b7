/*
 * Plays a crane effect that moves from StartY to EndY above its enabled position over
 * TimeForMovement seconds, closed and holding the character. It then opens, moves back over the
 * same time and asks the effect manager to remove it. OnEnable records the base local position.
 * Start and ResetMe restart the timer in the grabbing state, and setIsGrabbing keeps the three
 * child objects in step with that state.
 */
using UnityEngine;

public class CraneEffect : BaseEffectReseter {
	
	public float TimeForMovement = 1.0f;
	
	public float StartY;
	public float EndY;
	
	public GameObject CraneClose;
	public GameObject CraneOpen;
	public GameObject Character;
	
	private Transform myTransform;
	
	private float m_curTime;
	
	
	void Awake()
	{
		myTransform = transform;	
	}
	
	protected override void Start ()
	{
		base.Start();
		
		m_curTime = 0;
		setIsGrabbing(true);
	}
	
	private Vector3 m_startPosition;
	
	
	void OnEnable()
	{
		m_startPosition = myTransform.localPosition;
		myTransform.localPosition = m_startPosition + new Vector3(0,StartY,0);
	}
	
	// Update is called once per frame
	void Update () {
		float currentMove = 0;
		
		if (isGrabbing)
		{
			currentMove = m_curTime/TimeForMovement;
		} else {
			// On the way back, the fraction runs from 1 down to 0 as time goes from one to two
			// movement lengths. For example, with TimeForMovement 1 and time 1.5, currentMove is
			// 0.5.
			currentMove = 2-m_curTime/TimeForMovement;	
		}
		
		if (currentMove < 0)
			currentMove = 0;
		if (currentMove > 1.0f)
			currentMove = 1.0f;
		
		myTransform.localPosition = m_startPosition + new Vector3(0,StartY + currentMove*(EndY-StartY), 0);
		
		m_curTime += TimeManager.Instance.DeltaTime;
		
		if (isGrabbing && m_curTime > TimeForMovement)
		{
			setIsGrabbing(false);
		} else {
			if (!isGrabbing && m_curTime > 2*TimeForMovement)
			{
				EffectManager.Instance.DestroyMe(this);
			}
		}
	}
	
	private bool isGrabbing;
	
	private void setIsGrabbing(bool grabbing)
	{
		isGrabbing = grabbing;
		CraneClose.SetActive(grabbing);
		CraneOpen.SetActive(!grabbing);
		Character.SetActive(grabbing);
	}
	
	public override void ResetMe ()
	{
		base.ResetMe ();
		m_curTime = 0;
		setIsGrabbing(true);
	}
}
