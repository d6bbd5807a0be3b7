/*
 * A timed trap whose main event makes its child TrapDartEye start a shot; the second event does
 * nothing.
 */
using UnityEngine;

public class TrapDartStatue : TimedTrap
{
	private TrapDartEye m_myEye;

	public void Start ()
	{
		this.m_myEye =  base.GetComponentInChildren<TrapDartEye> ();
		base.Start ();
	}

	protected override void raiseEvent ()
	{
		this.m_myEye.Shoot ();
	}

	protected override void raiseEvent2 ()
	{

	}
}
