/*
 * Reads and writes a list of DirectoryEntry records preceded by a header that holds the header
 * size and the entry count. The stream constructor reads both header values through helper, skips
 * any header bytes beyond the first 8, then reads that many entries in order. Write emits the
 * header size, the current entry count and then each entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class RecordSet2
{
	internal List<DirectoryEntry> Entries => this.entries;

	internal RecordSet2()
	{
	}

	internal RecordSet2(Stream inputStream)
	{
		bool flag = inputStream == null;
		if (flag)
		{
			throw new ArgumentNullException("inputStream");
		}
		byte[] buffer = new byte[4];
		this.headerSize = this.helper.fvb(inputStream, buffer);
		int count = this.helper.fvb(inputStream, buffer);
		bool flag2 = this.entries.Capacity < count;
		if (flag2)
		{
			// On a seekable stream, capacity is capped by the bytes remaining, so a large count
			// read from the stream does not preallocate a huge list.
			long remaining = inputStream.CanSeek ? inputStream.Length - inputStream.Position : (long)count;
			this.entries.Capacity = (int)Math.Min((long)count, Math.Max(0L, remaining));
		}
		if (this.headerSize != 8)
		{
			// Moving Position here requires a seekable stream.
			inputStream.Position += (long)(this.headerSize - 8);
		}
		for (int i = 0; i < count; i++)
		{
			DirectoryEntry entry = new DirectoryEntry(inputStream);
			this.entries.Add(entry);
		}
	}

	internal void Write(Stream outputStream)
	{
		bool flag = outputStream == null;
		if (flag)
		{
			throw new ArgumentNullException("outputStream");
		}
		this.helper.fvb(outputStream, this.headerSize);
		int count = this.entries.Count;
		this.helper.fvb(outputStream, count);
		for (int i = 0; i < count; i++)
		{
			DirectoryEntry entry = this.entries[i];
			entry.ilt(outputStream);
		}
	}

	private const int HeaderSize = 8;

	private int headerSize = 8;

	private List<DirectoryEntry> entries = new List<DirectoryEntry>();

	private BinaryHelper helper = new BinaryHelper();
}
