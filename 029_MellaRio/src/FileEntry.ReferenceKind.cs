// Rest of FileEntry (src/FileEntry.cs), written from its callers: the entries of a NamedEntryList (the
// encryption data-space map of RecordTable4, PackageEncryptor.WriteKeyData makes one as new FileEntry(0, name)) are a
// reference kind and a name, read from and written to the stream as NamedEntryList reads and writes its own count and
// name (BinaryIo: a four-byte integer, then the length-prefixed UTF-16 string).
using System;
using System.IO;

internal partial class FileEntry
{
	private int referenceKind;

	// The format-file entry of the style sheet reader is made empty and filled field by field.
	internal FileEntry()
	{
	}

	internal FileEntry(int kind, string name)
	{
		referenceKind = kind;
		Name = name;
	}

	internal FileEntry(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		byte[] buffer = new byte[4];
		referenceKind = BinaryIo.ReadInt32(stream, buffer);
		Name = BinaryIo.ReadString(stream);
	}

	internal void alat(Stream stream)
	{
		BinaryIo.WriteInt32(stream, referenceKind);
		BinaryIo.WriteString(stream, Name);
	}
}
