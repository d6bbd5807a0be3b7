/*
 * Shows a tip image and localized text from a two-element string array passed with "hint": the
 * sprite name first, the localization key second. OK sends back a "hint" result.
 */
using UnityEngine;
public class PopupHintScene : BaseLogic 
{
	public UISprite SpriteTip;
	public UILabel LblTip;
	
	public PopupHintScene()
	{
		ACT_SCENE = SceneList.PopupHint;
	}
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);

		if ( param.identifier == "hint" && param.resObject is string[] )
        {
			string[] tips = (string[])( param.resObject );
			// The array needs at least two entries; a shorter one throws IndexOutOfRangeException.
			setImage(tips[0], tips[1]);
			
		}
	}
	
	private void setImage (string spriteName, string localizationKey)
	{
		SpriteTip.spriteName = spriteName;
		LblTip.text = Localization.Get(localizationKey);
	}	
	

	
	public void BtnOK()
    {
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "hint" ) );
		
	}
}
