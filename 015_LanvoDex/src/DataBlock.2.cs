/*
 * Holds a raw block of bytes taken from an OffsetReader and writes those bytes back out unchanged.
 */
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

internal class DataBlock
{
	private byte[] data;

	private DataBlock()
	{
	}

	[SpecialName]
	public int Length()
	{
		return data.Length;
	}

	/// <summary>
	/// Four values are read, then the stream is moved back four bytes, so the copied bytes begin
	/// near the length field instead of after the header. The third value read gives the byte
	/// count.
	/// </summary>
	public static DataBlock ReadFrom(OffsetReader reader)
	{
		DataBlock obj = new DataBlock();
		reader.ReadInt16();
		reader.ReadInt16();
		int length = reader.ReadInt16();
		reader.ReadInt16Value();
		reader.BaseStream().Position -= 4L;
		obj.data = reader.ReadBytes(length);
		return obj;
	}

	public void WriteTo(DataWriter writer)
	{
		writer.abnz(data);
	}
}
