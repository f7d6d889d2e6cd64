/*
 * Byte data framed by a 16-bit length prefix when it is read from or written to a binary stream.
 */
using System.IO;

internal class PrefixedByteData : hx
{
	#region Constructors

	internal PrefixedByteData()
	{
	}

	internal PrefixedByteData(byte[] data)
		: base(data)
	{
	}

	internal PrefixedByteData(BinaryReader reader)
	{
		int length = reader.ReadInt16();
		ᜀ(reader.ReadBytes(length));
	}

	#endregion

	#region Methods

	internal void WriteTo(BinaryWriter writer)
	{
		// The cast to short matches the signed 16-bit prefix that the reader expects.
		writer.Write((short)ᜃ().Length);
		writer.Write(ᜃ());
	}

	#endregion
}
