/*
 * ProbeScene is a BaseLogic that records every callback the scene manager makes on it. SceneTests
 * adds these scenes through SceneManager and checks that they start and receive their parameters.
 * The tests also check which popup stays active as others are added or removed, where results go
 * when a scene is removed, and how switching passes through the Switching scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A scene as the scene manager drives it, noting what reaches it.</summary>
public class ProbeScene : BaseLogic
{
	/// <summary>
	/// Active is set and cleared only by the activation and deactivation callbacks.
	/// </summary>
	public bool Started, Active, Switched;
	public SceneParam Param;
	public List<string> Results = new List<string>();

	/// <summary>
	/// Setting this writes the base class's ACT_SCENE, so the scene identifies as the scene it was
	/// added as.
	/// </summary>
	public SceneList Name { set { ACT_SCENE = value; } }
	public override void OnStart() { base.OnStart(); Started = true; }
	public override void OnParam(SceneParam param) { base.OnParam(param); Param = param; }
	/// <summary>
	/// Only the identifier is kept, and the base method is not called.
	/// </summary>
	public override void OnResult(SceneResult result) { Results.Add(result.identifier); }
	public override void OnStateActivation() { Active = true; }
	public override void OnStateDeactivation() { Active = false; }
	public override void OnSwitched() { Switched = true; }
}

public class SceneTests : GameTest
{
	/// <summary>
	/// Asks the manager to add the scene with the given popup, param and top flags, then fetches
	/// the ProbeScene component and attaches an Activation component. The one frame at the end lets
	/// OnStart and OnParam run before the probe is returned.
	/// </summary>
	private static ProbeScene probe(SceneList name, bool popup = false, SceneParam param = null, bool top = true)
	{
		BaseManager<SceneManager>.Instance.AddScene(name, popup, param, top);
		ProbeScene scene = Scene<ProbeScene>(name);
		scene.Name = name;
		scene.gameObject.AddComponent<Activation>();
		Frames(1);
		return scene;
	}

	[Fact]
	public void StartupLaunchesTheSceneManagerAndQueuesTheBaseScenes()
	{
		// In its first frame, Startup loads MainCamera, Background and Loading in that order and
		// then removes itself.
		new GameObject("Startup").AddComponent<Startup>();
		Frames(1);

		Assert.Equal(new[] { "MainCamera", "Background", "Loading" }, EngineHost.LoadedLevels);
		Assert.True(Loaded(SceneList.MainCamera) && Loaded(SceneList.Background) && Loaded(SceneList.Loading));
		Assert.Null(GameObject.Find("Startup").GetComponent<Startup>());
	}

	[Fact]
	public void ScenesPopupsResultsAndSwitching()
	{
		ProbeScene title = probe(SceneList.Title, false, new SceneParam("welcome"));
		Assert.True(title.Started && title.Active);
		Assert.Equal("welcome", title.Param.identifier);

		ProbeScene popup = probe(SceneList.PopupHint, true);
		Assert.False(title.Active);
		Assert.True(popup.Active);

		// After one frame, the popup's object is destroyed and Unity's null comparison holds. The
		// title is active again and has received the "hint" result.
		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PopupHint, new SceneResult("hint"));
		Frames(1);
		Assert.True(popup == null);
		Assert.True(title.Active);
		Assert.Equal(new[] { "hint" }, title.Results);

		// The switch goes through the Switching scene. The title is gone by the time Options
		// loads, and Options gets OnSwitched before Switching unloads.
		title.SwitchScene(SceneList.Options);
		Scene<SwitchingScene>(SceneList.Switching);
		RunUntil(() => EngineHost.LoadedLevels.Contains("Options"));
		Assert.True(title == null);
		ProbeScene options = Scene<ProbeScene>(SceneList.Options);
		RunUntil(() => !Loaded(SceneList.Switching));
		Assert.True(options.Started && options.Switched);
		Assert.False(Loaded(SceneList.Title));
	}

	[Fact]
	public void RemovingPopupsBeforeOrAtTheActiveOneKeepsTheRightOneActive()
	{
		ProbeScene a = probe(SceneList.PopupHint, true);
		ProbeScene b = probe(SceneList.PopupBuyItem, true);
		// With top false, this popup is added below without taking over, so b stays active.
		ProbeScene c = probe(SceneList.PopupBuyMoney, true, null, false);
		Assert.True(b.Active);
		Assert.False(a.Active || c.Active);

		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PopupHint);
		Assert.True(b.Active);
		Assert.False(c.Active);

		// Removing a popup below the active one leaves b active, while removing the active popup
		// hands activation to c.
		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PopupBuyItem);
		Assert.True(c.Active);
	}

	[Fact]
	public void ResultsReachTheScenesLeftButNotTheRemovedPopup()
	{
		ProbeScene scene = probe(SceneList.PackageList);
		ProbeScene lower = probe(SceneList.PopupBuyItem, true);
		ProbeScene upper = probe(SceneList.PopupHint, true);

		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PopupHint, new SceneResult("buy"));
		// The removed scene does not get its own result, which is why PackageList's list holds
		// only "buy".
		BaseManager<SceneManager>.Instance.RemoveScene(SceneList.PackageList, new SceneResult("ignored"));

		Assert.Equal(new[] { "buy" }, scene.Results);
		Assert.Equal(new[] { "buy" }, lower.Results);
		Assert.Empty(upper.Results);
		Assert.True(lower.Active);
	}
}
