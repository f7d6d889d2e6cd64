using System.IO;

/// <summary>
/// Byte block stored with a length prefix of one byte or two bytes (Int16), chosen by useByte, both
/// when read and when written.
/// </summary>
internal class PrefixedByteBlock : ByteBlock, ISizedWritable
{
	internal PrefixedByteBlock()
	{
	}

	internal PrefixedByteBlock(BinaryReader reader, bool useByte)
	{
		int num = (!useByte) ? reader.ReadInt16() : reader.ReadByte();
		jtm(reader.ReadBytes(num));
	}

	internal PrefixedByteBlock(byte[] data)
		: base(data)
	{
	}

	public void __n5feceb66ffc86f38d952786c(BinaryWriter writer, bool useByte)
	{
		if (!useByte)
		{
			writer.Write((short)jtl().Length);
		}
		else
		{
			writer.Write((byte)jtl().Length);
		}
		writer.Write(jtl());
	}

	/// <summary>
	/// Serialized size is 0 for empty data, otherwise the prefix width plus the data length; 5
	/// bytes with useByte gives 6.
	/// </summary>
	public int __n5feceb66ffc86f38d952786c(bool useByte)
	{
		if (jtl().Length == 0)
		{
			return 0;
		}
		return (useByte ? 1 : 2) + jtl().Length;
	}
}
