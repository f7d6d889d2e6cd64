// The clipboard-format property value that PropertyEntry reads (ReadClipboardData) and writes (WriteClipboardData):
// its byte count, then the format tag and the data, kept as they stand, like the blob value beside it.
using System.IO;

internal class ClipboardData
{
	private byte[] data;

	internal void Parse(Stream stream)
	{
		byte[] buffer = new byte[4];
		int length = StreamBinaryHelper.ReadInt32(stream, buffer);
		data = new byte[length];
		if (stream.Read(data, 0, length) != length)
			throw new InvalidDataException();
	}

	internal int Serialize(Stream stream)
	{
		int length = (data != null) ? data.Length : 0;
		int size = StreamBinaryHelper.WriteInt32(stream, length);
		if (length > 0)
			stream.Write(data, 0, length);
		return size + length;
	}
}
