// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes), a small
// working replacement: the value is kept XOR-ed with a fixed key, converts both ways with its raw
// type, and ToString gives the plain value. Saved profiles depend on the keys staying fixed.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Unlike the toolkit's type, which can also keep a plain decoy copy for its cheating detector
	/// and move to a new key, this stub keeps only the XOR-ed value under one constant key and
	/// detects no tampering; the other structs below do the same.
	/// </summary>
	public struct ObscuredInt
	{
		private const int KEY = 444444;
		private int m_hidden;
		private bool m_inited;

		public static int Encrypt(int value) { return value ^ KEY; }
		public static int Decrypt(int value) { return value ^ KEY; }

		public int GetEncrypted() { return m_inited ? m_hidden : Encrypt(0); }

		public void SetEncrypted(int encrypted)
		{
			m_hidden = encrypted;
			m_inited = true;
		}

		public static implicit operator ObscuredInt(int value)
		{
			ObscuredInt o = new ObscuredInt();
			o.SetEncrypted(Encrypt(value));
			return o;
		}

		public static implicit operator int(ObscuredInt o) { return Decrypt(o.GetEncrypted()); }

		public override string ToString() { return ((int)this).ToString(); }
	}

	public struct ObscuredFloat
	{
		private const int KEY = 230887;
		private int m_hidden;
		private bool m_inited;

		public static int Encrypt(float value) { return BitConverter.SingleToInt32Bits(value) ^ KEY; }
		public static float Decrypt(int value) { return BitConverter.Int32BitsToSingle(value ^ KEY); }

		public int GetEncrypted() { return m_inited ? m_hidden : Encrypt(0f); }

		public void SetEncrypted(int encrypted)
		{
			m_hidden = encrypted;
			m_inited = true;
		}

		public static implicit operator ObscuredFloat(float value)
		{
			ObscuredFloat o = new ObscuredFloat();
			o.SetEncrypted(Encrypt(value));
			return o;
		}

		public static implicit operator float(ObscuredFloat o) { return Decrypt(o.GetEncrypted()); }

		public override string ToString() { return ((float)this).ToString(); }
	}

	public struct ObscuredByte
	{
		private const byte KEY = 244;
		private byte m_hidden;
		private bool m_inited;

		public static byte Encrypt(byte value) { return (byte)(value ^ KEY); }
		public static byte Decrypt(byte value) { return (byte)(value ^ KEY); }

		public byte GetEncrypted() { return m_inited ? m_hidden : Encrypt(0); }

		public void SetEncrypted(byte encrypted)
		{
			m_hidden = encrypted;
			m_inited = true;
		}

		public static implicit operator ObscuredByte(byte value)
		{
			ObscuredByte o = new ObscuredByte();
			o.SetEncrypted(Encrypt(value));
			return o;
		}

		public static implicit operator byte(ObscuredByte o) { return Decrypt(o.GetEncrypted()); }

		public override string ToString() { return ((byte)this).ToString(); }
	}

	public struct ObscuredShort
	{
		private const short KEY = 214;
		private short m_hidden;
		private bool m_inited;

		public static short Encrypt(short value) { return (short)(value ^ KEY); }
		public static short Decrypt(short value) { return (short)(value ^ KEY); }

		public short GetEncrypted() { return m_inited ? m_hidden : Encrypt(0); }

		public void SetEncrypted(short encrypted)
		{
			m_hidden = encrypted;
			m_inited = true;
		}

		public static implicit operator ObscuredShort(short value)
		{
			ObscuredShort o = new ObscuredShort();
			o.SetEncrypted(Encrypt(value));
			return o;
		}

		public static implicit operator short(ObscuredShort o) { return Decrypt(o.GetEncrypted()); }

		public override string ToString() { return ((short)this).ToString(); }
	}

	public struct ObscuredBool
	{
		private const byte KEY = 215;
		private int m_hidden;
		private bool m_inited;

		public static int Encrypt(bool value) { return (value ? 213 : 181) ^ KEY; }
		public static bool Decrypt(int value) { return (value ^ KEY) == 213; }

		public int GetEncrypted() { return m_inited ? m_hidden : Encrypt(false); }

		public void SetEncrypted(int encrypted)
		{
			m_hidden = encrypted;
			m_inited = true;
		}

		public static implicit operator ObscuredBool(bool value)
		{
			ObscuredBool o = new ObscuredBool();
			o.SetEncrypted(Encrypt(value));
			return o;
		}

		public static implicit operator bool(ObscuredBool o) { return Decrypt(o.GetEncrypted()); }

		public override string ToString() { return ((bool)this).ToString(); }
	}
}
