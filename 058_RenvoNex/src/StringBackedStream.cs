// Written from its caller (ImapFetchParser): a read-only stream over the raw text of an IMAP literal, one byte per
// character, so a literal held as one character per octet comes back byte for byte.
using System.IO;

internal sealed class StringBackedStream : MemoryStream
{
	internal StringBackedStream(ref string data) : base(ToBytes(data), false)
	{
	}

	private static byte[] ToBytes(string data)
	{
		if (data == null)
			return new byte[0];
		byte[] bytes = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
			bytes[i] = (byte)data[i];
		return bytes;
	}
}
