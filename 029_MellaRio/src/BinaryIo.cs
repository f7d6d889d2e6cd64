// Written from its callers (LordeTo.cs: BinaryPayload.Load/Save and RecordHeader.Read/Write, the legacy
// encryption info blocks; NamedEntryList and RecordTable4, which name the same four atql/atqm): the stream helpers they
// name BinaryIo, which are StreamBinaryHelper's. A string is written as
// WriteString(stream, value) writes it (a character count, UTF-16 text ending in a null, padded to four bytes), and read
// back as ReadUnicodeString reads that form (it takes its length from the stream, not from the argument).
using System.IO;

internal static class BinaryIo
{
	internal static int ReadInt32(Stream stream, byte[] buffer)
	{
		return StreamBinaryHelper.ReadInt32(stream, buffer);
	}

	internal static int WriteInt32(Stream stream, int value)
	{
		return StreamBinaryHelper.WriteInt32(stream, value);
	}

	internal static string ReadString(Stream stream)
	{
		return StreamBinaryHelper.ReadUnicodeString(stream, 0);
	}

	internal static int WriteString(Stream stream, string value)
	{
		return StreamBinaryHelper.WriteString(stream, value);
	}

	// The same under the hashed names of NamedEntryList and RecordTable4 (read with a buffer, write a value).
	internal static int atql(Stream stream, byte[] buffer)
	{
		return ReadInt32(stream, buffer);
	}

	internal static int atql(Stream stream, int value)
	{
		return WriteInt32(stream, value);
	}

	internal static string atqm(Stream stream)
	{
		return ReadString(stream);
	}

	internal static int atqm(Stream stream, string value)
	{
		return WriteString(stream, value);
	}
}
