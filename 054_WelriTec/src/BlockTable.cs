/*
 * Holds a table of 32-bit offsets followed by entry records, with one more offset than there are
 * entries. WriteRange fills both arrays from a byte image, and BlockCount rebuilds them empty at a
 * given size. GetSize and WriteTo lay them back out with the offsets first, then each entry in
 * order.
 */
using System;

[CLSCompliant(false)]
internal class BlockTable : RecordBase3
{
	private int[] offsets;

	private BlockEntry[] entries;

	internal int[] Offsets
	{
		get
		{
			return offsets;
		}
	}

	internal BlockEntry[] Blocks
	{
		get
		{
			return entries;
		}
	}

	internal override int GetSize()
	{
		// Each offset takes 4 bytes and each entry adds the size it reports. With 3 entries
		// reporting 12 bytes each, the total is 16 + 36 = 52.
		int num = offsets.Length * 4;
		int num2 = 0;
		int num3 = entries.Length;
		while (num2 < num3)
		{
			num += entries[num2].__n2c624232cdd221771294dfbb();
			num2++;
		}
		return num;
	}

	internal int BlockCount
	{
		get
		{
			if (entries != null)
			{
				return entries.Length;
			}
			return 0;
		}
		set
		{
			// Only a changed count rebuilds. The new arrays replace every existing entry and
			// offset, and the offsets start at zero.
			if (value != BlockCount)
			{
				if (value < 0)
				{
					throw new System.ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 15));
				}
				entries = new BlockEntry[value];
				offsets = new int[value + 1];
				int num = 0;
				while (num < value)
				{
					entries[num] = new BlockEntry();
					num++;
				}
			}
		}
	}

	internal BlockTable()
	{
	}

	internal BlockTable(byte[] data)
		: base(data)
	{
	}

	internal BlockTable(System.IO.Stream stream, int length)
		: base(stream, length)
	{
	}

	internal override void WriteRange(byte[] data, int offset, int length)
	{
		if (data == null)
		{
			throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 14));
		}
		if (offset != 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 14));
		}
		if (length < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 14));
		}
		if (offset + length > data.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 14));
		}
		// The entry count comes from the whole array. Each entry uses 16 bytes (a 4-byte offset
		// plus a 12-byte record), and one extra offset remains. So 52 bytes give 3 entries, 16
		// bytes of offsets, and entries starting at byte 16.
		int num = data.Length;
		int num2 = 16;
		int num3 = num / num2;
		offsets = new int[num3 + 1];
		entries = new BlockEntry[num3];
		offset = (num3 + 1) * 4;
		Buffer.BlockCopy(data, 0, offsets, 0, offset);
		int num4 = 0;
		int num5 = num3;
		while (num4 < num5)
		{
			entries[num4] = new BlockEntry(data, offset);
			num4++;
			offset += 12;
		}
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", 18));
		}
		int num = GetSize();
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18));
		}
		if (offset + num > buffer.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.b("", 18));
		}
		int num2 = offset;
		int num3 = offsets.Length * 4;
		Buffer.BlockCopy(offsets, 0, buffer, offset, num3);
		offset += num3;
		int num4 = 0;
		int num5 = entries.Length;
		while (num4 < num5)
		{
			entries[num4].cjf(buffer, offset);
			offset += entries[num4].__n2c624232cdd221771294dfbb();
			num4++;
		}
		// Returns the bytes written, which equals GetSize.
		return offset - num2;
	}
}
