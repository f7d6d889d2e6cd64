/*
 * Reads and writes thirteen boolean flags and a small kind value packed into one little-endian
 * 16-bit word. Three of the flags are exposed as properties.
 */
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Security.AccessControl;

internal partial class FlagsRecord : SerializableBase 
{
	public bool FlagBit1
	{
		get
		{
			return this.flagBit1;
		}
		set
		{
			this.flagBit1 = value;
		}
	}

	public bool FlagBit8
	{
		get
		{
			return this.flagBit8;
		}
		set
		{
			this.flagBit8 = value;
		}
	}

	public bool FlagBit9
	{
		get
		{
			return this.flagBit9;
		}
		set
		{
			this.flagBit9 = value;
		}
	}

	protected override void ReadFlags(BinaryReader reader)
	{
		ushort flags = reader.ReadUInt16();
		// Bits 0 to 12 each hold one flag.
		this.flagBit0 = (flags & 1) == 1;
		this.flagBit1 = (flags >> 1 & 1) == 1;
		this.flagBit2 = (flags >> 2 & 1) == 1;
		this.flagBit3 = (flags >> 3 & 1) == 1;
		this.flagBit4 = (flags >> 4 & 1) == 1;
		this.flagBit5 = (flags >> 5 & 1) == 1;
		this.flagBit6 = (flags >> 6 & 1) == 1;
		this.flagBit7 = (flags >> 7 & 1) == 1;
		this.flagBit8 = (flags >> 8 & 1) == 1;
		this.flagBit9 = (flags >> 9 & 1) == 1;
		this.flagBit10 = (flags >> 10 & 1) == 1;
		this.flagBit11 = (flags >> 11 & 1) == 1;
		this.flagBit12 = (flags >> 12 & 1) == 1;
		// The top three bits give `kindBits` in the range 0 to 7; 0xA001 yields kind 5 with flag 0
		// set.
		this.kindBits = (short)(flags >> 13);
	}

	protected override void WriteFlags(BinaryWriter writer)
	{
		// Only the low three bits of `kindBits` survive the cast to ushort, so reading and then
		// writing restores the same word.
		ushort flags = (ushort)((this.flagBit0 ? 1 : 0) | (this.flagBit1 ? 1 : 0) << 1 | (this.flagBit2 ? 1 : 0) << 2 | (this.flagBit3 ? 1 : 0) << 3 | (this.flagBit4 ? 1 : 0) << 4 | (this.flagBit5 ? 1 : 0) << 5 | (this.flagBit6 ? 1 : 0) << 6 | (this.flagBit7 ? 1 : 0) << 7 | (this.flagBit8 ? 1 : 0) << 8 | (this.flagBit9 ? 1 : 0) << 9 | (this.flagBit10 ? 1 : 0) << 10 | (this.flagBit11 ? 1 : 0) << 11 | (this.flagBit12 ? 1 : 0) << 12 | this.kindBits << 13);
		writer.Write(flags);
	}
}
