/*
 * Scene logic that only sets its scene ID to MainCamera.
 */
using UnityEngine;

public class MainCameraScene : BaseLogic
{
	public MainCameraScene()
	{
		ACT_SCENE = SceneList.MainCamera;
	}
}
