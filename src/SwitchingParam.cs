/*
 * Scene parameter "switching" naming the previous and next scene and carrying an optional nested
 * SceneParam.
 */
using System;

public class SwitchingParam : SceneParam
{
	public SceneList prevScene;
	public SceneList nextScene;

	public SwitchingParam(SceneList pvScn, SceneList nxtScn) : this(pvScn, nxtScn, null)
	{}
	
	public SwitchingParam(SceneList pvScn, SceneList nxtScn, SceneParam prm) : base("switching", String.Empty, prm)
	{
		nextScene = nxtScn;
		prevScene = pvScn;
	}
}
