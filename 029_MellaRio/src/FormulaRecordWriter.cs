/*
 * Turns a region into one of three payloads. All three begin with bytes 119, 8 and hold the
 * region's base index. BuildHeader sizes its buffer with ComputeLength. For each present cell
 * among primary, top and corner, it stores a length byte in a fixed slot and appends that cell's
 * data after offset 54. WriteStrings writes the display name and note. WriteName writes the value
 * text, or a fallback text when the value text is empty.
 */
using System;

internal class FormulaRecordWriter : PacketBase
{
	internal FormulaRecordWriter()
	{
		Tag(2167);
	}

	/// <summary>
	/// 54 fixed bytes plus the encoded length of each present cell's set. If only the primary cell
	/// is present and its set encodes to 10 bytes, the result is 64.
	/// </summary>
	internal int ComputeLength(SheetRegion region)
	{
		int num = 54;
		if (region.PrimaryCell != null)
		{
			FlagRecordWriter primaryWriter = new FlagRecordWriter(region.EnsurePrimaryCell());
			num += PairWriter2.akkt(primaryWriter, region.CreateCellSet(region.EnsurePrimaryCell()));
		}
		if (region.TopCell != null)
		{
			FlagRecordWriter topWriter = new FlagRecordWriter(region.EnsureTopCell());
			num += PairWriter2.akkt(topWriter, region.CreateCellSet(region.EnsureTopCell()));
		}
		if (region.CornerCell != null)
		{
			FlagRecordWriter cornerWriter = new FlagRecordWriter(region.EnsureCornerCell());
			num += PairWriter2.akkt(cornerWriter, region.CreateCellSet(region.EnsureCornerCell()));
		}
		return num;
	}

	internal void BuildHeader(SheetRegion region)
	{
		Size((short)ComputeLength(region));
		data = new byte[Size()];
		data[0] = 119;
		data[1] = 8;
		Array.Copy(BitConverter.GetBytes(region.BaseIndex()), 0, data, 14, 4);
		Array.Copy(BitConverter.GetBytes(uint.MaxValue), 0, data, 22, 4);
		Array.Copy(BitConverter.GetBytes(uint.MaxValue), 0, data, 30, 4);
		Array.Copy(BitConverter.GetBytes(uint.MaxValue), 0, data, 38, 4);
		FlagRecordWriter primaryWriter = null;
		FlagRecordWriter cornerWriter = null;
		FlagRecordWriter topWriter = null;
		if (region.PrimaryCell != null)
		{
			primaryWriter = new FlagRecordWriter(region.EnsurePrimaryCell());
			// The slots at 18, 26 and 34 take one byte each, so a length of 300 is stored as 44.
			data[18] = (byte)PairWriter2.akkt(primaryWriter, region.CreateCellSet(region.EnsurePrimaryCell()));
		}
		if (region.TopCell != null)
		{
			topWriter = new FlagRecordWriter(region.EnsureTopCell());
			data[26] = (byte)PairWriter2.akkt(topWriter, region.CreateCellSet(region.EnsureTopCell()));
		}
		if (region.CornerCell != null)
		{
			cornerWriter = new FlagRecordWriter(region.EnsureCornerCell());
			data[34] = (byte)PairWriter2.akkt(cornerWriter, region.CreateCellSet(region.EnsureCornerCell()));
		}
		// Cells are appended in the order primary, top, corner, the same order ComputeLength sums
		// them in. WriteValue returns the next free offset, so each cell's block starts right
		// after the previous one.
		int num = 54;
		if (region.PrimaryCell != null)
		{
			num = RecordWriter4.WriteValue(primaryWriter, region.CreateCellSet(region.EnsurePrimaryCell()), data, num);
		}
		if (region.TopCell != null)
		{
			num = RecordWriter4.WriteValue(topWriter, region.CreateCellSet(region.EnsureTopCell()), data, num);
		}
		if (region.CornerCell != null)
		{
			num = RecordWriter4.WriteValue(cornerWriter, region.CreateCellSet(region.EnsureCornerCell()), data, num);
		}
	}

	internal void WriteStrings(SheetRegion region)
	{
		string text = region.DisplayName();
		string text2 = region.Note();
		// 24 = 18 fixed bytes plus a 3-byte prefix for each of the two strings.
		Size(24);
		byte[] array = null;
		if (text != null && text != "")
		{
			array = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
			Size((short)(Size() + array.Length));
		}
		byte[] array2 = null;
		if (text2 != null && text2 != "")
		{
			array2 = SpreadsheetUtilities.EncodeAsSingleByteChars(text2);
			Size((short)(Size() + array2.Length));
		}
		data = new byte[Size()];
		data[0] = 119;
		data[1] = 8;
		int num = 12;
		data[12] = 2;
		Array.Copy(BitConverter.GetBytes(region.BaseIndex()), 0, data, num + 2, 4);
		num += 6;
		if (text != null && text != "")
		{
			// Each prefix is the character count in 2 bytes followed by a flag byte. The flag is 1
			// when the encoded byte count differs from the character count.
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, num, 2);
			if (text.Length != array.Length)
			{
				data[num + 2] = 1;
			}
			else
			{
				data[num + 2] = 0;
			}
			Array.Copy(array, 0, data, num + 3, array.Length);
			num += 3 + array.Length;
		}
		else
		{
			// An empty display name still reserves its zeroed 3-byte prefix, so the note starts at
			// offset 21.
			num += 3;
		}
		// An empty note writes nothing; its 3 reserved bytes stay zero.
		if (text2 != null && text2 != "")
		{
			Array.Copy(BitConverter.GetBytes((ushort)text2.Length), 0, data, num, 2);
			if (text2.Length != array2.Length)
			{
				data[num + 2] = 1;
			}
			else
			{
				data[num + 2] = 0;
			}
			Array.Copy(array2, 0, data, num + 3, array2.Length);
		}
	}

	internal void WriteName(SheetRegion region)
	{
		string text = region.GetValueText();
		if (text == null || text.Length == 0)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		}
		byte[] array = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
		// 18 header bytes, the options byte plus one pad byte, a 2-byte character count and a flag
		// byte put the text at offset 23. That gives Size = 23 + the encoded length.
		Size((short)(5 + array.Length + 18));
		data = new byte[Size()];
		data[0] = 119;
		data[1] = 8;
		int num = 12;
		data[12] = 1;
		Array.Copy(BitConverter.GetBytes(region.BaseIndex()), 0, data, num + 2, 4);
		num += 6;
		data[num] = region.Options();
		num += 2;
		Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, num, 2);
		num += 2;
		if (text.Length != array.Length)
		{
			data[num++] = 1;
		}
		else
		{
			data[num++] = 0;
		}
		Array.Copy(array, 0, data, num, array.Length);
	}

	internal void Finish(SheetRegion region)
	{
	}
}
