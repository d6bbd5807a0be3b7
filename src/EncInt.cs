/// <summary>
/// Keeps an int in memory in a scrambled bit layout: the setter stores Shuffle(value) and the
/// getter returns Unshuffle of it, so callers see the plain number.
/// </summary>
public class EncInt {

	private int m_value;

	public int Value {
		get {
			return Unshuffle(m_value);
		}
		set {
			m_value = Shuffle(value);
		}
	}

	private int Shuffle(int x) {
		int t = ((x >> 8) ^ x) & 0xff00;
		x = x ^ t ^ (t << 8);

		t = ((x >> 4) ^ x) & 0xf000f0;
		x = x ^ t ^ (t << 4);
		
		t = ((x >> 2) ^ x) & 0x0c0c0c0c;
		x = x ^ t ^ (t << 2);
		
		t = ((x >> 1) ^ x) & 0x22222222;
		x = x ^ t ^ (t << 1);

		x = x ^ 0x55555555;

		return x;
	}

	/// <summary>
	/// Reverses Shuffle by applying its mask and XOR swap steps in the opposite order.
	/// </summary>
	private int Unshuffle(int x) {
		x = x ^ 0x55555555;

		int t = ((x >> 1) ^ x) & 0x22222222;
		x = x ^ t ^ (t << 1);

		t = ((x >> 2) ^ x) & 0x0c0c0c0c;
		x = x ^ t ^ (t << 2);

		t = ((x >> 4) ^ x) & 0xf000f0;
		x = x ^ t ^ (t << 4);

		t = ((x >> 8) ^ x) & 0xff00;
		x = x ^ t ^ (t << 8);

		return x;
	}
}
