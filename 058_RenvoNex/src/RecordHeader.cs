/*
 * Holds an eight-byte record header and converts it to and from bytes: byte 1 is the type code,
 * byte 2 the subtype, byte 3 the level, and bytes 4 to 7 the id in BitConverter's byte order.
 */
using System;

internal class RecordHeader
{
	private readonly byte typeCode;

	private readonly byte subType;

	private byte level;

	private uint id;

	public RecordHeader(
		uint id,
		byte level,
		byte subType,
		byte typeCode)
	{
		this.id = id;
		this.level = level;
		this.subType = subType;
		this.typeCode = typeCode;
	}

	public RecordHeader(byte[] data)
	: this(BitConverter.ToUInt32(data, 4), data[3], data[2], data[1])
	{
	}

	public PropertyTag Id
	{
		get { return new PropertyTag(id); }
	}

	public byte Level
	{
		get { return level; }
	}

	public byte SubType
	{
		get { return subType; }
	}

	public byte TypeCode
	{
		get { return typeCode; }
	}

	public void AssignId(PropertyTag tag)
	{
		id = tag.RawValue();
	}

	public void IncrementLevel()
	{
		level++;
	}

	public byte[] ToBytes()
	{
		byte[] bytes = new byte[8];
		// ToBytes always writes 0xb5 here, and the byte-array constructor never reads this byte.
		bytes[0x00] = 0xb5;
		bytes[0x01] = typeCode;
		bytes[0x02] = subType;
		bytes[0x03] = level;
		Buffer.BlockCopy(BitConverter.GetBytes(id), 0, bytes, 0x04, 0x04);
		return bytes;
	}
}
