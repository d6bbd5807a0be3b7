// Stand-in for Stan's Assets' SA_Singleton<T>, the base of the Android plug-in's managers: the
// instance is made on first use on an object of its own that survives level loads.
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<T>();
			}
			return s_instance;
		}
	}
}
