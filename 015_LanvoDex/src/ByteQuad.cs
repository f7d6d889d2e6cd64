/*
 * Holds four bytes that serialize in a fixed order, first through fourth, one byte each, so
 * ReadFields and WriteFields must keep the same sequence to round-trip.
 */
using System.IO;

internal class ByteQuad : SerializableBase
{
	private byte first;

	private byte second;

	private byte third;

	private byte fourth;

	internal byte GetFirst()
	{
		return first;
	}

	internal void SetFirst(byte value)
	{
		first = value;
	}

	internal byte GetSecond()
	{
		return second;
	}

	internal void SetSecond(byte value)
	{
		second = value;
	}

	internal byte GetThird()
	{
		return third;
	}

	internal void SetThird(byte value)
	{
		third = value;
	}

	internal byte GetFourth()
	{
		return fourth;
	}

	internal void SetFourth(byte value)
	{
		fourth = value;
	}

	protected override void ReadFields(BinaryReader reader)
	{
		SetFirst(reader.ReadByte());
		SetSecond(reader.ReadByte());
		SetThird(reader.ReadByte());
		SetFourth(reader.ReadByte());
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(GetFirst());
		writer.Write(GetSecond());
		writer.Write(GetThird());
		writer.Write(GetFourth());
	}

	/// <summary>
	/// Each byte becomes two uppercase hex digits after '#': bytes 0x12, 0xAB, 0x05 and 0xFF give
	/// "#12AB05FF", or "#12AB05" when withoutFourth drops the last one.
	/// </summary>
	internal string FormatValues(bool withoutFourth)
	{
		if (withoutFourth)
		{
			return string.Format("#{0:X2}{1:X2}{2:X2}", GetFirst(), GetSecond(), GetThird());
		}
		return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", GetFirst(), GetSecond(), GetThird(), GetFourth());
	}
}
