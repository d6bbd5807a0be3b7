/*
 * Base class for effects that are reset and reused. On Start it collects the reseter components
 * found on its children, and ResetMe cascades through them, so one call on the root restarts the
 * whole effect hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseEffectReseter : MonoBehaviour
{
	private EffectManager.EffectList m_myEffect;
	public EffectManager.EffectList myEffect { get { return this.m_myEffect; } set { this.m_myEffect = value; } }

	private BaseEffectReseter[] m_childReseters = null;

	protected virtual void Start ()
	{
		List<BaseEffectReseter> childReseters = new List<BaseEffectReseter>();
		// Left null when no child has a reseter, and ResetMe checks for null before looping.
		this.m_childReseters = null;

		// Only direct children are scanned; deeper levels are still reached because each child
		// reseter runs its own Start and cascades in turn.
		for (int i = 0; i < this.transform.childCount; i++)
		{
			BaseEffectReseter childReseter = this.transform.GetChild(i).GetComponent<BaseEffectReseter>();

			if (childReseter != null)
				childReseters.Add(childReseter);
		}

		if (childReseters.Count > 0)
			this.m_childReseters = childReseters.ToArray();
	}

	public virtual void ResetMe ()
	{
		if (this.m_childReseters != null)
			for (int i = 0; i < this.m_childReseters.Length; i++)
				this.m_childReseters[i].ResetMe();
	}
}
