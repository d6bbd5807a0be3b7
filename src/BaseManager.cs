using UnityEngine;

/// <summary>
/// Singleton base of the managers. Instance creates the manager's own object on first use and keeps
/// it across level loads; the Unity calls are handed on to the virtual hooks.
/// </summary>
public class BaseManager<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				go.AddComponent<T>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Makes sure the manager exists and counts it among those loading waits for.
	/// </summary>
	public void launch()
	{
		MainManager.launched(this);
	}

	public void Awake()
	{
		// Set before OnAwake, so the hook may already reach Instance.
		s_instance = this as T;
		OnAwake();
	}

	public void Start()
	{
		OnStart();
		MainManager.started(this);
	}

	public void Update()
	{
		OnUpdate();
	}

	public void LateUpdate()
	{
		OnLateUpdate();
	}

	public virtual void OnAwake()
	{
	}

	public virtual void OnStart()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnLateUpdate()
	{
	}
}
