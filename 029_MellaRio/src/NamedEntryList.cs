/*
 * Keeps a name and a list of file entries and stores them as one stream block: a 4-byte total
 * length, the entry count, each entry, then the name. The stream constructor reads them back in
 * that order and ignores the length.
 */
using System.Collections.Generic;
using System.IO;

internal class NamedEntryList
{
	private List<FileEntry> entries = new List<FileEntry>();

	private string name;

	public List<FileEntry> Entries
	{
		get
		{
			return entries;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public NamedEntryList()
	{
	}

	public NamedEntryList(Stream stream)
	{
		byte[] buffer = new byte[4];
		BinaryIo.atql(stream, buffer);
		int num = BinaryIo.atql(stream, buffer);
		for (int i = 0; i < num; i++)
		{
			FileEntry item = new FileEntry(stream);
			entries.Add(item);
		}
		name = BinaryIo.atqm(stream);
	}

	public void WriteTo(Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException("iStream");
		}
		long position = stream.Position;
		// The length slot is reserved here and filled in at the end, so the stream must be
		// seekable; the stored length includes the 4-byte slot itself.
		stream.Position += 4L;
		int count = entries.Count;
		BinaryIo.atql(stream, count);
		for (int i = 0; i < count; i++)
		{
			FileEntry entry = entries[i];
			entry.alat(stream);
		}
		BinaryIo.atqm(stream, name);
		long position2 = stream.Position;
		stream.Position = position;
		BinaryIo.atql(stream, (int)(position2 - position));
		stream.Position = position2;
	}
}
