/*
 * Wraps a 16-bit flag word read from a stream, with bits numbered from the most significant: bit 0
 * is 0x8000 and bit 15 is 0x0001.
 */
using System.Runtime.CompilerServices;

internal class RecordFlags {
	public RecordFlags() {
	}

	internal RecordFlags(ushort A_0) {
		this.flags = A_0;
	}

	[SpecialName]
	public bool IsBitThree() {
		return this.TestBit(3);
	}

	[SpecialName]
	public bool IsBitFour() {
		return this.TestBit(4);
	}

	[SpecialName]
	public bool IsBitOne() {
		return this.TestBit(1);
	}

	[SpecialName]
	public int Value() {
		return (int)this.flags;
	}

	public void Read(sprἾ A_0) {
		this.flags = A_0.ReadUInt16();
	}

	public int LowByte() {
		return this.ExtractBits(8, 15);
	}

	public bool TestBit(int A_0) {
		return BitZalnenor.HasAnyBit(this.flags, (ushort)(1 << 15 - A_0));
	}

	public int ExtractBits(int A_0, int A_1) {
		// Returns bits A_0 through A_1 inclusive. For example, (8, 15) shifts left 8, masks to 16
		// bits, then shifts right 8, which yields the low byte.
		return ((int)this.flags << A_0 & 65535) >> 15 - (A_1 - A_0);
	}

	private ushort flags;
}
