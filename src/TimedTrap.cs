/*
 * Base for traps driven by the room manager's 0.1 second ticks. At Start a trap registers itself
 * and reads the timing for its cell (position plus SearchPosition), keeping defaults wherever -1
 * comes back. Tick subtracts the delay and fires raiseEvent and raiseEvent2 once their thresholds
 * are reached. Each threshold then advances by the full cycle, Period plus Period2.
 */
using UnityEngine;

public abstract class TimedTrap : MonoBehaviour {

	protected int Ticks_Delay = 0;
	
	protected int Ticks_Period = 30;
	
	protected int Ticks_Period2 = 0;
	
	public Vector2 SearchPosition = new Vector2(0,0);
	
	public void Start () {
		RoomManager.Instance.registerTrap(this);
		
		int delay;
		int period;
		int period2;
		RoomManager.Instance.getTrapValue((int)(transform.position.x+SearchPosition.x),(int)(transform.position.y+SearchPosition.y), out delay, out period, out period2);
		if (delay >= 0)
		{
			Ticks_Delay = delay;
		}
		if (period >= 0)
		{
			Ticks_Period = period;
		}
		
		if (period >= 0)
		{
			Ticks_Period = period;
		}
		if (period2 >= 0)
		{
			Ticks_Period2 = period2;	
		}
		if (Ticks_Period > 0) {
			m_needTick0 = Ticks_Period;
		}
		if (Ticks_Period2 > 1) {
			// The second event falls two ticks before the first cycle ends. With period 30 and
			// period2 10, the first events come at ticks 30 and 38 and then repeat every 40.
			m_needTick1 = Ticks_Period+Ticks_Period2 - 2;
		}
	}
	
	private int m_needTick0 = -1;
	private int m_needTick1 = -1;
	
	public void Tick(int tick)
	{
		int curTick = tick-Ticks_Delay;
		
		if (curTick < 0)
			return;
		if (Ticks_Period>0 && curTick >= m_needTick0)
		{
			internEvent();	
			
		}
		if (Ticks_Period2>0 && curTick >= m_needTick1)
		{
			internEvent2();
		}
	}
	
	private void internEvent()
	{
		m_needTick0 += Ticks_Period + Ticks_Period2;
		raiseEvent();
	}
	
	private void internEvent2()
	{
		m_needTick1 += Ticks_Period + Ticks_Period2;
		raiseEvent2();
	}
	
	protected abstract void raiseEvent();
	
	protected abstract void raiseEvent2();
}
