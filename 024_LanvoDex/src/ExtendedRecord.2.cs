/*
 * Serializes a fixed 28-byte record. The layout is an int id, a mode byte, and a packed byte split
 * into a two-bit Flags value and five boolean bits. Then come nine opaque bytes, a code byte, an
 * int data length, an int that is skipped on read and written as zero, and four trailing bytes.
 * Read and Write mirror each other field for field, so any change in order must be made in both.
 */
using System;
using System.IO;

internal partial class ExtendedRecord : RecordBase
{
	public int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}

	public byte Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			this.mode = value;
		}
	}

	public byte Flags
	{
		get
		{
			return this.flags;
		}
		set
		{
			this.flags = value;
		}
	}

	public byte Code
	{
		get
		{
			return this.code;
		}
		set
		{
			this.code = value;
		}
	}

	public byte Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public byte Depth
	{
		get
		{
			return this.depth;
		}
		set
		{
			this.depth = value;
		}
	}

	protected override void Read(BinaryReader reader)
	{
		int num = 0;
		this.id = reader.ReadInt32();
		this.mode = reader.ReadByte();
		num = (int)reader.ReadByte();
		// Only bits 0-1 become Flags, and bit 128 is dropped; for example, 45 gives Flags 1 with
		// the 4, 8 and 32 bits set.
		this.flags = (byte)(num & 3);
		this.bitFlag4 = ((num & 4) == 4);
		this.bitFlag8 = ((num & 8) == 8);
		this.bitFlag16 = ((num & 16) == 16);
		this.bitFlag32 = ((num & 32) == 32);
		this.bitFlag64 = ((num & 64) == 64);
		this.extraBytes = new byte[9];
		for (num = 0; num < this.extraBytes.Length; num++)
		{
			this.extraBytes[num] = reader.ReadByte();
		}
		this.code = reader.ReadByte();
		this.dataLength = reader.ReadInt32();
		// The value is discarded, and Write emits 0 in its place to keep the layout.
		reader.ReadInt32();
		this.level = reader.ReadByte();
		this.depth = reader.ReadByte();
		this.trailerA = reader.ReadByte();
		this.trailerB = reader.ReadByte();
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(this.id);
		writer.Write(this.mode);
		// Reassembles the packed byte; Flags is ORed in unmasked, so a value above 3 set through
		// the property would overlap the boolean bits.
		writer.Write((byte)(this.flags | (this.bitFlag4 ? 4 : 0) | (this.bitFlag8 ? 8 : 0) | (this.bitFlag16 ? 16 : 0) | (this.bitFlag32 ? 32 : 0) | (this.bitFlag64 ? 64 : 0)));
		byte[] array = this.extraBytes;
		for (int num2 = 0; num2 < array.Length; num2++)
		{
			byte b = array[num2];
			writer.Write(b);
		}
		writer.Write(this.code);
		writer.Write(this.dataLength);
		writer.Write(0);
		writer.Write(this.level);
		writer.Write(this.depth);
		writer.Write(this.trailerA);
		writer.Write(this.trailerB);
	}
}
