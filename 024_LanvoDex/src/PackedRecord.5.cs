internal partial class PackedRecord : RecordBase {
	public short GetCode() {
		return code;
	}

	public void SetCode(short value) {
		code = value;
	}

	public bool GetFlagged() {
		return flagged;
	}

	public void SetFlagged(bool value) {
		flagged = value;
	}

	public uint GetOffset() {
		return offset;
	}

	public void SetOffset(uint value) {
		offset = value;
	}

	public short GetLevel() {
		return level;
	}

	public void SetLevel(short value) {
		level = value;
	}

	/// <summary>
	/// Only the low 12 bits give code and bit 12 gives flagged, so 0x1ABC yields code 0xABC with
	/// flagged true. The last ushort keeps level in its upper 12 bits, so 0x0350 yields 53.
	/// </summary>
	protected override void Read(System.IO.BinaryReader reader) {
		ushort packed = reader.ReadUInt16();
		code = (short)(packed & 0xfff);
		flagged = (packed >> 12 & 1) == 1;
		offset = reader.ReadUInt32();
		packed = reader.ReadUInt16();
		level = (short)(packed >> 4);
	}

	/// <summary>
	/// Write mirrors Read, so only codes and levels from 0 to 0xFFF come back unchanged after a
	/// round trip.
	/// </summary>
	protected override void Write(System.IO.BinaryWriter writer) {
		short codeValue = code;
		int flagBit;
		if (flagged) {
			flagBit = 0x1000;
		} else {
			flagBit = 0;
		}
		ushort packed = (ushort)(codeValue | flagBit);
		writer.Write(packed);
		writer.Write(offset);
		writer.Write((ushort)(level << 4));
	}

	public PackedRecord() {
	}
}
