/*
 * Serializes a fixed 28-byte binary record in a set field order and restores it from the same
 * layout. One options byte packs a two-bit level and five single-bit flags, which WriteTo rebuilds
 * from the fields. ReadFrom must run before WriteTo, because only ReadFrom creates the
 * reserved-byte array that WriteTo copies out.
 */
using System;
using System.Runtime.CompilerServices;
using System.IO;

internal class FormatRecord : RecordBase
{
	private int identifier;

	private byte kind;

	private byte level;

	private bool hasFlag04;

	private bool hasFlag08;

	private bool hasFlag10;

	private bool hasFlag20;

	private bool hasFlag40;

	/// <summary>
	/// Holds exactly nine bytes that are read and written back unchanged.
	/// </summary>
	private byte[] reservedBytes;

	private byte category;

	private int offset;

	private byte flags;

	private byte tag;

	private byte trailingByte1;

	private byte trailingByte2;

	[SpecialName]
	public int Identifier()
	{
		return this.identifier;
	}

	[SpecialName]
	public void SetIdentifier(int value)
	{
		this.identifier = value;
	}

	[SpecialName]
	public byte Kind()
	{
		return this.kind;
	}

	[SpecialName]
	public void SetKind(byte value)
	{
		this.kind = value;
	}

	[SpecialName]
	public byte Level()
	{
		return this.level;
	}

	[SpecialName]
	public void SetLevel(byte value)
	{
		this.level = value;
	}

	[SpecialName]
	public byte Category()
	{
		return this.category;
	}

	[SpecialName]
	public void SetCategory(byte value)
	{
		this.category = value;
	}

	[SpecialName]
	public byte Flags()
	{
		return this.flags;
	}

	[SpecialName]
	public void SetFlags(byte value)
	{
		this.flags = value;
	}

	[SpecialName]
	public byte Tag()
	{
		return this.tag;
	}

	[SpecialName]
	public void SetTag(byte value)
	{
		this.tag = value;
	}

	protected override void ReadFrom(BinaryReader reader)
	{
		// The read order must match the write order in WriteTo field for field, or later fields
		// shift.
		this.identifier = reader.ReadInt32();
		this.kind = reader.ReadByte();
		int options = reader.ReadByte();
		// Only the low two bits form the level, so options 0x27 gives level 3 with hasFlag04 and
		// hasFlag20 set and the other flags clear; bit 7 is dropped and is written back as 0.
		this.level = (byte)(options & 3);
		this.hasFlag04 = (options & 4) == 4;
		this.hasFlag08 = (options & 8) == 8;
		this.hasFlag10 = (options & 0x10) == 16;
		this.hasFlag20 = (options & 0x20) == 32;
		this.hasFlag40 = (options & 0x40) == 64;
		this.reservedBytes = new byte[9];
		for (int i = 0; i < this.reservedBytes.Length; i++)
		{
			this.reservedBytes[i] = reader.ReadByte();
		}
		this.category = reader.ReadByte();
		this.offset = reader.ReadInt32();
		// This four-byte value is read only to advance the stream and is not kept.
		reader.ReadInt32();
		this.flags = reader.ReadByte();
		this.tag = reader.ReadByte();
		this.trailingByte1 = reader.ReadByte();
		this.trailingByte2 = reader.ReadByte();
	}

	protected override void WriteTo(BinaryWriter writer)
	{
		writer.Write(this.identifier);
		writer.Write(this.kind);
		// Rebuilds the options byte by OR-ing the level with each set flag's bit, so the example
		// options 0x27 is written back unchanged.
		writer.Write((byte)(this.level | (this.hasFlag04 ? 4 : 0) | (this.hasFlag08 ? 8 : 0) | (this.hasFlag10 ? 16 : 0) | (this.hasFlag20 ? 32 : 0) | (this.hasFlag40 ? 64 : 0)));
		byte[] array = this.reservedBytes;
		for (int j = 0; j < array.Length; j++)
		{
			byte b = array[j];
			writer.Write(b);
		}
		writer.Write(this.category);
		writer.Write(this.offset);
		// Writes an int zero, four bytes, in the slot whose value ReadFrom skipped.
		writer.Write(0);
		writer.Write(this.flags);
		writer.Write(this.tag);
		writer.Write(this.trailingByte1);
		writer.Write(this.trailingByte2);
	}

	public FormatRecord()
	{
	}
}
