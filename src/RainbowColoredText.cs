/*
 * Cycles the colour of whichever of UILabel, UIButton and tk2dTextMesh sit on the same object
 * through eight fixed colours, one step per ChangeTimer seconds of unscaled time. Start records
 * the original colours so OnDisable can restore them.
 */
using UnityEngine;

public class RainbowColoredText : MonoBehaviour {
	
	#region Attributes
		
		private float m_currentTimer;
		private int m_currentColor;
		private Color[] m_colorList;
		private UILabel m_label;
		private UIButton m_button;
		private tk2dTextMesh m_textmesh;
	
		private Color[] m_startColor;
	
		public float ChangeTimer = 0.1f;
		public bool OnDisableSetBackToOriginal = true;
		
	#endregion
	
	#region Functions
	
		// Use this for initialization
		void Start () {
			m_label = GetComponent<UILabel>();
			m_button = GetComponent<UIButton>();
			m_textmesh = GetComponent<tk2dTextMesh>();
			m_colorList = new[] {
				new Color(255f / 255f, 238f / 255f,  21f / 255f, 1f),
				new Color(255f / 255f, 169f / 255f,  74f / 255f, 1f),
				new Color(255f / 255f,  49f / 255f, 157f / 255f, 1f),
				new Color(222f / 255f,  38f / 255f, 255f / 255f, 1f),
				new Color(60f / 255f,  60f / 255f,  255f / 255f, 1f),
				new Color(74f / 255f, 169f / 255f,  255f / 255f, 1f),
				new Color(136f / 255f, 255f / 255f,  202f / 255f, 1f),
				new Color(146f / 255f,  255f / 255f,  47f / 255f, 1f),
			};
		
			// The order is fixed because OnDisable reads indices 0 to 5. An absent component
			// records white, which is never restored because restoring checks for null.
			m_startColor = new[] {
				(m_label != null) ? m_label.color : Color.white,
				(m_button != null) ? m_button.defaultColor : Color.white,
				(m_button != null) ? m_button.hover : Color.white,
				(m_button != null) ? m_button.pressed : Color.white,
				(m_button != null) ? m_button.disabledColor : Color.white,
				(m_textmesh != null) ? m_textmesh.color : Color.white,
			};
		}
		
		// Update is called once per frame
		void Update () {
			// Update
			m_currentTimer += BaseManager<TimeManager>.Instance.UnaffectedDeltaTime;
		
			// Subtracting keeps leftover time for the next interval. Only one step happens per
			// frame, even if several intervals have passed.
			if (m_currentTimer > ChangeTimer) {
				m_currentTimer -= ChangeTimer;
			
				// Change Color
				m_currentColor++;
				// The index is incremented before it is used, so the first change shows entry 1
				// rather than 0.
				if (m_currentColor >= m_colorList.Length) {
					m_currentColor = 0;
				}
				
				if (m_label != null) {
					m_label.color = m_colorList[m_currentColor];
				}
				if (m_button != null) {
					m_button.defaultColor = m_colorList[m_currentColor];
					m_button.hover = m_colorList[m_currentColor];
					// The button's disabled colour is not cycled, but OnDisable still restores it.
					m_button.pressed = m_colorList[m_currentColor];
				}
				if (m_textmesh != null) {
					m_textmesh.color = m_colorList[m_currentColor];
				}
				
				
			}
		}
		public void OnDisable()
		{
			if (!OnDisableSetBackToOriginal)
				return;
			
			// Any TweenColor on the object is destroyed before the stored colours are written
			// back.
			TweenColor tween = gameObject.GetComponent<TweenColor>();
			if (tween != null)
				Destroy(tween);
			
			if (m_label != null) {
				m_label.color = m_startColor[0];
			}
			if (m_button != null) {
				m_button.defaultColor = m_startColor[1];
				m_button.hover = m_startColor[2];
				m_button.pressed = m_startColor[3];
				m_button.disabledColor = m_startColor[4];
			}
			if (m_textmesh != null) {
				m_textmesh.color = m_startColor[5];
			}
		}
		
	#endregion
}
