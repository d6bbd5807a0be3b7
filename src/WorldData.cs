/*
 * Holds one world's unlock requirements and, for each level, the bronze, silver and gold time
 * limits and a reward, all kept in ObscuredTypes wrappers. A world can be built empty for an id,
 * filled through setRequirements and setValues, written with seralize and read back by the
 * MemoryStream constructor. The stream holds a version, a hash, the id, the unlock flag, the three
 * requirement values (only when the flag is set), then a count and four values per level, all in
 * encrypted raw form. Loading recomputes the hash over the fields it read and throws if it
 * differs.
 */
using System.IO;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WorldData
{
	private ObscuredByte m_MyID;
	public byte MyID { get { return m_MyID; } }

	private ObscuredBool m_needToUnlock = true;
	public bool NeedToUnlock { get { return m_needToUnlock; } }

	private ObscuredShort m_needFruits = 0;
	public short NeedFruits { get { return m_needFruits; } }

	private ObscuredShort m_needTimePoints = 0;
	public short NeedTimePoints { get { return m_needTimePoints; } }

	private ObscuredInt m_needHighscore = 0;
	public int NeedHighscore { get { return 0; } }

	public ObscuredInt[] m_rewardList;

	private struct TimeData
	{
		public ObscuredFloat SecForBronze;
		public ObscuredFloat SecForSilver;
		public ObscuredFloat SecForGold;

		public TimeData(float secForBronze, float secForSilver, float secForGold)
		{
			SecForBronze = secForBronze;
			SecForSilver = secForSilver;
			SecForGold = secForGold;
		}
	}
	private TimeData[] m_myTimeData;

	public WorldData(byte id)
	{
		this.m_MyID = id;

		this.m_needToUnlock = false;

		// Arrays are sized to CGlobals.MAX_LEVEL, and the level methods index them directly, so a
		// level at or past that size throws IndexOutOfRangeException.
		this.m_myTimeData = new TimeData[CGlobals.MAX_LEVEL];
		this.m_rewardList = new ObscuredInt[CGlobals.MAX_LEVEL];

		for (int i = 0; i < this.m_rewardList.Length; i++)
			this.m_rewardList[i] = 0;
	}

	public WorldData(MemoryStream ms)
	{
		int ver = CUtils.ReadFromStreamInt(ms);
		// Any stream whose first int is not 1001 is rejected.
		if (ver != 1001)
			throw new OutOfDateException("world data corrupted");

		string crc = CUtils.ReadFromStreamString(ms);

		this.m_MyID.SetEncrypted(CUtils.ReadFromStreamByte(ms));

		// The flag decides whether the three requirement values follow; when it is false they keep
		// their zero initialisers.
		this.m_needToUnlock.SetEncrypted(CUtils.ReadFromStreamInt(ms));
		if (this.m_needToUnlock)
		{
			this.m_needFruits.SetEncrypted(CUtils.ReadFromStreamShort(ms));
			this.m_needTimePoints.SetEncrypted(CUtils.ReadFromStreamShort(ms));
			this.m_needHighscore.SetEncrypted(CUtils.ReadFromStreamInt(ms));
		}

		// The level count comes from the stream, so a loaded world can hold a different number of
		// levels than MAX_LEVEL.
		int cd = CUtils.ReadFromStreamInt(ms);
		this.m_myTimeData = new TimeData[cd];
		this.m_rewardList = new ObscuredInt[cd];
		for (int i = 0; i < cd; i++)
		{
			// C# evaluates arguments left to right, so the three reads come in bronze, silver,
			// gold order, matching seralize; each is decrypted from its int form before TimeData
			// wraps it again.
			this.m_myTimeData[i] = new TimeData(ObscuredFloat.Decrypt(CUtils.ReadFromStreamInt(ms)), ObscuredFloat.Decrypt(CUtils.ReadFromStreamInt(ms)), ObscuredFloat.Decrypt(CUtils.ReadFromStreamInt(ms)));
			this.m_rewardList[i].SetEncrypted(CUtils.ReadFromStreamInt(ms));
		}

		// This check comes last because the hash covers fields read above.
		if (crc != this.getCRC())
			throw new InvalidCRCException("world data corrupted");
	}

	public void seralize(MemoryStream ms)
	{
		CUtils.WriteToStream(ms, 1001);
		// The hash is taken from the current values, and the reader compares it against its own
		// recomputation, so the hashed fields must round-trip exactly.
		CUtils.WriteToStream(ms, this.getCRC());
		CUtils.WriteToStream (ms, this.m_MyID.GetEncrypted());

		CUtils.WriteToStream (ms, this.m_needToUnlock.GetEncrypted());

		// The requirement values are written only under the same flag test the reader uses, which
		// keeps the two layouts in step.
		if (this.m_needToUnlock)
		{
			CUtils.WriteToStream(ms, this.m_needFruits.GetEncrypted());
			CUtils.WriteToStream(ms, this.m_needTimePoints.GetEncrypted());
			CUtils.WriteToStream(ms, this.m_needHighscore.GetEncrypted());
		}

		CUtils.WriteToStream (ms, this.m_myTimeData.Length);
		for (int i = 0; i < this.m_myTimeData.Length; i++)
		{
			CUtils.WriteToStream (ms, this.m_myTimeData [i].SecForBronze.GetEncrypted());
			CUtils.WriteToStream (ms, this.m_myTimeData [i].SecForSilver.GetEncrypted());
			CUtils.WriteToStream (ms, this.m_myTimeData [i].SecForGold.GetEncrypted());
			CUtils.WriteToStream(ms, this.m_rewardList[i].GetEncrypted());
		}
	}

	private string getCRC()
	{
		// A fixed string that is put before the values before hashing.
		string add = "CRC_SALT_PLACEHOLDER";

		add += this.m_MyID.ToString();

		add += this.m_needToUnlock.ToString();
		add += this.m_needFruits.ToString();
		add += this.m_needTimePoints.ToString();
		add += this.m_needHighscore.ToString();

		// Only the times are added for each level; reward values are not part of the hash.
		for (int i = 0; i < this.m_myTimeData.Length; i++)
		{
			add += this.m_myTimeData [i].SecForBronze;
			add += this.m_myTimeData [i].SecForSilver;
			add += this.m_myTimeData [i].SecForGold;
		}

		return CUtils.CreateMD5(add);
	}

	public void setRequirements(short needFruits, short needTimePoints, int needHighscore)
	{
		this.m_needToUnlock = true;
		this.m_needFruits = needFruits;
		this.m_needTimePoints = needTimePoints;
		this.m_needHighscore = needHighscore;
	}

	/// <summary>
	/// The values are zeroed too, as a load gives them when no requirements are saved.
	/// </summary>
	public void clearRequirements()
	{
		this.m_needToUnlock = false;
		this.m_needFruits = 0;
		this.m_needTimePoints = 0;
		this.m_needHighscore = 0;
	}

	public float getBronzeTime(byte level)
	{
		return this.m_myTimeData[level].SecForBronze;
	}

	public float getSilverTime(byte level)
	{
		return this.m_myTimeData[level].SecForSilver;
	}

	public float getGoldTime(byte level)
	{
		return this.m_myTimeData[level].SecForGold;
	}

	/// <summary>
	/// Returns 0 to 3 points by the best tier whose limit the time does not exceed. With limits 60,
	/// 45 and 30, a time of 40 gives 2, and a time equal to a limit reaches that tier.
	/// </summary>
	public byte getTimePointsByTime(byte level, float time)
	{
		if (time > this.m_myTimeData[level].SecForBronze)
			return 0;
		if (time > this.m_myTimeData[level].SecForSilver)
			return 1;
		if (time > this.m_myTimeData[level].SecForGold)
			return 2;

		return 3;
	}

	public void setValues(byte level, float bronzeTime, float silverTime, float goldTime, int reward)
	{
		// TimeData is a struct, so the array slot is replaced as a whole.
		this.m_myTimeData [level] = new TimeData (bronzeTime, silverTime, goldTime);


		this.m_rewardList[level] = reward;
	}

	public int getReward(byte level)
	{
		return this.m_rewardList[level];
	}
}
