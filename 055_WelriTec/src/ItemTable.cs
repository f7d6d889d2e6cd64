/*
 * Reads and writes a binary table made of a 32-bit header size, a 32-bit entry count, any extra
 * header bytes, and then that many NamedEntryGroup records in order. The constructor parses this
 * layout from a stream. WriteTo emits the same layout and reuses the header size that was read.
 */
using System;
using System.Collections.Generic;
using System.IO;

#region Class ItemTable

/// <summary>
/// Represents a table of <see cref="NamedEntryGroup"></see> objects stored in a binary stream.
/// </summary>
[CLSCompliant(false)]
internal class ItemTable
{
	private const int DefaultHeaderSize = 8;
	internal List<NamedEntryGroup> GetEntries (){ return m_entries;}
	int m_headerSize = DefaultHeaderSize;
	List<NamedEntryGroup> m_entries = new List<NamedEntryGroup>();
	BinaryHelper m_binary = new BinaryHelper();

	#region Ctor
	internal ItemTable()
	{
	}

	internal ItemTable(Stream stream)
	{
		if (stream != null)
		{
			byte[] arr = new byte[4];
			m_headerSize = m_binary.ReadInt32(stream, arr);
			int count = m_binary.ReadInt32(stream, arr);
			// Capacity is capped by the bytes left in the stream, so a large count in a short
			// stream cannot force a large allocation; a count of 1,000,000 with 40 bytes left
			// gives a capacity of 40.
			if (count > 0 && m_entries.Capacity < count && stream.CanSeek)
			{
				long remaining = stream.Length - stream.Position;
				int capacity = (int)Math.Min((long)count, Math.Max(remaining, 0L));
				if (m_entries.Capacity < capacity)
					m_entries.Capacity = capacity;
			}
			// The header size includes the two 4-byte fields, so a header size of 12 skips 4 extra
			// bytes.
			if (m_headerSize != DefaultHeaderSize)
				stream.Position += (m_headerSize - DefaultHeaderSize);
			// Each group reads from the current position, so the groups must follow one another in
			// order.
			for (int i = 0; i < count; i++)
			{
				NamedEntryGroup group = new NamedEntryGroup(stream);
				m_entries.Add(group);
			}
		}
		else
		{
			throw new ArgumentNullException("stream");
		}
	}

	#endregion

	#region Methods
	internal void WriteTo(Stream stream)
	{
		if (stream != null)
		{
			m_binary.WriteInt32(stream, m_headerSize);
			int count = m_entries.Count;
			m_binary.WriteInt32(stream, count);
			// Zero bytes pad the header to m_headerSize, which matches what the reader skips; a
			// header size of 16 writes 8 zeros.
			if (m_headerSize > DefaultHeaderSize)
				stream.Write(new byte[m_headerSize - DefaultHeaderSize], 0, m_headerSize - DefaultHeaderSize);
			for (int i = 0; i < count; i++)
			{
				NamedEntryGroup group = m_entries [i];
				group.Save(stream);
			}
		}
		else
		{
			throw new ArgumentNullException("stream");
		}
	}
	#endregion
}
#endregion
