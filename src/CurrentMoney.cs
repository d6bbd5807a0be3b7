/*
 * A label that counts its shown coin value toward the game manager's CoinsTimed. Each frame it
 * moves 10% of the gap and snaps to the target once within 1, and it is formatted with thousands
 * separators. The buy button opens the buy-money popup only after the mobile manager reports Init.
 */
using UnityEngine;

public class CurrentMoney : MonoBehaviour 
{
	private UILabel m_myLabel;
	private float m_oldMoney;

	/**
	 * Unity Methods 
	 */ 
	void Start() 
	{
		m_myLabel = GetComponent<UILabel>();
		m_oldMoney = BaseManager<GameManager>.Instance.CoinsTimed;

		setText();
	}
    
	/**
	 * Unity Methods 
	 */ 
	void Update() 
	{
		if (m_oldMoney != BaseManager<GameManager>.Instance.CoinsTimed)
		{
			m_oldMoney = Mathf.Lerp(m_oldMoney, BaseManager<GameManager>.Instance.CoinsTimed, 0.1f);

			if (Mathf.Abs(BaseManager<GameManager>.Instance.CoinsTimed - m_oldMoney) <= 1)
			{
				m_oldMoney = BaseManager<GameManager>.Instance.CoinsTimed;
			}

			setText();
		}
	}

	/**
	 * own methods
	 */ 
	private void setText()
	{
		m_myLabel.text = CUtils.Format("{0:#,0}", (int)m_oldMoney);
	}

	public void BtnBuyMoney()
	{
		if (!BaseManager<MobileManager>.Instance.Init)
		{
			return;
		}
		
		BaseManager<SceneManager>.Instance.AddScene(SceneList.PopupBuyMoney, true, true);
	}
}
