// Written from its caller (TopResponseReader): a read-only stream over the text of a POP3 reply, one byte per
// character, as the reply reader made one character per received byte.
using System.IO;
using System.Text;

internal sealed class StringBuilderStream : MemoryStream
{
	internal StringBuilderStream(StringBuilder text) : base(ToBytes(text), false)
	{
	}

	private static byte[] ToBytes(StringBuilder text)
	{
		byte[] bytes = new byte[text.Length];
		for (int i = 0; i < text.Length; i++)
			bytes[i] = (byte)text[i];
		return bytes;
	}
}
