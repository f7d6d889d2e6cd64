/*
 * Reads and writes a four-byte block: one 16-bit word holding four single-bit booleans and a
 * 12-bit value, then two padding bytes.
 */
using System.IO;

internal class FlagsRecord : RecordBase
{
	public bool IsFlagged
	{
		get
		{
			return acxm;
		}
		set
		{
			acxm = value;
		}
	}

	protected override void ReadFlags(BinaryReader reader)
	{
		ushort flags = reader.ReadUInt16();
		acxm = ((flags & 1) == 1);
		acxn = ((flags & 2) == 2);
		acxo = ((flags & 4) == 4);
		acxp = ((flags & 8) == 8);
		// The upper 12 bits; for example, flags 0x0053 gives acxm and acxn true, acxo and acxp
		// false, acxq 5.
		acxq = (ushort)(flags >> 4);
		// These two bytes are discarded, so the reader ends past the whole four-byte block.
		reader.ReadBytes(2);
	}

	protected override void WriteFlags(BinaryWriter writer)
	{
		// The cast keeps only 16 bits, so any acxq bits above 0xFFF are lost.
		ushort flags = (ushort)(acxq << 4 | (acxm ? 1 : 0) | (acxn ? 2 : 0) | (acxo ? 4 : 0) | (acxp ? 8 : 0));
		writer.Write(flags);
		writer.Write((ushort)0);
	}
}
