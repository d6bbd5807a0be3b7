/// <summary>
/// Every scene and popup; the name is the Unity scene's name, and its root object is "Scn" plus
/// the name. EMPTY stands for no scene.
/// </summary>
public enum SceneList
{
	EMPTY,
	MainCamera,
	Background,
	Loading,
	Title,
	Options,
	Controls,
	Language,
	Progress,
	About,
	PackageList,
	LevelList,
	Ingame,
	Switching,
	PopupBuyItem,
	PopupBuyMoney,
	PopupBuyStarterPackage,
	PopupDailyLogin,
	PopupHardModeFinish,
	PopupHardModeNextRoom,
	PopupHint,
	PopupInviteFriends,
	PopupNormalModeDie,
	PopupNormalModeWin,
	PopupPreIngame,
	PopupReceiveReward,
	PopupRequestAccountReset,
	PopupRequestUnlockWorld,
	PopupTimeModeDie,
	PopupTimeModeWin
}
