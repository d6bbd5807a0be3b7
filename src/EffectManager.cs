using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the pooled effects. Each effect is the prefab Effects/ plus its EffectList name; an
/// effect handed back with DestroyMe is kept inactive and taken again by the next spawn of the same
/// effect.
/// </summary>
public class EffectManager : BaseManager<EffectManager>
{
	public enum EffectList
	{
		Text_321GO,
		Text_DeadAnimation,
		Text_WinningAnimation,
		TrapDartProjectile,
		TrapDartProjectile_Destroy,
		Char0_DieFall,
		Char1_DieFall,
		Char0_DieHit,
		Char1_DieHit,
		Char0_Crane,
		Char1_Crane
	}

	private Dictionary<EffectList, GameObject> m_prefabs = new Dictionary<EffectList, GameObject>();
	private List<BaseEffectReseter> m_pool = new List<BaseEffectReseter>();
	private List<BaseEffectReseter> m_spawned = new List<BaseEffectReseter>();

	public GameObject SpawnEffectAt(Vector3 position, EffectList effect)
	{
		return SpawnEffectAt(position, Quaternion.identity, effect);
	}

	public GameObject SpawnEffectAt(Vector3 position, Quaternion rotation, EffectList effect)
	{
		m_pool.RemoveAll(e => e == null);
		BaseEffectReseter reseter = m_pool.Find(e => e.myEffect == effect);

		if (reseter != null)
		{
			// Placed before it is switched on, so effects that take their position on enable see
			// the new one.
			m_pool.Remove(reseter);
			reseter.transform.position = position;
			reseter.transform.rotation = rotation;
			reseter.gameObject.SetActive(true);
			reseter.ResetMe();
		}
		else
		{
			GameObject go = GameObject.Instantiate(getPrefab(effect), position, rotation) as GameObject;
			reseter = go.GetComponent<BaseEffectReseter>();
			reseter.myEffect = effect;
		}

		m_spawned.Add(reseter);
		return reseter.gameObject;
	}

	public GameObject SpawnEffectAtCamera(Vector3 offset, EffectList effect)
	{
		return SpawnEffectAt(BaseManager<CameraManager>.Instance.theCamera.position + offset, effect);
	}

	public void DestroyMe(BaseEffectReseter effect)
	{
		if (!m_spawned.Remove(effect))
			return;
		effect.gameObject.SetActive(false);
		m_pool.Add(effect);
	}

	/// <summary>
	/// Hands back every effect still out.
	/// </summary>
	public void Reset()
	{
		foreach (BaseEffectReseter effect in m_spawned.ToArray())
		{
			if (effect != null)
				DestroyMe(effect);
		}
		m_spawned.Clear();
	}

	private GameObject getPrefab(EffectList effect)
	{
		if (!m_prefabs.ContainsKey(effect))
			m_prefabs[effect] = Resources.Load<GameObject>("Effects/" + effect.ToString());
		return m_prefabs[effect];
	}
}
