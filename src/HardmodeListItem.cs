/*
 * Labels one hard-mode level with 1-based world-level numbers, so IDs 0 and 2 read "1-3". It shows
 * a checkmark when finished, a highlight when current, or an X when both.
 */
using UnityEngine;

public class HardmodeListItem : MonoBehaviour 
{
	public UILabel LevelName;
	public GameObject Checkmark;
	public GameObject XIcon;
	public GameObject Highlight;

	/**
	 * own Methods
	 */ 
	public void setValues(byte worldId, byte levelId, bool finished, bool current)
	{
		LevelName.text = CUtils.Format("{0:0}-{1:0}", worldId+1, levelId+1);
		Checkmark.SetActive( finished && !current );
		Highlight.SetActive( current && !finished );
		XIcon.SetActive( finished  &&  current );
	}
}
