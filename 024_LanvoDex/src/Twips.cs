/*
 * Stores an unsigned twip count, reported as one named entry and as its decimal string.
 */
using LanvoDex.Actions;

class Twips : ElementBase, IFormattableValue {

	internal Twips() {
	}

	internal Twips(uint A_0) {
		this.value = A_0;
	}

	public uint Value() {
		return this.value;
	}

	public void Value(uint A_0) {
		this.value = A_0;
	}

	/// <summary>
	/// Twenty twips make a point; float division keeps fractions, so 25 gives 1.25 and 240 gives
	/// 12.
	/// </summary>
	public float ToPoints() {
		return this.value / 20f;
	}

	public Entry[] GetEntries() {
		return new Entry[0];
	}

	Entry[] ElementBase.GetEntries() {
		return this.GetEntries();
	}

	public NamedEntry[] GetNamedEntries() {
		return new NamedEntry[]
		{
			new NamedEntry(PdfNamedAction.DecodeString("", 2), this.value.ToString())
		};
	}

	NamedEntry[] ElementBase.GetNamedEntries() {
		return this.GetNamedEntries();
	}

	/// <summary>
	/// Returns the raw twip count, not points, matching the named entry's value.
	/// </summary>
	public string FormatValue() {
		return this.value.ToString();
	}

	private uint value;
}
