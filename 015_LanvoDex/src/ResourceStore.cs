/*
 * Collects tagged byte blocks and writes them as an offset table header, then a directory of
 * 16-byte entries, then each block's data in the list's enumeration order.
 */
using System;
using System.Collections;
using System.IO;

internal class ResourceStore
{
	private readonly int version;

	private readonly SortedListWithDefaults tables;

	public ResourceStore(int version)
	{
		this.version = version;
		tables = new SortedListWithDefaults(true);
	}

	public void AddEntry(string tag, byte[] data)
	{
		tables.Add(tag, data);
	}

	public byte[] ToBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			WriteTo(stream);
			return stream.ToArray();
		}
	}

	public void WriteTo(Stream destination)
	{
		BigEndianWriter2 writer = new BigEndianWriter2(destination);
		OffsetTable offsetTable = new OffsetTable
		{
			sfntVersion = version,
			tableCount = (ushort)tables.Count
		};
		offsetTable.Write(writer);
		// Data begins right after the directory, at 16 bytes per entry; the writer seeks back and
		// forth between the next directory slot (num2) and the next data position (num), so the
		// destination must be seekable.
		uint num = (uint)(destination.Position + 16 * tables.Count);
		long num2 = destination.Position;
		foreach (DictionaryEntry entry in tables)
		{
			destination.Position = num2;
			byte[] buffer = (byte[])entry.Value;
			// Offset holds the block length, ahex holds its data position and Index holds its
			// checksum.
			TableDirectoryEntry directoryEntry = new TableDirectoryEntry
			{
				ahey = (string)entry.Key,
				Offset = (uint)buffer.Length,
				ahex = num,
				Index = TableDirectoryEntry.ComputeChecksum(buffer)
			};
			directoryEntry.Write(writer);
			num2 = destination.Position;
			destination.Position = num;
			writer.WriteBytes(buffer, 0, buffer.Length);
			// The next block starts wherever ExtendStreamTo leaves the stream.
			Pad(writer);
			num = (uint)destination.Position;
		}
	}

	private void Pad(BigEndianWriter2 writer)
	{
		DataUtilities.ExtendStreamTo(writer.BaseStream, 4);
	}
}
