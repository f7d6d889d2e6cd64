/// <summary>
/// Storage for one Huffman table: 17 code-length counts, up to 256 symbol values and a ready flag;
/// getters return the live arrays for filling in place.
/// </summary>
internal class HuffmanTable {
	private readonly byte[] bits = new byte[17];

	private readonly byte[] values = new byte[256];

	private bool isReady;

	internal HuffmanTable() {
	}

	internal byte[] GetBits() {
		return bits;
	}

	internal byte[] GetValues() {
		return values;
	}

	public bool GetIsReady() {
		return isReady;
	}

	public void SetIsReady(bool value) {
		isReady = value;
	}
}
