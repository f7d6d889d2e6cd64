/*
 * Parses and rebuilds a table of unsigned 32-bit offsets followed by fixed-size entries. The
 * offset array always has one more element than the entry array. ReadFrom infers the entry count
 * from the buffer length alone, block-copies the offsets, then hands each entry its slice in turn.
 * WriteTo and GetSize use the same layout of four bytes per offset and four per entry. Allocate
 * sizes both arrays for a table built from scratch.
 */
using System;

[CLSCompliant(false)]
internal class EntryTable : EscherRecordBase
{
	private uint[] offsets;

	private TableEntry[] entries;

	internal EntryTable()
	{
	}

	internal EntryTable(byte[] buffer)
		: base(buffer)
	{
	}

	internal EntryTable(System.IO.Stream stream, int length)
		: base(stream, length)
	{
	}

	internal override void ReadFrom(byte[] buffer, int offset, int length)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.DecryptString("۬ہ܃܂߯\u0600߽ۧ܅ۼ܎܇۰\u087f", 19));
		}
		if (offset != 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.DecryptString("۬ܗܐ܍ۼߖ߅߱\u0602ܚۺ܌܅۰\u087f", 19), "Offset must be zero.");
		}
		if (length == buffer.Length)
		{
			// The layout is n+1 offsets plus n entries at four bytes each, so 8n+4 bytes; for
			// example, length 28 gives 3 entries and 4 offsets. Integer division drops any
			// trailing bytes.
			int num = (length - 4) / 8;
			offsets = new uint[num + 1];
			entries = new TableEntry[num];
			int num2 = (num + 1) * 4;
			// Bytes are copied straight into the uint array, so each offset takes the machine's
			// byte order.
			Buffer.BlockCopy(buffer, 0, offsets, 0, num2);
			offset = num2;
			for (int i = 0; i < num; i++)
			{
				entries[i] = new TableEntry();
				// Each entry returns the position just after itself, which chains the reads.
				offset = entries[i].ReadFrom(buffer, offset);
			}
			return;
		}
		throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.DecryptString("۬܃܍ܐ;߿߆ߓ۳\u0872܏\u086eۑܭ܂\u087f", 19), "Length must equal the buffer length.");
	}

	internal override int WriteTo(byte[] buffer, int offset)
	{
		if (buffer == null)
		{
			throw new ArgumentNullException(WelriTec.Collections.ColumnCollection.DecryptString("۬ہ܃܂߯\u0600߽ۧ܅ۼ܎܇۰\u087f", 8));
		}
		if (offset < 0 || offset > buffer.Length)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.DecryptString("۬܍ܐܕ\u085f߸\u07bd߸\u070dۣޖ\u07Aa\u07b6ܥۥܙ", 8));
		}
		int num = 4 * offsets.Length;
		int num2 = entries.Length * 4;
		int num3 = num + num2;
		// The whole table must fit before any byte is written, so a too-small buffer is left
		// untouched.
		if (offset + num3 <= buffer.Length)
		{
			Buffer.BlockCopy(offsets, 0, buffer, offset, num);
			offset += num;
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].WriteTo(buffer, offset);
				// Each entry is taken to occupy four bytes here, matching GetSize.
				offset += 4;
			}
			// Returns the byte count written, not the new offset.
			return num3;
		}
		throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.DecryptString("۬܃ۺܙܗܰۢܫܑܼܙ", 8));
	}

	internal uint[] GetOffsets()
	{
		return offsets;
	}

	internal TableEntry[] GetEntries()
	{
		return entries;
	}

	internal int GetEntryCount()
	{
		return entries.Length;
	}

	internal void Allocate(int count)
	{
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(WelriTec.Collections.ColumnCollection.DecryptString("۬ۑܒܕ\u0870\u087cޖࢧ۵܇۸\u085fܗ܌", 12));
		}
		// Entry slots start out null until they are filled through GetEntries.
		offsets = new uint[count + 1];
		entries = new TableEntry[count];
	}

	internal override int GetSize()
	{
		int num = 4 * offsets.Length;
		int num2 = entries.Length * 4;
		return num + num2;
	}
}
