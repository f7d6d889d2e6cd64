/// <summary>
/// Parses a block of bytes or a stream into count+1 unsigned 32-bit offsets followed by count
/// 6-byte TableEntry records, with count taken as (length-4)/10: each entry brings 4 offset bytes
/// plus 6 record bytes, and the extra offset takes the last 4. Both parsing methods clear the
/// arrays first, so a zero length leaves them null and ByteSize returns 0. For example, length 24
/// gives count 2 and 12 offset bytes, and ByteSize then adds 12 + 12 = 24.
/// </summary>
[System.CLSCompliant(false)]
internal class EntryTable : BinaryStreamHelper
{
	private uint[] offsets;

	private TableEntry[] entries;

	internal EntryTable() { }

	internal EntryTable(byte[] data) : base(data) { }

	internal EntryTable(byte[] data, int offset) : base(data, offset) { }

	internal EntryTable(byte[] data, int offset, int length) : base(data, offset, length) { }

	internal EntryTable(System.IO.Stream stream, int length) : base(stream, length) { }

	internal override void Parse(byte[] data, int offset, int length)
	{
		if (data == null)
		{
			throw new System.ArgumentNullException(cha.dec(454, 3039));
		}
		if (offset < 0 || offset > data.Length - 1)
		{
			throw new System.ArgumentOutOfRangeException(cha.dec(448, 0), cha.dec(330, 264));
		}
		if (length < 0 || length + offset > data.Length)
		{
			throw new System.ArgumentOutOfRangeException(cha.dec(448, 0));
		}
		// The arrays are cleared before the length checks, so a zero length and the short-length
		// exception both leave the table empty.
		entries = null;
		offsets = null;
		if (length == 0)
		{
			return;
		}
		if (length < 4)
		{
			throw new System.ArgumentOutOfRangeException(cha.dec(448, 0));
		}
		int count = (length - 4) / 10;
		offsets = new uint[count + 1];
		entries = new TableEntry[count];
		int offsetBytes = (count + 1) * 4;
		// BlockCopy copies raw bytes into the uint array, so each offset takes the host byte
		// order.
		System.Buffer.BlockCopy(data, offset, offsets, 0, offsetBytes);
		offset += offsetBytes;
		for (int i = 0; i < count; i++)
		{
			entries[i] = new TableEntry(data, offset);
			// Records sit back to back at a fixed 6-byte stride directly after the offset block.
			offset += 6;
		}
	}

	internal override void ReadFrom(System.IO.Stream stream, int length)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException(cha.dec(454, 61));
		}
		if (length < 0 || (stream.CanSeek && length > stream.Length - stream.Position))
		{
			throw new System.ArgumentOutOfRangeException(cha.dec(448, 61));
		}
		entries = null;
		offsets = null;
		if (length == 0)
		{
			return;
		}
		int count = (length - 4) / 10;
		offsets = new uint[count + 1];
		entries = new TableEntry[count];
		int offsetBytes = (count + 1) * 4;
		byte[] buffer = new byte[offsetBytes];
		stream.Read(buffer, 0, offsetBytes);
		System.Buffer.BlockCopy(buffer, 0, offsets, 0, offsetBytes);
		// The offset buffer is reused for the records when it holds at least 6 bytes.
		if (offsetBytes < 6)
		{
			buffer = new byte[6];
		}
		for (int i = 0; i < count; i++)
		{
			stream.Read(buffer, 0, 6);
			// Each entry is built before the next Read overwrites the shared buffer.
			entries[i] = new TableEntry(buffer, 0, 6);
		}
	}

	internal uint[] Offsets
	{
		get { return offsets; }
	}

	internal TableEntry[] Entries
	{
		get { return entries; }
	}

	internal override int ByteSize
	{
		get
		{
			int size = 0;
			if (offsets != null)
			{
				size += offsets.Length * 4;
			}
			if (entries != null)
			{
				size += 6 * entries.Length;
			}
			return size;
		}
	}
}
