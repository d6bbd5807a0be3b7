using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows which managers were launched and which of them have started.
/// </summary>
public static class MainManager
{
	private static List<Component> m_launched = new List<Component>();
	private static List<Component> m_started = new List<Component>();

	public static void launched(Component manager)
	{
		m_launched.RemoveAll(m => m == null);
		if (!m_launched.Contains(manager))
			m_launched.Add(manager);
	}

	public static void started(Component manager)
	{
		m_started.RemoveAll(m => m == null);
		m_started.Add(manager);
	}

	/// <summary>
	/// True once every launched manager has run its OnStart.
	/// </summary>
	public static bool loadingFinished()
	{
		foreach (Component manager in m_launched)
		{
			if (manager != null && !m_started.Contains(manager))
				return false;
		}
		return true;
	}
}
