/*
 * Spins the object about its local z axis at m_Rotation degrees per second, using scaled or
 * unaffected time, while keeping the x, y and z angles it started with.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour
{
	public float m_Rotation = 0.0f;
	public bool m_UnaffectedTime = false;

	private Transform m_myTransform;
	private Vector3 m_startRotation;
	private float m_z;

	void Awake()
	{
		this.m_myTransform = transform;
		this.m_startRotation = this.m_myTransform.localEulerAngles;
		this.m_z = 0;
	}
	
	void Update()
	{
		this.m_z += this.m_Rotation * (m_UnaffectedTime ? BaseManager<TimeManager>.Instance.UnaffectedDeltaTime : BaseManager<TimeManager>.Instance.DeltaTime);
		
		// Only values above 360 are wrapped, so with a negative m_Rotation m_z keeps growing more
		// negative.
		if (this.m_z > 360)
		{
			this.m_z %= 360;
		}
		
		this.m_myTransform.localRotation = Quaternion.Euler(new Vector3(this.m_startRotation.x, this.m_startRotation.y, this.m_startRotation.z + this.m_z));
	}
}
