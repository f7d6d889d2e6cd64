/*
 * Rewrites a binary token stream in which each token starts with a code byte. Tokens holding
 * 4-byte row fields and wider column fields are shrunk to a narrower layout; other tokens are
 * copied as they are. A token whose values are too large for the narrow fields is replaced by a
 * code-adjusted token, with its value bytes skipped. Transform drives the work: it optionally
 * splits a length-prefixed input into a main token range and a trailing block of cell grids,
 * converts each, and joins them. ConvertTokens records length-prefixed spans in a shared list.
 * ShiftOffsets and Transform later rewrite the 2-byte lengths of those spans to match the shrunk
 * output. RemoveSegment stands apart and only trims a record's byte array.
 */
using System;
using System.Collections;

internal class TableEncoder
{
	/// <summary>
	/// Drops bytes 2 and 3 from the record's data and keeps the rest. Null data and data shorter
	/// than 4 bytes are left unchanged.
	/// </summary>
	internal static void RemoveSegment(CellRecord3 record)
	{
	    var data = record.Data();
        if (data != null)
        {
            // A 4-byte array has nothing after the dropped pair, so it becomes a new 2-byte array
            // rather than a copy of bytes 0 and 1.
            if (data.Length == 4)
                record.SetData((new byte[2]));
            else if (data.Length >= 4)
            {
                // For example, 10 bytes become 8: bytes 0-1 stay in place and bytes 4-9 move to
                // positions 2-7.
                var buffer = new byte[data.Length - 2];
                Array.Copy(data, 0, buffer, 0, 2);
                Array.Copy(data, 4, buffer, 2, data.Length - 4);
                record.SetData(buffer);
            }
        }
	}

	/// <summary>
	/// With offset -1 the input is read as an int32 length, then the main tokens, then an optional
	/// int32-prefixed grid block; the result is a ushort length, the converted tokens and the
	/// converted grids. With any other offset, tokens run from offset to the end of data and only
	/// the converted tokens are returned.
	/// </summary>
	public static byte[] Transform(byte[] data, int offset)
	{
		int len = data.Length;
		int end = len;
		int pos = end;
		bool bSetRight = false;
		ByteWriter ms = null;
		int lenNew = 0;
		if (offset == -1)
		{
			offset = 4;
			len = BitConverter.ToInt32(data, 0);
			// The declared length must fit in the bytes after the 4-byte prefix; with 20 bytes of
			// data, len may be at most 16.
			if (len < 0 || len > data.Length - offset)
				throw new ArgumentOutOfRangeException("data");
			end = offset + len;
			// Bytes left after the main range start with a second int32 length; for example, len
			// 10 gives end 14, lenNew is read at 14 and the grid data starts at 18.
			if (end < data.Length)
			{
				lenNew = BitConverter.ToInt32(data, end);
				pos = end + 4;
			}
			bSetRight = true;
			ms = new ByteWriter(len + 4);
		}
		else
		{
			// pos stays at data.Length here, so the check below forces lenNew to 0 and no grid
			// block is converted.
			ms = new ByteWriter(data.Length);
		}
		// When the main range reaches the end of data there is no grid block, even though lenNew
		// still holds its initial 0.
		if (pos >= data.Length)
			lenNew = 0;
		else if (lenNew < 0 || lenNew > data.Length - pos)
			throw new ArgumentOutOfRangeException("data");

		ByteWriter ms1 = null;
		// The grid block is converted into its own writer so that it can be appended after the
		// token output, whose final length is not known yet.
		if (lenNew != 0)
		{
			ms1 = new ByteWriter(lenNew);
			CheckChange(data, pos, lenNew, ms1);
		}

		// Each list entry is int[4]: input start and end of a span, the output index of its 2-byte
		// length, and the number of bytes the output lost inside the span.
		ArrayList list = new ArrayList();
		offset = ConvertTokens(data, offset, end, ms, list);
		// Spans still open after conversion get their length patched here, as input span length
		// minus the bytes removed within it.
		for (int i = 0; i < list.Count; i++)
		{
			int[] d = (int[])list[i];
			ms.WriteBytesAt(d[2], BitConverter.GetBytes(d[1] - d[0] - d[3]), 0, 2);
		}

		int nNewLen = ms.Length();
		// 65535 is the largest value the ushort length prefix written below can hold, so longer
		// output is replaced by a fixed 4-byte result.
		if (nNewLen > 65535)
			return new byte[] { 2, 0, 28, 42 };
		if (!bSetRight)
		{
			byte[] ret = new byte[nNewLen];
			ms.CopyTo(ret, 0);
			return ret;
		}

		// buff holds a 2-byte prefix with the token output length, then the token output, then the
		// grid output if there is one.
		int end2 = nNewLen + (lenNew != 0 ? ms1.Length() : 0);
		byte[] buff = new byte[end2 + 2];
		Array.Copy(BitConverter.GetBytes((ushort)ms.Length()), 0, buff, 0, 2);
		ms.CopyTo(buff, 2);
		if (lenNew != 0)
			ms1.CopyTo(buff, ms.Length() + 2);
		return buff;
	}

        /// <summary>
        /// Converts consecutive grids until offset reaches end. Each grid is columns and rows as
        /// int32 values, followed by rows*columns cells in row order, each led by a flag byte.
        /// </summary>
        private static void CheckChange(byte[] data, int offset, int length, ByteWriter ms)
        {
            int end = offset + length;
            int columns, rows, nLen;
            byte bFlag;
            while (offset < end)
            {
                columns = BitConverter.ToInt32(data, offset);
                rows = BitConverter.ToInt32(data, offset + 4);
                offset += 8;
                // The counts are written less one: columns as a byte and rows as a ushort, so 2
                // columns and 3 rows become 1 and 2.
                ms.WriteByte((byte)(columns - 1));
                ms.WriteBytes(BitConverter.GetBytes((ushort)(rows - 1)), 0, 2);
                for (int y = 0; y < rows; y++)
                {
                    for (int x = 0; x < columns; x++)
                    {
                        // Each flag maps to a new flag byte: 0 to 1, 1 to 2, 2 to 4 and 4 to 16.
                        // Any other value throws.
                        bFlag = data[offset];
                        switch (bFlag)
                        {
                            // Nine input bytes are consumed, and the 8 bytes after the flag are
                            // copied unchanged.
                            case 0:
                                ms.WriteByte(1);
                                ms.WriteBytes(data, offset + 1, 8);
                                offset += 9;
                                break;
                            // nLen counts 2-byte units. A cell with nLen 3 consumes 3 + 6 = 9
                            // bytes and is written as flag, length, a 1 byte and the 6 bytes.
                            case 1:
                                nLen = BitConverter.ToUInt16(data, offset + 1);
                                ms.WriteByte(2);
                                if (nLen != 0)
                                {
                                    ms.WriteBytes(data, offset + 1, 2);
                                    ms.WriteByte(1);
                                    ms.WriteBytes(data, offset + 3, nLen * 2);
                                }
                                else
                                {
                                    // An empty cell writes the flag and then moves the writer 2
                                    // bytes on, with no length bytes written.
                                    ms.Advance(2);
                                }
                                offset += 3 + nLen * 2;
                                break;
                            // Keeps only the byte after the flag and moves the writer 7 bytes on,
                            // so this cell takes 9 output bytes like case 0.
                            case 2:
                                ms.WriteByte(4);
                                ms.WriteByte(data[offset + 1]);
                                ms.Advance(7);
                                offset += 2;
                                break;
                            // Five input bytes are consumed, but only the first byte after the
                            // flag is written; the writer then moves 7 bytes on.
                            case 4:
                                ms.WriteByte(16);
                                ms.WriteByte(data[offset + 1]);
                                ms.Advance(7);
                                offset += 5;
                                break;
                            default:
                                throw new ArgumentOutOfRangeException("data");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called before a token that loses `shrink` bytes on output, with `position` as that
        /// token's input offset. Spans containing the token add the loss to their count; spans that
        /// ended before it are finished.
        /// </summary>
        private static void ShiftOffsets(ArrayList list, int position, int shrink, ByteWriter ms)
        {
            if (list.Count == 0)
                return;
            for (int i = 0; i < list.Count; i++)
            {
                int[] pos = (int[])list[i];
                // A span that starts after this token is left unchanged. Option-4 entries can
                // start ahead of the current offset.
                if (position < pos[0])
                    continue;
                if (position < pos[1])
                {
                    pos[3] += shrink;
                    continue;
                }
                // A closed span that lost bytes gets its length rewritten. If it lost none, the
                // copied length bytes are already right.
                if (pos[3] != 0)
                    ms.WriteBytesAt(pos[2], BitConverter.GetBytes(pos[1] - pos[0] - pos[3]), 0, 2);
                // The i-- keeps the loop from skipping the entry that moves into slot i.
                list.RemoveAt(i--);
            }
        }

        /// <summary>
        /// Converts tokens from offset up to end into ms, one code byte at a time, and returns the
        /// input offset reached. Nested ranges are handled by recursion on the same list, so spans
        /// can cover nested output.
        /// </summary>
        private static int ConvertTokens(byte[] data, int offset, int end, ByteWriter ms, ArrayList list)
        {
            int rowFirst, rowLast, colFirst, colLast, size, count, r, sepPos, w;
            int l;
            int[] pos;
            byte option;

            while (offset < end)
            {
                switch (data[offset])
                {
                    // Input is code, int32 row and a 2-byte column (7 bytes). Output is code, the
                    // low 2 row bytes and the column bytes (5 bytes).
                    case 1:
                    case 2:
                        rowFirst = BitConverter.ToInt32(data, offset + 1);
                        colFirst = BitHelper.amcp(data, offset + 5);
                        // Values too large for the narrow fields produce code 42, and the writer
                        // moves 4 bytes on.
                        if (rowFirst > 65535 || colFirst > 255)
                        {
                            ms.WriteByte(42);
                            ms.Advance(4);
                        }
                        else
                        {
                            ms.WriteBytes(data, offset, 3);
                            ms.WriteBytes(data, offset + 5, 2);
                        }
                        offset += 7;
                        break;

                    // The token is written at its full length of 3 + 2*l bytes, but with the low
                    // length byte kept and 1 in place of the high byte.
                    case 23:
                        l = BitConverter.ToUInt16(data, offset + 1);
                        ms.WriteByte(data[offset]);
                        ms.WriteByte(data[offset + 1]);
                        ms.WriteByte(1);
                        ms.WriteBytes(data, offset + 3, l * 2);
                        offset += (ushort)(l * 2 + 3);
                        break;

                    // Code 24 has a fixed size only for second bytes 25 and 29. Otherwise only the
                    // code byte is copied, and the next byte is then read as a token.
                    case 24:
                        if (data[offset + 1] == 25)
                        {
                            ms.WriteBytes(data, offset, 14);
                            offset += 14;
                        }
                        else if (data[offset + 1] == 29)
                        {
                            ms.WriteBytes(data, offset, 6);
                            offset += 6;
                        }
                        else
                        {
                            ms.WriteByte(data[offset]);
                            offset++;
                        }
                        break;

                    // Option 2 or 8 carries a 2-byte length at offset+2, and the span it covers
                    // starts right after these 4 bytes.
                    case 25:
                        size = 4;
                        option = data[offset + 1];
                        if (option == 2 || option == 8)
                        {
                            ms.WriteBytes(data, offset, size);
                            l = BitConverter.ToUInt16(data, offset + 2);
                            offset += 4;
                            pos = new int[4];
                            pos[0] = offset;   //start position 
                            pos[1] = offset + l;  //end position 
                            // These are the last two of the 4 bytes just written, where the span
                            // length sits in the output.
                            pos[2] = ms.Length() - 2;
                            list.Add(pos);
                        }
                        else if (option == 4)
                        {
                            // Option 4 copies a block whose size is the ushort at offset+4 plus 4.
                            // It holds count 2-byte entries starting at offset+6.
                            size = BitConverter.ToUInt16(data, offset + 4) + 4;
                            ms.WriteBytes(data, offset, size);
                            count = BitConverter.ToUInt16(data, offset + 2);
                            r = 0;
                            while (r < count)
                            {
                                // Each entry gives the length of a span that starts right after
                                // that entry, so entry r covers sepPos+2 to sepPos+2+l.
                                sepPos = offset + 6 + r * 2;
                                pos = new int[4];
                                pos[0] = sepPos + 2;   //start position 
                                l = BitConverter.ToUInt16(data, sepPos);
                                pos[1] = sepPos + 2 + l;  //end position 
                                // Entry r is taken as the r-th of the last count 2-byte fields of
                                // the copied block; with count 3 and r 0, that is 6 bytes back
                                // from the end.
                                pos[2] = ms.Length() - (count - r) * 2;
                                list.Add(pos);
                                r++;
                            }
                            offset += size;
                        }
                        else
                        {
                            // Any other option copies 4 bytes.
                            ms.WriteBytes(data, offset, size);
                            offset += size;
                        }
                        break;

                    // Codes in this run up to 35/67/99 have fixed sizes and are copied whole, so
                    // no span lengths change.
                    case 28:
                    case 29:
                        ms.WriteBytes(data, offset, 2);
                        offset += 2;
                        break;

                    case 30:
                    case 33:
                    case 65:
                    case 97:
                        ms.WriteBytes(data, offset, 3);
                        offset += 3;
                        break;

                    case 31:
                        ms.WriteBytes(data, offset, 9);
                        offset += 9;
                        break;

                    // Eight bytes are written and 15 consumed, so spans around this token lose 7
                    // bytes.
                    case 32:
                    case 64:
                    case 96:
                        ShiftOffsets(list, offset, 7, ms);
                        ms.WriteBytes(data, offset, 8);
                        offset += 15;
                        break;

                    case 34:
                    case 66:
                    case 98:
                        ms.WriteBytes(data, offset, 4);
                        offset += 4;
                        break;

                    case 35:
                    case 67:
                    case 99:
                        ms.WriteBytes(data, offset, 5);
                        offset += 5;
                        break;

                    // Same layout as case 1/2, 7 bytes in and 5 out, hence a shrink of 2.
                    case 36:
                    case 68:
                    case 100:
                        ShiftOffsets(list, offset, 2, ms);
                        rowFirst = BitConverter.ToInt32(data, offset + 1);
                        colFirst = BitHelper.amcp(data, offset + 5);
                        if (rowFirst > 65535 || colFirst > 255)
                        {
                            // The replacement code is the input code plus 6, so 36 becomes 42, 68
                            // becomes 74 and 100 becomes 106.
                            ms.WriteByte((byte)(data[offset] + 6));
                            ms.Advance(4);
                        }
                        else
                        {
                            ms.WriteBytes(data, offset, 3);
                            ms.WriteBytes(data, offset + 5, 2);
                        }
                        offset += 7;
                        break;

                    // Input is code, two int32 rows and two 2-byte columns (13 bytes). Every
                    // branch writes 9 bytes, hence a shrink of 4.
                    case 37:
                    case 69:
                    case 101:
                        ShiftOffsets(list, offset, 4, ms);
                        rowFirst = BitConverter.ToInt32(data, offset + 1);
                        rowLast = BitConverter.ToInt32(data, offset + 5);
                        colFirst = BitHelper.amcp(data, offset + 9);
                        colLast = BitHelper.amcp(data, offset + 11);
                        // For rows 0 to 1048575 the low 2 bytes of each row are kept.
                        if (rowFirst == 0 && rowLast == 1048575)
                        {
                            if (colFirst == 0 && colLast == 16383)
                            {
                                ms.WriteBytes(data, offset, 3);
                                ms.WriteBytes(data, offset + 5, 2);
                                ms.WriteBytes(data, offset + 9, 3);
                                // With columns 0 to 16383, the high byte of the last column keeps
                                // only its top two bits, taken with mask 0xc0.
                                ms.WriteByte((byte)(data[offset + 12] & 0xc0));
                            }
                            else if (colFirst <= 255 && colLast <= 255)
                            {
                                ms.WriteBytes(data, offset, 3);
                                ms.WriteBytes(data, offset + 5, 2);
                                ms.WriteBytes(data, offset + 9, 4);
                            }
                            else
                            {
                                // Columns too large for one byte replace the token with code+6 and
                                // skip 8 output bytes.
                                ms.WriteByte((byte)(data[offset] + 6));
                                ms.Advance(8);
                            }
                        }
                        else if (colFirst == 0 && colLast == 16383)
                        {
                            if (rowFirst > 65535 || rowLast > 65535)
                            {
                                ms.WriteByte((byte)(data[offset] + 6));
                                ms.Advance(8);
                            }
                            else
                            {
                                ms.WriteBytes(data, offset, 3);
                                ms.WriteBytes(data, offset + 5, 2);
                                ms.WriteBytes(data, offset + 9, 3);
                                ms.WriteByte((byte)(data[offset + 12] & 0xc0));
                            }
                        }
                        else if (CheckArea(rowFirst, colFirst, rowLast, colLast))
                        {
                            // CheckArea is true here only when both rows fit in 65535 and both
                            // columns in 255.
                            ms.WriteBytes(data, offset, 3);
                            ms.WriteBytes(data, offset + 5, 2);
                            ms.WriteBytes(data, offset + 9, 4);
                        }
                        else
                        {
                            ms.WriteByte((byte)(data[offset] + 6));
                            ms.Advance(8);
                        }
                        offset += 13;
                        break;

                    // Input is code, 4 bytes and a 2-byte length of a nested token range. The
                    // length field is reserved at w, the nested range is converted recursively,
                    // and its output size is then written back at w.
                    case 38:
                    case 39:
                    case 40:
                    case 70:
                    case 71:
                    case 72:
                    case 102:
                    case 103:
                    case 104:
                        ms.WriteBytes(data, offset, 5);
                        l = BitConverter.ToUInt16(data, offset + 5);
                        w = ms.Length();
                        ms.Advance(2);
                        offset += 7;
                        offset = ConvertTokens(data, offset, offset + l, ms, list);
                        // For example, nested input of 14 bytes holding one 13-byte code-37 token
                        // and one other byte is written as 10 bytes, so 10 is stored.
                        ms.WriteBytesAt(w, (BitConverter.GetBytes((ushort)(ms.Length() - w - 2))), 0, 2);
                        break;

                    // Same as the previous case, but the nested length follows the code byte
                    // directly.
                    case 41:
                    case 73:
                    case 105:
                        ms.WriteByte(data[offset]);
                        l = BitConverter.ToUInt16(data, offset + 1);
                        w = ms.Length();
                        ms.Advance(2);
                        offset += 3;
                        offset = ConvertTokens(data, offset, offset + l, ms, list);
                        ms.WriteBytesAt(w, (BitConverter.GetBytes((ushort)(ms.Length() - w - 2))), 0, 2);
                        break;

                    // Five bytes are written: the code, bytes 1-2, and the 2 bytes at offset+5.
                    // Bytes 3-4 are dropped.
                    case 42:
                    case 74:
                    case 106:
                        ShiftOffsets(list, offset, 2, ms);
                        ms.WriteBytes(data, offset, 3);
                        ms.WriteBytes(data, offset + 5, 2);
                        offset += 7;
                        break;

                    case 43:
                    case 75:
                    case 107:
                        ShiftOffsets(list, offset, 4, ms);
                        ms.WriteBytes(data, offset, 3);
                        ms.WriteBytes(data, offset + 5, 2);
                        ms.WriteBytes(data, offset + 9, 4);
                        offset += 13;
                        break;

                    // Keeps code, bytes 1-2 and the byte at +5. The byte at +6 keeps only its top
                    // two bits, giving 5 output bytes for 7 input bytes.
                    case 44:
                    case 76:
                    case 108:
                        ShiftOffsets(list, offset, 2, ms);
                        ms.WriteBytes(data, offset, 3);
                        ms.WriteByte(data[offset + 5]);
                        ms.WriteByte((byte)(data[offset + 6] & 0xc0));
                        offset += 7;
                        break;

                    // Writes 9 of 13 bytes. The bytes at +10 and +12 keep only their top two bits.
                    case 45:
                    case 77:
                    case 109:
                        ShiftOffsets(list, offset, 4, ms);
                        ms.WriteBytes(data, offset, 3);
                        ms.WriteBytes(data, offset + 5, 2);
                        ms.WriteByte(data[offset + 9]);
                        ms.WriteByte((byte)(data[offset + 10] & 0xc0));
                        ms.WriteByte(data[offset + 11]);
                        ms.WriteByte((byte)(data[offset + 12] & 0xc0));
                        offset += 13;
                        break;

                    case 57:
                    case 89:
                    case 121:
                        ms.WriteBytes(data, offset, 7);
                        offset += 7;
                        break;

                    // Like case 36, but with 2 extra bytes after the code: the row is at +3 and
                    // the column at +7, so 9 bytes in and 7 out.
                    case 58:
                    case 90:
                    case 122:
                        ShiftOffsets(list, offset, 2, ms);
                        rowFirst = BitConverter.ToInt32(data, offset + 3);
                        colFirst = BitHelper.amcp(data, offset + 7);
                        if (rowFirst > 65535 || colFirst > 255)
                        {
                            // The replacement code here is the input code plus 2, and the 2 extra
                            // bytes are kept before the 4 skipped ones.
                            ms.WriteByte((byte)(data[offset] + 2));
                            ms.WriteBytes(data, offset + 1, 2);
                            ms.Advance(4);
                        }
                        else
                        {
                            ms.WriteBytes(data, offset, 5);
                            ms.WriteBytes(data, offset + 7, 2);
                        }
                        offset += 9;
                        break;

                    // Mirrors case 37, shifted by the 2 extra bytes after the code: 15 bytes in
                    // and 11 out.
                    case 59:
                    case 91:
                    case 123:
                        ShiftOffsets(list, offset, 4, ms);
                        rowFirst = BitConverter.ToInt32(data, offset + 3);
                        rowLast = BitConverter.ToInt32(data, offset + 7);
                        colFirst = BitHelper.amcp(data, offset + 11);
                        colLast = BitHelper.amcp(data, offset + 13);
                        if (rowFirst == 0 && rowLast == 1048575)
                        {
                            if (colFirst == 0 && colLast == 16383)
                            {
                                ms.WriteBytes(data, offset, 5);
                                ms.WriteBytes(data, offset + 7, 2);
                                ms.WriteBytes(data, offset + 11, 3);
                                ms.WriteByte((byte)(data[offset + 14] & 0xc0));
                            }
                            else if (colFirst <= 255 && colLast <= 255)
                            {
                                ms.WriteBytes(data, offset, 5);
                                ms.WriteBytes(data, offset + 7, 2);
                                ms.WriteBytes(data, offset + 11, 4);
                            }
                            else
                            {
                                ms.WriteByte((byte)(data[offset] + 2));
                                ms.WriteBytes(data, offset + 1, 2);
                                ms.Advance(8);
                            }
                        }
                        else if (colFirst == 0 && colLast == 16383)
                        {
                            if (rowFirst > 65535 || rowLast > 65535)
                            {
                                ms.WriteByte((byte)(data[offset] + 2));
                                ms.WriteBytes(data, offset + 1, 2);
                                ms.Advance(8);
                            }
                            else
                            {
                                ms.WriteBytes(data, offset, 5);
                                ms.WriteBytes(data, offset + 7, 2);
                                ms.WriteBytes(data, offset + 11, 3);
                                ms.WriteByte((byte)(data[offset + 14] & 0xc0));
                            }
                        }
                        else if (CheckArea(rowFirst, colFirst, rowLast, colLast))
                        {
                            ms.WriteBytes(data, offset, 5);
                            ms.WriteBytes(data, offset + 7, 2);
                            ms.WriteBytes(data, offset + 11, 4);
                        }
                        else
                        {
                            ms.WriteByte((byte)(data[offset] + 2));
                            ms.WriteBytes(data, offset + 1, 2);
                            ms.Advance(8);
                        }
                        offset += 15;
                        break;

                    // Fixed 9-byte form written as 7 bytes, dropping bytes 5-6.
                    case 60:
                    case 92:
                    case 124:
                        ShiftOffsets(list, offset, 2, ms);
                        ms.WriteBytes(data, offset, 5);
                        ms.WriteBytes(data, offset + 7, 2);
                        offset += 9;
                        break;

                    // Fixed 15-byte form written as 11 bytes, dropping bytes 5-6 and 9-10.
                    case 61:
                    case 93:
                    case 125:
                        ShiftOffsets(list, offset, 4, ms);
                        ms.WriteBytes(data, offset, 5);
                        ms.WriteBytes(data, offset + 7, 2);
                        ms.WriteBytes(data, offset + 11, 4);
                        offset += 15;
                        break;

                    // Unknown codes are copied one byte at a time.
                    default:
                        ms.WriteByte(data[offset++]);
                        break;
                }
            }
            // The result can pass end if the last token reaches beyond it; nested callers continue
            // from this value.
            return offset;
        }

        /// <summary>
        /// Returns whether a range fits the narrow fields. For rows 0 to 1048575 it is true when
        /// either column exceeds 255. For columns 0 to 16383 it is true when either row exceeds
        /// 65535. Otherwise it is true only when both rows are at most 65535 and both columns at
        /// most 255.
        /// </summary>
        private static bool CheckArea(int rowFirst, int colFirst, int rowLast, int colLast)
        {
            if (rowFirst == 0 && rowLast == 1048575)
            {
                if (colFirst > 255)
                    return true;
                return colLast > 255;
            }
            if (colFirst == 0 && colLast == 16383)
            {
                if (rowFirst > 65535)
                    return true;
                return rowLast > 65535;
            }
            if (rowFirst > 65535)
                return false;
            if (rowLast > 65535)
                return false;
            if (colFirst > 255)
                return false;
            return colLast <= 255;
        }
}
