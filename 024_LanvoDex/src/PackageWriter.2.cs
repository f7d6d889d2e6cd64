/// <summary>
/// Collects named byte arrays and writes them as one archive: a header with the version and entry
/// count, then a table reserving 16 bytes per entry, then each entry's data after the table.
/// WriteTo keeps two positions in the stream, the next table slot and the next data offset, and
/// seeks between them for each entry, so the target stream must support setting Position. ToBytes
/// runs the same writer into a MemoryStream.
/// </summary>
internal class PackageWriter
{
	private readonly int version;

	private readonly OrderedTable entries;

	public PackageWriter(int version)
	{
		this.version = version;
		entries = new OrderedTable(true);
	}

	public void AddEntry(string name, byte[] data)
	{
		entries.Add(name, data);
	}

	public byte[] ToBytes()
	{
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			WriteTo(memoryStream);
			return memoryStream.ToArray();
		}
	}

	public void WriteTo(System.IO.Stream stream)
	{
		ArchiveWriter writer = new ArchiveWriter(stream);
		ArchiveHeader header = new ArchiveHeader();
		header.upl = version;
		// The count is cast to ushort, so only its low 16 bits are stored.
		header.upk = (ushort)entries.Count;
		header.upm(writer);
		// Data starts right after the table: a header ending at 8 with 3 entries puts the first
		// data at 56.
		uint dataOffset = (uint)(stream.Position + 16L * (long)entries.Count);
		long position = stream.Position;
		foreach (System.Collections.DictionaryEntry dictionaryEntry in entries)
		{
			stream.Position = position;
			byte[] data = (byte[])dictionaryEntry.Value;
			ArchiveEntry entry = new ArchiveEntry();
			entry.alae = (string)dictionaryEntry.Key;
			entry.alac = (uint)data.Length;
			entry.alad = dataOffset;
			// alab is computed from the entry's bytes before the record is written.
			entry.alab = ArchiveEntry.alaf(data);
			entry.alaf(writer);
			position = stream.Position;
			stream.Position = dataOffset;
			writer.abfy(data, 0, data.Length);
			Align(writer);
			// The next entry's data begins wherever the stream stands after the alignment call.
			dataOffset = (uint)stream.Position;
		}
	}

	private void Align(ArchiveWriter writer)
	{
		// Called after every data block with 4, so each following data offset is taken after this
		// step.
		StreamUtil.abdu(writer.abfx(), 4);
	}
}
