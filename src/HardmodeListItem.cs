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
	public void setValues(byte wid, byte lid, bool finished, bool current)
	{
		// Ids are zero-based; world 0 level 2 is shown as 1-3.
		LevelName.text = CUtils.Format("{0:0}-{1:0}", wid+1, lid+1);
		// The three icons are exclusive: finished shows a checkmark, current shows a highlight,
		// both shows the X.
		Checkmark.SetActive( finished && !current );
		Highlight.SetActive( current && !finished );
		XIcon.SetActive( finished  &&  current );
	}
}
