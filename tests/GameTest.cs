using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: plays the engine. Each test starts from an empty world and no saved profile,
/// with the game pointed at a game server stand-in of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly GameServer Server = GameServer.Start();
	private readonly TextWriter m_console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_ADDRESS", Server.Address);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
		EngineHost.Clear();
		foreach (string file in Directory.GetFiles(Application.persistentDataPath))
			File.Delete(file);
		Localization.language = "English";
		CUtils.ResetCultureInfo();
		CGlobals.IsMobile = true;
		UIButton.current = null;
		UIInput.current = null;
	}

	public void Dispose()
	{
		Console.SetOut(m_console);
		EngineHost.Clear();
		Server.Stop();
	}

	protected static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++)
			EngineHost.RunFrame(deltaTime);
	}

	/// <summary>Runs frames until the condition holds, giving the network time to answer.</summary>
	protected static void RunUntil(Func<bool> done, float seconds = 10f)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out");
			EngineHost.RunFrame(0.02f);
			Thread.Sleep(2);
		}
	}

	/// <summary>
	/// An object holding T, with a child object for each widget or object field T leaves empty, as
	/// a Unity scene holds them; array fields get three.
	/// </summary>
	protected static T Build<T>(string name) where T : Component
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		T logic = root.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(logic) != null)
				continue;
			if (f.FieldType.IsArray && isObject(f.FieldType.GetElementType()))
			{
				Array items = Array.CreateInstance(f.FieldType.GetElementType(), 3);
				for (int i = 0; i < 3; i++)
					items.SetValue(child(root, f.Name + i, f.FieldType.GetElementType()), i);
				f.SetValue(logic, items);
			}
			else if (isObject(f.FieldType))
				f.SetValue(logic, child(root, f.Name, f.FieldType));
		}
		root.SetActive(true);
		return logic;
	}

	/// <summary>The scene's root object, "Scn" and its name, with its logic and widgets.</summary>
	protected static T Scene<T>(SceneList name) where T : BaseLogic
	{
		return Build<T>("Scn" + name);
	}

	/// <summary>Opens a scene as the game does, with the scene manager finding its root object.</summary>
	protected static T Open<T>(SceneList name, bool popup = false, SceneParam param = null) where T : BaseLogic
	{
		BaseManager<SceneManager>.Instance.AddScene(name, popup, param);
		T scene = Scene<T>(name);
		Frames(1);
		return scene;
	}

	private static bool isObject(Type t)
	{
		return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
	}

	private static UnityEngine.Object child(GameObject root, string name, Type type)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		if (type == typeof(GameObject))
			return go;
		return type == typeof(Transform) ? go.transform : go.AddComponent(type);
	}

	/// <summary>Loads the game's data and saved profile, as the Loading scene starts it.</summary>
	protected static GameManager StartGame()
	{
		BaseManager<CameraManager>.Instance.create();
		BaseManager<PlayerManager>.Instance.create();
		GameManager game = BaseManager<GameManager>.Instance;
		BaseManager<TimeManager>.Instance.launch();
		Frames(1);
		return game;
	}

	/// <summary>Keeps what the game and the stand-ins log from now on (analytics, dialogs).</summary>
	protected static StringWriter KeepLog()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		return log;
	}

	/// <summary>Opens PackageList with what its scene holds: Activation, four shop categories, the shop item, the screenshot helper.</summary>
	protected static PackageListScene OpenPackageList()
	{
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PackageList);
		PackageListScene scene = Scene<PackageListScene>(SceneList.PackageList);
		scene.gameObject.AddComponent<Activation>();
		scene.ShopGrid = new UIGrid[4];
		scene.ShopParents = new GameObject[4];
		scene.ShopTextCategoryButtons = new RainbowColoredText[4];
		for (int i = 0; i < 4; i++)
		{
			scene.ShopParents[i] = new GameObject("ShopParent" + i);
			scene.ShopParents[i].transform.parent = scene.transform;
			scene.ShopGrid[i] = new GameObject("ShopGrid" + i).AddComponent<UIGrid>();
			scene.ShopGrid[i].transform.parent = scene.ShopParents[i].transform;
			scene.ShopTextCategoryButtons[i] = new GameObject("ShopCategory" + i).AddComponent<RainbowColoredText>();
			scene.ShopTextCategoryButtons[i].transform.parent = scene.transform;
		}
		ShopListItem item = Build<ShopListItem>("ShopPrefab");
		item.UIBtnBuy.gameObject.AddComponent<RainbowColoredText>();
		item.gameObject.SetActive(false);
		item.transform.parent = scene.transform;
		scene.ShopPrefab = item.gameObject;
		scene.ScreenshotHelper = Build<PackageListScreenshotHelper>("ScreenshotHelper");
		scene.ScreenshotHelper.transform.parent = scene.transform;
		Frames(1);
		return scene;
	}

	protected static bool Loaded(SceneList name)
	{
		return BaseManager<SceneManager>.Instance.isSceneLoaded(name);
	}

	/// <summary>An inactive object holding T and its widgets, as a scene keeps a prefab to copy.</summary>
	protected static T Prefab<T>(string name) where T : Component
	{
		T item = Build<T>(name);
		item.gameObject.SetActive(false);
		return item;
	}

	/// <summary>Children of the object, each holding a T, for array fields that need more than three.</summary>
	protected static T[] Children<T>(Component parent, string name, int count) where T : Component
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
			items[i] = (T)child(parent.gameObject, name + i, typeof(T));
		return items;
	}

	/// <summary>
	/// Checks that the Switching popup was asked to swap the two scenes and returns the parameter
	/// for the next scene; the popup is then closed, without playing the fade.
	/// </summary>
	protected static SceneParam Switched(SceneList from, SceneList to)
	{
		SceneManager manager = BaseManager<SceneManager>.Instance;
		GameScene switching = manager.listPopups.Find(s => s._name == SceneList.Switching);
		Assert.NotNull(switching);
		SwitchingParam param = (SwitchingParam)typeof(GameScene).GetField("_param", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(switching);
		Assert.Equal(from, param.prevScene);
		Assert.Equal(to, param.nextScene);
		new GameObject("Scn" + SceneList.Switching);
		Frames(1);
		manager.RemoveScene(SceneList.Switching);
		Frames(1);
		return (SceneParam)param.resObject;
	}
}
