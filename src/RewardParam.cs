/*
 * Scene parameter holding a first-in, first-out queue of rewards, each flagged as item or not with
 * an int value. Callers peek with nextRewardIsItem and getNextValue, then pop; on an empty queue
 * these give false, 0 and do nothing.
 */
using System;
using System.Collections.Generic;

public class RewardParam : SceneParam
{
	private List<MyReward> m_rewards;
	
	public RewardParam() : base("reward", String.Empty, null)
	{
		m_rewards = new List<MyReward>();
	}
	
	public void AddReward(bool typeItem, int value)
	{
		m_rewards.Add(new MyReward(typeItem, value));
	}
	
	public bool hasNextReward()
	{
		return m_rewards.Count > 0x00;
	}
	
	public bool nextRewardIsItem()
	{
		if (m_rewards.Count == 0x00)
		{
			return false;
		}
		else
		{
			return m_rewards[0x00].TypeItem;
		}
	}
	
	public int getNextValue()
	{
		if (m_rewards.Count == 0x00)
		{
			return 0x00;
		}
		else
		{
			return m_rewards[0x00].Value;
		}
	}
	
	public void pop()
	{
		if (m_rewards.Count == 0x00)
		{
			return;
		}
		
		m_rewards.RemoveAt(0x00);
	}
	
	private struct MyReward
	{
		public bool TypeItem;
		public int Value;
		
		public MyReward(bool typeItem, int value)
		{
			TypeItem = typeItem;
			Value = value;
		}
	}
}
