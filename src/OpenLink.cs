/*
 * Opens TargetLink through Application.OpenURL when open is called.
 */
using UnityEngine;

public class OpenLink : MonoBehaviour 
{
	public string TargetLink = string.Empty;

	/**
	 * own Methods
	 */ 
	public void open()
	{
		Application.OpenURL(TargetLink);
	}
}
