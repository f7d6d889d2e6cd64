/*
 * Walks a formula's byte-encoded token stream in place and rewrites the row numbers held in its
 * reference tokens so they follow a row shift on a worksheet. RelocateInstructions reads one token
 * id at a time and advances position by that token's fixed or encoded length. For tokens that
 * carry rows, it decodes the 16-bit row fields and passes them to TryAdvanceWithin,
 * AdvanceBoundedPair or AdvanceRangeBounds. It then either writes the new rows back or turns the
 * token into its error form. Only the data array is changed, and the scan stops at end or at the
 * first unrecognised token id.
 */
using System;
using System.Text;

internal partial class RecordPatcher
{
        /// <summary>
        /// The caller passes either the position and end bounds of the tokens, or position -1 to
        /// take the bounds from the array's own size prefix. shiftRows gates row rewriting in every
        /// case except the 3D ones. baseRow turns a relative offset into an absolute row, and
        /// rowOffset turns it back into an offset when writing.
        /// </summary>
        internal static void RelocateInstructions(Worksheet2 sheet, bool shiftRows, int firstRow,
                         int rowDelta, int baseRow, int rowOffset, int position, int end, ref byte[] data)
        {
            // These are ints rather than ushorts so that row + rowDelta can go past 0xffff before
            // it is clamped or checked.
            int row, lastRow, sheetIndex;
            byte length, attrType;
            bool rowRelative, lastRowRelative;

            // no start given: the token stream follows its 2-byte size
            if (position == -1)
            {
                // Example: if the first two bytes read as 10, position becomes 2 and end becomes
                // 12, so the tokens occupy bytes 2 to 11.
                position = 2;
                end = position + BitConverter.ToUInt16(data, 0);
            }

            // Each case must advance position by exactly its token's size, because one wrong size
            // puts every later token out of step. The loop ends once position reaches or passes
            // end.
            while (position < end)
            {
                switch (data[position])
                {
                    case 0x01:  // exp
                        if (shiftRows)
                        {
                            // The row sits at bytes +1 and +2 of this 5-byte token, and rows below
                            // firstRow are left untouched.
                            row = BitConverter.ToUInt16(data, position + 1);
                            if (row >= firstRow)
                            {
                                row += rowDelta;
                                // Example: row 65530 with rowDelta 10 gives 65540, which is stored
                                // as 65535 instead of wrapping to a small row.
                                if (row > 0xffff)
                                {
                                    row = 0xffff;
                                }
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                            }
                        }
                        // The full 5 bytes are skipped whether or not the row was rewritten.
                        position = position + 5;
                        break;
                    // Single-byte tokens with no operands, so only the id byte is skipped.
                    case 0x03:  // operators
                    case 0x04:
                    case 0x05:
                    case 0x06:
                    case 0x07:
                    case 0x08:
                    case 0x09:
                    case 0x0A:
                    case 0x0B:
                    case 0x0C:
                    case 0x0D:
                    case 0x0E:
                    case 0x0F:
                    case 0x10:
                    case 0x11:
                    case 0x12:
                    case 0x13:
                    case 0x14:
                    case 0x15:
                    case 0x16:
                        position = position + 1;
                        break;
                    case 0x17:  // string
                        length = data[position + 1];
                        // The byte at +2 selects two bytes per character, and 3 header bytes
                        // precede the text. Example: length 5 skips 13 bytes when that flag is
                        // nonzero and 8 bytes when it is zero.
                        if (data[position + 2] != 0)
                        {
                            position = position + (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            position = position + (ushort)(length + 3);
                        }
                        break;
                    case 0x18:  // extended
                        // The length depends on the byte at +1: 0x19 spans 14 bytes, 0x1D spans 6,
                        // and anything else is treated as the id byte alone.
                        if (data[position + 1] == 0x19)
                        {
                            position = position + 14;
                        }
                        else if (data[position + 1] == 0x1D)
                        {
                            position = position + 6;
                        }
                        else
                        {
                            position = position + 1;
                        }
                        break;
                    case 0x19:  // attribute
                        attrType = data[position + 1];
                        // Type 4 carries a 16-bit count at +2, and count + 1 two-byte entries follow
                        // the fixed 4 bytes. For example, a count of 6 skips 18 bytes. Every other
                        // attribute type is 4 bytes.
                        if (attrType == 4)
                        {
                            position = position + BitConverter.ToUInt16(data, position + 2) * 2 + 6;
                        }
                        else
                        {
                            position = position + 4;
                        }
                        break;
                    // From here to the ref case, the tokens have fixed sizes and no row fields to
                    // adjust, so they are only skipped.
                    case 0x1C:  // error, bool
                    case 0x1D:
                        position = position + 2;
                        break;
                    case 0x1E:  // int, func, mem func
                    case 0x21:
                    case 0x41:
                    case 0x61:
                    case 0x29:
                    case 0x49:
                    case 0x69:
                        position = position + 3;
                        break;
                    case 0x22:  // func var
                    case 0x42:
                    case 0x62:
                        position = position + 4;
                        break;
                    case 0x23:  // name, ref err
                    case 0x43:
                    case 0x63:
                    case 0x2A:
                    case 0x4A:
                    case 0x6A:
                        position = position + 5;
                        break;
                    case 0x26:  // mem area, mem err, mem no mem, name x, ref err 3d
                    case 0x46:
                    case 0x66:
                    case 0x27:
                    case 0x47:
                    case 0x67:
                    case 0x28:
                    case 0x48:
                    case 0x68:
                    case 0x39:
                    case 0x59:
                    case 0x79:
                    case 0x3C:
                    case 0x5C:
                    case 0x7C:
                        position = position + 7;
                        break;
                    case 0x20:  // array
                    case 0x40:
                    case 0x60:
                        position = position + 8;
                        break;
                    case 0x1F:  // number, area err
                    case 0x2B:
                    case 0x4B:
                    case 0x6B:
                        position = position + 9;
                        break;
                    case 0x3D:  // area err 3d
                    case 0x5D:
                    case 0x7D:
                        position = position + 11;
                        break;
                    case 0x24:  // ref
                    case 0x44:
                    case 0x64:
                        // A ref token holds its row at +1. It is adjusted only when shiftRows is
                        // true and IsBit7Set reports true for the byte at +4.
                        if (shiftRows & IsBit7Set(data[position + 4]))
                        {
                            row = BitConverter.ToUInt16(data, position + 1);
                            // When the helper returns true, adding 6 turns 0x24 into 0x2A, which
                            // the ref err case above skips with the same 5 bytes, so the stream
                            // stays in step. The old row bytes are left in place. Otherwise the
                            // updated row is written back at +1.
                            if (TryAdvanceWithin(firstRow, rowDelta, ref row, 0xffff))
                            {
                                // becomes ref err
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                            }
                        }
                        position = position + 5;
                        break;
                    case 0x25:  // area
                    case 0x45:
                    case 0x65:
                        if (shiftRows)
                        {
                            row = BitConverter.ToUInt16(data, position + 1);
                            lastRow = BitConverter.ToUInt16(data, position + 3);
                            // The first and last rows sit at +1 and +3, and the bytes at +6 and +8
                            // go to the helper with them. On true, adding 6 turns 0x25 into 0x2B,
                            // a 9-byte area err token, so the length does not change.
                            if (AdvanceBoundedPair(firstRow, rowDelta, ref row, data[position + 6], ref lastRow, data[position + 8], 0xffff))
                            {
                                // becomes area err
                                data[position] = (byte)(data[position] + 6);
                            }
                            else
                            {
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                                System.Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                            }
                        }
                        position = position + 9;
                        break;
                    case 0x2C:  // ref n
                    case 0x4C:
                    case 0x6C:
                        if (shiftRows)
                        {
                            // When the byte at +4 marks the row as relative, the stored value is a
                            // signed offset from baseRow. Example: a stored -3 with baseRow 10
                            // gives row 7. Otherwise the bytes are read as an absolute unsigned
                            // row.
                            rowRelative = IsBit7Set(data[position + 4]);
                            if (rowRelative)
                            {
                                row = BitConverter.ToInt16(data, position + 1) + baseRow;
                            }
                            else
                            {
                                row = BitConverter.ToUInt16(data, position + 1);
                            }

                            // On true, subtracting 2 turns 0x2C into 0x2A, the 5-byte ref err
                            // token, so the length matches.
                            if (TryAdvanceWithin(firstRow, rowDelta, ref row, 0xffff))
                            {
                                // becomes ref err
                                data[position] = (byte)(data[position] - 2);
                            }
                            else if (rowRelative)
                            {
                                // A relative row is stored again as an offset from rowOffset.
                                // Example: if the helper leaves row at 12 and rowOffset is 10, the
                                // token stores 2.
                                System.Array.Copy(BitConverter.GetBytes((short)(row - rowOffset)), 0, data, position + 1, 2);
                            }
                            else
                            {
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                            }
                        }
                        position = position + 5;
                        break;
                    case 0x2D:  // area n
                    case 0x4D:
                    case 0x6D:
                        if (shiftRows)
                        {
                            // Each end of the range has its own relative flag, at +6 and +8, so
                            // either end can be absolute while the other is relative.
                            rowRelative = IsBit7Set(data[position + 6]);
                            lastRowRelative = IsBit7Set(data[position + 8]);
                            if (rowRelative)
                            {
                                row = BitConverter.ToInt16(data, position + 1) + baseRow;
                            }
                            else
                            {
                                row = BitConverter.ToUInt16(data, position + 1);
                            }

                            if (lastRowRelative)
                            {
                                lastRow = BitConverter.ToInt16(data, position + 3) + baseRow;
                            }
                            else
                            {
                                lastRow = BitConverter.ToUInt16(data, position + 3);
                            }

                            // On true, subtracting 2 turns 0x2D into 0x2B, the 9-byte area err
                            // token.
                            if (AdvanceRangeBounds(firstRow, rowDelta, ref row, ref lastRow, 0xffff))
                            {
                                // becomes area err
                                data[position] = (byte)(data[position] - 2);
                            }
                            else
                            {
                                // Each end is written back in the same mode it was read, using
                                // rowOffset only for the relative ones.
                                if (rowRelative)
                                {
                                    System.Array.Copy(BitConverter.GetBytes((short)(row - rowOffset)), 0, data, position + 1, 2);
                                }
                                else
                                {
                                    System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
                                }

                                if (lastRowRelative)
                                {
                                    System.Array.Copy(BitConverter.GetBytes((short)(lastRow - rowOffset)), 0, data, position + 3, 2);
                                }
                                else
                                {
                                    System.Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
                                }
                            }
                        }
                        position = position + 9;
                        break;
                    case 0x3A:  // ref 3d
                    case 0x5A:
                    case 0x7A:
                        // A 3D ref holds a 16-bit index at +1, the row at +3 and a flag byte at
                        // +6. It is adjusted only when the index, mapped through
                        // sheet.Records().rgr().kma, equals sheet.RowCount(). Unlike the non-3D
                        // cases, shiftRows is not checked here.
                        sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount() && IsBit7Set(data[position + 6]))
                        {
                            row = BitConverter.ToUInt16(data, position + 3);
                            // On true, adding 2 turns 0x3A into 0x3C, the 7-byte ref err 3d token
                            // skipped above, so the length is kept.
                            if (TryAdvanceWithin(firstRow, rowDelta, ref row, 0xffff))
                            {
                                // becomes ref err 3d
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                            }
                        }
                        position = position + 7;
                        break;
                    case 0x3B:  // area 3d
                    case 0x5B:
                    case 0x7B:
                        sheetIndex = BitConverter.ToUInt16(data, position + 1);
                        // Here the rows sit at +3 and +5, and the bytes at +8 and +10 are passed
                        // along. The same index match gates the change, again without checking
                        // shiftRows.
                        if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
                        {
                            row = BitConverter.ToUInt16(data, position + 3);
                            lastRow = BitConverter.ToUInt16(data, position + 5);
                            // On true, adding 2 turns 0x3B into 0x3D, the 11-byte area err 3d
                            // token, so later tokens stay in step.
                            if (AdvanceBoundedPair(firstRow, rowDelta, ref row, data[position + 8], ref lastRow, data[position + 10], 0xffff))
                            {
                                // becomes area err 3d
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                System.Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
                                System.Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 5, 2);
                            }
                        }
                        position = position + 11;
                        break;
                    // Returning here leaves every byte from this token onward unchanged and
                    // signals nothing to the caller, so earlier tokens may already have been
                    // rewritten.
                    default:
                        // unknown token
                        return;
                }
            }
        }
}
