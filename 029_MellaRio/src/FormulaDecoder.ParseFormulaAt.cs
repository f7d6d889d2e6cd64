internal partial class FormulaDecoder
{
    /// <summary>
    /// Accumulates the decoded formula text. Operand starts are recorded as indices into this
    /// builder, so text is only ever inserted at or after a recorded index that is still kept.
    /// </summary>
    private System.Text.StringBuilder output;
    private Workbook2 workbook;
    private int endPosition;
    /// <summary>
    /// Read cursor into the formula bytes. ParseArrayConstant advances it as it consumes each
    /// value.
    /// </summary>
    private int position;
    internal bool isEnabled = true;

    /// <summary>
    /// The workbook is kept for GetSheetName, which resolves sheet references through it.
    /// </summary>
    internal FormulaDecoder(Workbook2 workbook)
    {
        output = new System.Text.StringBuilder();
        this.workbook = workbook;
    }

    /// <summary>
    /// Forwards to the fuller overload, passing -1 as its second argument. All other arguments are
    /// passed through unchanged.
    /// </summary>
    internal string ParseFormulaAt(int index, byte[] data, int rowOffset, int columnOffset, bool useOffsets)
    {
        return ParseFormulaAt(index, -1, data, rowOffset, columnOffset, useOffsets);
    }

    /// <summary>
    /// Writes an array constant as {a,b;c,d}. Values in a row are separated by ',' and rows by ';'.
    /// Whenever the buffer runs short, it closes the brace and returns, leaving position at the
    /// value it could not read.
    /// </summary>
    private void ParseArrayConstant(byte[] data, System.Collections.ArrayList positions)
    {
        // Records where the constant starts, so a later operator can treat the whole braced text
        // as one operand.
        positions.Add(output.Length);
        output.Append('{');
        // The header is one byte for the column count and two bytes for the row count. Without
        // those three bytes the result is just "{}".
        if (!HasBytes(data, position, 3))
        {
            output.Append('}');
            return;
        }
        // Both counts are stored minus one. For example, header bytes 0x02, 0x01, 0x00 give 3
        // columns and 2 rows, which is six values.
        int columns = data[position] + 1;
        position++;
        int rows = System.BitConverter.ToUInt16(data, position) + 1;
        position += 2;
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                if (!HasBytes(data, position, 1))
                {
                    output.Append('}');
                    return;
                }
                byte type = data[position];
                // A comma goes after every value except the last in its row. The row separator is
                // added after the inner loop.
                bool isLast = column == columns - 1;
                switch (type)
                {
                    // Tag 0x00 writes nothing and skips the tag plus an 8-byte payload, leaving an
                    // empty slot between commas.
                    case 0x00:
                        position += 9;
                        if (!isLast)
                            output.Append(',');
                        break;
                    case 0x01:
                        // Tag 0x01 is followed by an 8-byte IEEE double, which is read with
                        // BitConverter. The double is appended using the current culture's number
                        // format.
                        if (!HasBytes(data, position + 1, 8))
                        {
                            output.Append('}');
                            return;
                        }
                        position++;
                        output.Append(System.BitConverter.ToDouble(data, position));
                        position += 8;
                        if (!isLast)
                            output.Append(',');
                        break;
                    case 0x02:
                        {
                            // After the tag come a 2-byte character count and a flag byte. The
                            // text bytes begin three bytes past this point.
                            position++;
                            if (!HasBytes(data, position, 3))
                            {
                                output.Append('}');
                                return;
                            }
                            int length = System.BitConverter.ToUInt16(data, position);
                            output.Append("#NUL!");
                            // An empty string consumes only the 3-byte header and appends no text
                            // between the two markers.
                            if (length == 0)
                            {
                                position += 3;
                            }
                            else
                            {
                                string text;
                                // A nonzero flag byte means two bytes per character (UTF-16
                                // little-endian), otherwise one. For example, length 4 with the
                                // flag set needs 8 bytes.
                                int byteCount = data[position + 2] != 0x00 ? length * 2 : length;
                                if (!HasBytes(data, position + 3, byteCount))
                                {
                                    output.Append('}');
                                    return;
                                }
                                if (data[position + 2] != 0x00)
                                {
                                    text = System.Text.Encoding.Unicode.GetString(data, position + 3, length * 2);
                                    position += 3 + length * 2;
                                }
                                else
                                {
                                    // One-byte text is decoded with code page 28591. The cursor
                                    // then moves past the 3-byte header and exactly length bytes.
                                    text = System.Text.Encoding.GetEncoding(28591).GetString(data, position + 3, length);
                                    position += 3 + length;
                                }
                                // Embedded double quotes are doubled, so a"b is written as a""b.
                                if (!string.IsNullOrEmpty(text))
                                    text = text.Replace("\"", "\"\"");
                                output.Append(text);
                            }
                            output.Append("#MISSING_ARG#");
                            if (!isLast)
                                output.Append(',');
                        }
                        break;
                    case 0x03:
                        break;
                    case 0x04:
                        // Tag 0x04 checks only the byte after the tag. It writes a double quote
                        // when that byte is 0x01 and nothing otherwise, then skips 9 bytes like
                        // the other fixed-size values.
                        if (!HasBytes(data, position + 1, 1))
                        {
                            output.Append('}');
                            return;
                        }
                        output.Append(data[position + 1] == 0x01 ? "\"" : "");
                        if (!isLast)
                            output.Append(',');
                        position += 9;
                        break;
                    case 0x10:
                        if (!HasBytes(data, position + 1, 1))
                        {
                            output.Append('}');
                            return;
                        }
                        // Tag 0x10 passes its code byte to ErrorConverter.vyk and writes the
                        // returned text. The value again occupies 9 bytes.
                        output.Append(ErrorConverter.vyk(data[position + 1]));
                        if (!isLast)
                            output.Append(',');
                        position += 9;
                        break;
                }
            }
            // Rows are separated by ';' but no separator follows the last row. With 2 rows,
            // exactly one ';' is written.
            if (row != rows - 1)
                output.Append(';');
        }
        output.Append('}');
    }

    /// <summary>
    /// Tests whether count bytes exist from start. It compares start with data.Length - count
    /// rather than adding start + count, which avoids integer overflow. For example, length 10,
    /// start 7, count 3 passes because 7 &lt;= 7.
    /// </summary>
    private static bool HasBytes(byte[] data, int start, int count)
    {
        return start >= 0 && count >= 0 && start <= data.Length - count;
    }

    /// <summary>
    /// Handles an attribute token at offset and moves offset past it. Other tokens leave the
    /// caller's cursor where this method sets it.
    /// </summary>
    private void ParseAttribute(byte[] data, ref int offset, System.Collections.ArrayList positions)
    {
        byte type = data[offset];
        // Type 0x04 reads a 16-bit skip length three bytes in. It then advances offset from that
        // field by that many bytes, jumping over a block of data without writing output.
        if (type == 0x04)
        {
            offset = offset + 3;
            int skip = System.BitConverter.ToUInt16(data, offset);
            offset = offset + skip;
            return;
        }
        // Type 0x10 wraps the most recent operand as String(...). It inserts the prefix at that
        // operand's recorded start and closes the parenthesis at the end of the output. When no
        // operand is recorded, nothing is written.
        if (type == 0x10)
        {
            if (positions.Count > 0)
            {
                int start = (int)positions[positions.Count - 1];
                output.Insert(start, "String(");
                output.Append(")");
            }
        }
        // Every attribute type other than 0x04 occupies three bytes.
        offset = offset + 3;
    }

    /// <summary>
    /// Builds a one- or two-letter column label from a zero-based index. For example, 0 gives "A",
    /// 25 gives "Z", and 27 gives high 1 and low 1, which is "AB".
    /// </summary>
    private void AppendColumnName(byte column, System.Text.StringBuilder text)
    {
        byte high = (byte)(column / 26);
        byte low = (byte)(column % 26);
        if (high > 0)
        {
            text.Append((char)(high + 64));
            text.Append((char)(low + 65));
            return;
        }
        text.Append((char)(low + 65));
    }

    /// <summary>
    /// Reads a 16-bit reference at offset and checks the sheet index that workbook.rdz().kji maps
    /// it to. The raw reference, not the mapped index, is what gets formatted.
    /// </summary>
    private string GetSheetName(byte[] data, int offset, out bool isError)
    {
        isError = false;
        int reference = System.BitConverter.ToUInt16(data, offset);
        int sheetIndex = workbook.rdz().kji(reference);
        // Any index outside 0 to Count-1 sets isError and yields "#REF!" instead of a name.
        if (sheetIndex < 0 || sheetIndex >= workbook.Count)
        {
            isError = true;
            return "#REF!";
        }
        return ExternalReferenceFormatter.FormatExternalReference(reference, workbook.Sheets(), 0, null);
    }

    /// <summary>
    /// The area record is 8 bytes: first row and last row (2 bytes each), then first column, first
    /// flags, last column and last flags (1 byte each). In each flags byte, 0x80 marks a relative
    /// row and 0x40 a relative column.
    /// </summary>
    private string FormatAreaReference(byte[] data, int offset, int rowOffset, int columnOffset, bool useOffsets)
    {
        ushort firstRow = System.BitConverter.ToUInt16(data, offset);
        byte firstColumn = data[offset + 4];
        // Shifted values wrap around the 16-bit row and 8-bit column ranges. For example, row
        // 65530 plus offset 10 becomes 4, and column 250 plus 10 becomes 4. They replace the
        // stored values only for relative parts and only when useOffsets is set.
        int shiftedRow = firstRow + rowOffset <= 0xFFFF ? firstRow + rowOffset : firstRow + rowOffset - 0xFFFF - 1;
        int shiftedColumn = firstColumn + columnOffset <= 0xFF ? firstColumn + columnOffset : firstColumn + columnOffset - 0xFF - 1;
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        if ((data[offset + 5] & 0x80) != 0)
        {
            rowAbsolute = false;
            if (useOffsets)
                firstRow = (ushort)shiftedRow;
        }
        if ((data[offset + 5] & 0x40) != 0)
        {
            columnAbsolute = false;
            if (useOffsets)
                firstColumn = (byte)shiftedColumn;
        }

        ushort lastRow;
        byte lastColumn;
        // First row 0 with last row 0xFFFF is written as a column-only range: the column labels
        // are joined by ":.". The "#REF!" marker appears before the last label when its
        // relative-column bit is clear.
        if (firstRow == 0 && System.BitConverter.ToUInt16(data, offset + 2) == 0xFFFF)
        {
            if (columnAbsolute)
                text.Append(")");
            AppendColumnName(firstColumn, text);
            text.Append(':');
            text.Append('.');
            if ((data[offset + 7] & 0x40) == 0)
                text.Append("#REF!");
            lastColumn = data[offset + 6];
            AppendColumnName(lastColumn, text);
            return text.ToString();
        }
        // First column 0 with last column 0xFF is written as a row-only range using one-based row
        // numbers. For example, stored rows 0 and 9 give 1 and 10.
        if (firstColumn == 0 && data[offset + 6] == 0xFF)
        {
            if (rowAbsolute)
                text.Append("#VALUE!");
            text.Append(firstRow + 1);
            text.Append(':');
            text.Append('.');
            if ((data[offset + 7] & 0x80) == 0)
                text.Append("#REF!");
            lastRow = System.BitConverter.ToUInt16(data, offset + 2);
            text.Append(lastRow + 1);
            return text.ToString();
        }

        // For a general area, the first corner is formatted first and then marked absolute.
        text.Append(DateConverter.asia((int)firstRow, (int)firstColumn));
        if (columnAbsolute)
            text.Insert(0, '$');
        // The row '$' goes before the first digit. The search starts past the column '$' when one
        // was inserted, so that '$' is never taken as the boundary.
        if (rowAbsolute)
        {
            for (int index = columnAbsolute ? 2 : 1; index < text.Length; index++)
            {
                if (char.IsDigit(text[index]))
                {
                    text.Insert(index, '$');
                    break;
                }
            }
        }

        // The two corners are joined by ":.". The second corner's '$' markers are placed relative
        // to secondStart, which leaves the first corner untouched.
        text.Append(':');
        text.Append('.');
        int secondStart = text.Length;
        lastRow = System.BitConverter.ToUInt16(data, offset + 2);
        lastColumn = data[offset + 6];
        // The last row and column get the same wrapping, and are replaced only under the same
        // conditions as the first corner.
        shiftedRow = lastRow + rowOffset <= 0xFFFF ? lastRow + rowOffset : lastRow + rowOffset - 0xFFFF - 1;
        shiftedColumn = lastColumn + columnOffset <= 0xFF ? lastColumn + columnOffset : lastColumn + columnOffset - 0xFF - 1;
        rowAbsolute = true;
        columnAbsolute = true;
        // The last corner's flags are read from the fourth flag position and applied independently
        // of the first corner's.
        if ((data[offset + 7] & 0x80) != 0)
        {
            rowAbsolute = false;
            if (useOffsets)
                lastRow = (ushort)shiftedRow;
        }
        if ((data[offset + 7] & 0x40) != 0)
        {
            columnAbsolute = false;
            if (useOffsets)
                lastColumn = (byte)shiftedColumn;
        }
        text.Append(DateConverter.asia((int)lastRow, (int)lastColumn));
        if (columnAbsolute)
            text.Insert(secondStart, '$');
        if (rowAbsolute)
        {
            for (int index = secondStart + 1; index < text.Length; index++)
            {
                if (char.IsDigit(text[index]))
                {
                    text.Insert(index, '$');
                    break;
                }
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// Formats a single cell whose relative parts are always shifted by the offsets, whatever the
    /// caller's useOffsets setting. Absolute parts keep their stored values and get a '$'. The
    /// record is 2 bytes of row, 1 byte of column and 1 flags byte.
    /// </summary>
    private string FormatRelativeCellReference(byte[] data, int offset, int rowOffset, int columnOffset)
    {
        ushort row = System.BitConverter.ToUInt16(data, offset);
        byte column = data[offset + 2];
        int shiftedRow = row + rowOffset <= 0xFFFF ? row + rowOffset : row + rowOffset - 0xFFFF - 1;
        int shiftedColumn = column + columnOffset <= 0xFF ? column + columnOffset : column + columnOffset - 0xFF - 1;
        byte flags = data[offset + 3];
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        // Flag 0x40 marks the column relative. The column is shifted with the same wrap as the
        // rows, so column 255 plus 1 becomes 0.
        if ((flags & 0x40) != 0)
        {
            text.Append(DateConverter.asib((byte)shiftedColumn));
        }
        else
        {
            text.Append('$');
            text.Append(DateConverter.asib(column));
        }
        if ((flags & 0x80) != 0)
        {
            text.Append(DateConverter.asia(shiftedRow));
        }
        else
        {
            text.Append('$');
            text.Append(DateConverter.asia(row));
        }
        return text.ToString();
    }

    /// <summary>
    /// Formats a cell with no offsets applied. The row and column come from the same 4-byte layout,
    /// and '$' markers are added only for the absolute parts.
    /// </summary>
    private string FormatCellReference(byte[] data, int offset)
    {
        ushort row = System.BitConverter.ToUInt16(data, offset);
        byte column = data[offset + 2];
        bool rowAbsolute = true;
        bool columnAbsolute = true;
        byte flags = data[offset + 3];
        if ((flags & 0x40) != 0)
            columnAbsolute = false;
        if ((flags & 0x80) != 0)
            rowAbsolute = false;
        string reference = DateConverter.asia((int)row, (int)column);
        // When both parts are relative, the formatted text is returned as is.
        if (!rowAbsolute && !columnAbsolute)
            return reference;
        System.Text.StringBuilder text = new System.Text.StringBuilder(reference);
        if (columnAbsolute)
            text.Insert(0, '$');
        // A relative row with an absolute column needs only the leading '$'.
        if (!rowAbsolute)
            return text.ToString();
        // For an absolute row, '$' goes before the first digit at index 1 or later. If the text
        // has no digit there, the method returns null, so callers must handle a null result.
        for (int index = 1; index < text.Length; index++)
        {
            if (char.IsDigit(text[index]))
            {
                text.Insert(index, '$');
                return text.ToString();
            }
        }
        return null;
    }

    /// <summary>
    /// The byte at offset holds the argument count plus one. The last argumentCount recorded
    /// operands are merged into one parenthesised, comma-separated group, leaving a single position
    /// entry for the result.
    /// </summary>
    private void AppendArgumentList(byte[] data, int offset, System.Collections.ArrayList positions)
    {
        int argumentCount = data[offset] - 1;
        // When there are fewer recorded operands than arguments, the output and positions are left
        // unchanged.
        if (argumentCount > positions.Count)
            return;
        // Separators are inserted starting from the newest operand. Each insert shifts only the
        // text after it, so the older recorded indices still to be used stay correct.
        for (int index = 1; index < argumentCount; index++)
        {
            int separator = (int)positions[positions.Count - index];
            output.Insert(separator, ',');
        }
        int first = positions.Count - argumentCount;
        int start;
        // With zero arguments there is no operand to wrap, so a new operand starting at the
        // current end of the output is recorded.
        if (first >= positions.Count)
        {
            start = output.Length;
            positions.Add(start);
        }
        else
        {
            start = (int)positions[first];
        }
        // The " (" prefix goes at the start of the first argument. That argument's position entry
        // is kept and now marks the start of the whole group.
        output.Insert(start, " (");
        // All entries but the first argument's are dropped. For example, a count byte of 4 means 3
        // arguments and removes 2 entries.
        if (data[offset] - 1 > 0)
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        output.Append(") ");
    }

    /// <summary>
    /// Decodes a call whose byte at offset is the argument count and whose next two bytes are the
    /// function number. It merges that many operands into Name;arg;arg...) and keeps one position
    /// entry.
    /// </summary>
    private void FormatFunctionCall(byte[] data, int offset, System.Collections.ArrayList positions)
    {
        ushort function = System.BitConverter.ToUInt16(data, offset + 1);
        // Function number 0xFF is handed to AppendArgumentList, which treats the count byte
        // differently and joins with commas.
        if (function == 0xFF)
        {
            AppendArgumentList(data, offset, positions);
            return;
        }
        // Too few recorded operands leaves everything as it was.
        if (data[offset] > positions.Count)
            return;
        for (int index = 1; index < data[offset]; index++)
        {
            int separator = (int)positions[positions.Count - index];
            output.Insert(separator, ';');
        }
        // A count of zero makes first equal to Count, so a new empty operand starting at the end
        // of the output is recorded.
        int first = positions.Count - data[offset];
        int start;
        if (first >= positions.Count)
        {
            start = output.Length;
            positions.Add(start);
        }
        else
        {
            start = (int)positions[first];
        }

        // Fixed numbers map to fixed labels. Any other number is looked up through
        // BinaryConstants.ahwr.
        string name;
        switch (function)
        {
            case 0: name = "(same_range_suffix)"; break;
            case 1: name = "(rel_suffix)"; break;
            case 4: name = "(rng_2d)"; break;
            case 5: name = "MISSING_ARG"; break;
            case 6: name = "MISSING_NAME"; break;
            case 7: name = "(droppable_suffix_err)"; break;
            case 8: name = "(param_idx)"; break;
            case 9: name = "(sep_suffix_err)"; break;
            case 11: name = "(name_xcall)"; break;
            case 12: name = "DELETED_NAME"; break;
            case 13: name = "(se_arg_val)"; break;
            case 14: name = "(deleted_name)"; break;
            case 28: name = "(frml_out_of_mem)"; break;
            case 29: name = "FRML_OUT_OF_MEM_ERR"; break;
            case 36: name = "(deleted_union)"; break;
            case 37: name = "(def_arg_ref)"; break;
            case 46: name = "(area_err)"; break;
            case 49: name = "(deleted_subexp)"; break;
            case 50: name = "DELETED_EXPR"; break;
            case 51: name = "(del_constr_name)"; break;
            case 52: name = "(ref_err)"; break;
            case 56: name = "(exp_range_ref_err)"; break;
            case 57: name = "(unused_str_ref)"; break;
            case 59: name = "MISSING_REF_AREA_WITH_SUBEXP"; break;
            case 62: name = "DELETE_AREA_3D"; break;
            case 64: name = "(deleted)"; break;
            case 70: name = "(sep_suffix)"; break;
            case 78: name = "DELETED_REF_OR_NAME"; break;
            case 82: name = "(deleted)"; break;
            case 100: name = "(deleted_ref_area_ref)"; break;
            case 101: name = "DELETED_REF_AREA"; break;
            case 102: name = "DELETED_REF_AREA_3D"; break;
            case 109: name = "(droppable_suffix)"; break;
            case 115: name = "(sum_del)"; break;
            case 116: name = "(subtotal_delted)"; break;
            case 120: name = "RELSHEETREF_ERR"; break;
            case 124: name = "MISSING_ARG_WITH_SUB"; break;
            case 125: name = "(esc_str)"; break;
            case 144: name = "ADDIN_WITH_DELETED_NAME_ERR"; break;
            case 148: name = "ADDIN"; break;
            case 169: name = "(deleted)"; break;
            case 183: name = "MINUS"; break;
            case 193: name = "(deleted)"; break;
            case 194: name = "PLUS"; break;
            case 197: name = "DELETED_DBL_RANGE"; break;
            case 204: name = "(aggrefsheet_err)"; break;
            case 216: name = "(deleted_name_area_3d)"; break;
            case 219: name = "(with subexp)"; break;
            case 220: name = "DELETED_NAME_WITH_ARG"; break;
            case 227: name = "DELETED_REF_OR_REF_AREA"; break;
            case 228: name = "(ref_or_ref_area_err)"; break;
            case 269: name = "MISSING_ARG_WITH_SUB_EXP"; break;
            case 270: name = "(subexp)"; break;
            case 272: name = "MISSING_SUB_EXP"; break;
            case 317: name = "(skipping_suffix)"; break;
            case 318: name = "ABSREF_ERR"; break;
            case 319: name = "ABSREF"; break;
            case 320: name = "(abs_ref_suffix)"; break;
            case 321: name = "(abs_ref)"; break;
            case 322: name = "(inlist)"; break;
            case 323: name = "(aggrefsheet_def)"; break;
            case 324: name = "SUM_DEL_ERR"; break;
            case 329: name = "(wrong_range_suffix)"; break;
            case 330: name = "(deleted)"; break;
            case 336: name = "(aggrefsheet_offset)"; break;
            case 344: name = "(del_constr_edge_name)"; break;
            case 345: name = "DELETED_ARRAY_CONST"; break;
            case 354: name = "(deleted_name_name)"; break;
            case 358: name = "(deleted)"; break;
            case 359: name = "DELETED_NAMED_EXPR"; break;
            case 361: name = "(deleted_ref_name)"; break;
            case 363: name = "(deleted_name_err)"; break;
            case 364: name = "(deleted_reference)"; break;
            case 366: name = "(deleted_ref_err)"; break;
            case 367: name = "(deleted_name_err_err)"; break;
            default:
                // If the lookup returns null, the method returns before the name, the position
                // cleanup or the closing parenthesis.
                BinaryConstants info = BinaryConstants.ahwr(function);
                if (info == null)
                    return;
                name = info.ahvw + "!";
                break;
        }
        // The name is prefixed at the first argument's start. Only the entries for the second and
        // later arguments are then removed.
        output.Insert(start, name);
        if (data[offset] - 1 > 0)
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        output.Append(")");
    }

    /// <summary>
    /// Prefixes the newest recorded operand with a name. When there are no operands, nothing
    /// happens.
    /// </summary>
    private void InsertFunctionName(System.Collections.ArrayList positions, string name)
    {
        if (positions.Count == 0)
            return;
        int start = (int)positions[positions.Count - 1];
        output.Insert(start, name);
    }

    /// <summary>
    /// Records the current end as a new operand start, then writes the name as a self-contained
    /// operand.
    /// </summary>
    private void AppendFunctionName(System.Collections.ArrayList positions, string name)
    {
        positions.Add(output.Length);
        output.Append(name);
    }

    /// <summary>
    /// Joins the newest argumentCount operands with ';' and prefixes the name at the oldest one. It
    /// returns false without changing anything when too few operands are recorded.
    /// </summary>
    private bool FormatArguments(System.Collections.ArrayList positions, string name, int argumentCount)
    {
        if (positions.Count < argumentCount)
            return false;
        // Separators are inserted from the newest operand backwards, so the older indices used
        // later are not shifted.
        for (int index = 1; index < argumentCount; index++)
        {
            int separator = (int)positions[positions.Count - index];
            output.Insert(separator, ';');
        }
        int start = (int)positions[positions.Count - argumentCount];
        output.Insert(start, name);
        // For example, argumentCount 3 with positions [.., 4, 9, 15] inserts ';' at 15 and 9,
        // inserts the name at 4, and leaves [.., 4].
        if (argumentCount > 1)
            positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
        return true;
    }

    /// <summary>
    /// Reads a 16-bit function number at offset and applies one of three patterns to the operand
    /// positions. It prefixes the newest operand, records a new operand, or merges a fixed number
    /// of operands.
    /// </summary>
    private void FormatFixedFunction(byte[] data, int offset, System.Collections.ArrayList positions)
    {
        ushort function = System.BitConverter.ToUInt16(data, offset);
        switch (function)
        {
            case 2: InsertFunctionName(positions, "DOLLAR"); break;
            case 3: InsertFunctionName(positions, "PHONETIC"); break;
            case 10: AppendFunctionName(positions, "BAD_FUNC"); break;
            case 15: InsertFunctionName(positions, "REFTEXT"); break;
            case 16: InsertFunctionName(positions, "INDEX"); break;
            case 17: InsertFunctionName(positions, "ERROR.TYPE"); break;
            case 18: InsertFunctionName(positions, "AREAS"); break;
            case 19: AppendFunctionName(positions, "NAME.XLL"); break;
            case 20: InsertFunctionName(positions, "ARRAY"); break;
            case 21: InsertFunctionName(positions, "UNKNOWN_EXCEL_FUNC"); break;
            case 22: InsertFunctionName(positions, "TTT"); break;
            case 23: InsertFunctionName(positions, "OTHER"); break;
            case 24: InsertFunctionName(positions, "MISSING_SUB_EXP_WITH_SUB"); break;
            case 25: InsertFunctionName(positions, "CELL"); break;
            case 26: InsertFunctionName(positions, "TODAY"); break;
            // The merging cases return early when FormatArguments fails, so no trailing marker is
            // written for them.
            case 27: if (!FormatArguments(positions, "POWER", 2)) return; break;
            case 30: if (!FormatArguments(positions, "+[#DIV]", 2)) return; break;
            case 31: if (!FormatArguments(positions, "IFERROR", 3)) return; break;
            case 32: InsertFunctionName(positions, "DATEVALUE"); break;
            case 33: InsertFunctionName(positions, "[EOC]"); break;
            case 34: AppendFunctionName(positions, "REFERENCE_4096"); break;
            case 35: AppendFunctionName(positions, "UNKNOWN_REF_AREA"); break;
            case 38: InsertFunctionName(positions, "[LCM]"); break;
            case 39: if (!FormatArguments(positions, "[EUROCONVERTCONFLICT]", 2)) return; break;
            case 40: if (!FormatArguments(positions, "AVG", 3)) return; break;
            case 41: if (!FormatArguments(positions, "NUMEPS", 3)) return; break;
            case 42: if (!FormatArguments(positions, "VLOOKUP", 3)) return; break;
            case 43: if (!FormatArguments(positions, "[SERIESMONTH]", 3)) return; break;
            case 44: if (!FormatArguments(positions, "SMALL", 3)) return; break;
            case 45: if (!FormatArguments(positions, "VDB", 3)) return; break;
            case 47: if (!FormatArguments(positions, "ADDRESS", 3)) return; break;
            case 48: if (!FormatArguments(positions, "NameX", 2)) return; break;
            case 63: AppendFunctionName(positions, "REFERENCE_UNKNOWN"); break;
            case 65: if (!FormatArguments(positions, "ROUNDDOWN", 3)) return; break;
            case 66: if (!FormatArguments(positions, "COUNTIF", 3)) return; break;
            case 67: InsertFunctionName(positions, "[XIRR_ErrorValue]"); break;
            case 68: InsertFunctionName(positions, "N"); break;
            case 69: InsertFunctionName(positions, "[IntegersOnly]"); break;
            case 71: InsertFunctionName(positions, "REPLACE"); break;
            case 72: InsertFunctionName(positions, "+W"); break;
            case 73: InsertFunctionName(positions, "NON-EXIST"); break;
            case 74: AppendFunctionName(positions, "+NM"); break;
            case 75: InsertFunctionName(positions, "TIME"); break;
            case 76: InsertFunctionName(positions, "DELETED_ARG"); break;
            case 77: InsertFunctionName(positions, "RANK"); break;
            case 83: InsertFunctionName(positions, "TRUE"); break;
            case 97: if (!FormatArguments(positions, "[CONVERTLBS]", 2)) return; break;
            case 98: InsertFunctionName(positions, "ISTHAIDIGIT"); break;
            case 99: InsertFunctionName(positions, "AMORDEGRCInDIRECT"); break;
            case 105: InsertFunctionName(positions, "-HOUR"); break;
            case 111: InsertFunctionName(positions, "FORMULA_SYNTAX_ERROR1"); break;
            case 112: InsertFunctionName(positions, "-MONTH"); break;
            case 113: InsertFunctionName(positions, "-DIV"); break;
            case 114: InsertFunctionName(positions, "-MINUTE"); break;
            case 117: if (!FormatArguments(positions, "DAY", 2)) return; break;
            case 118: InsertFunctionName(positions, "(DATE-1900)"); break;
            case 119: if (!FormatArguments(positions, "OR", 4)) return; break;
            case 121: InsertFunctionName(positions, "COUNT"); break;
            case 127: InsertFunctionName(positions, "REFERENCE_XIRR"); break;
            case 128: InsertFunctionName(positions, "(Not Applicable)_"); break;
            case 129: InsertFunctionName(positions, "-N"); break;
            case 130: InsertFunctionName(positions, "+N (W)"); break;
            case 131: InsertFunctionName(positions, "EOMONTH"); break;
            case 140: InsertFunctionName(positions, "REFERENCE3D_PREFIX"); break;
            case 141: InsertFunctionName(positions, "-SECOND"); break;
            case 142: if (!FormatArguments(positions, "EVEN", 3)) return; break;
            case 143: if (!FormatArguments(positions, "CONCATENATE", 4)) return; break;
            case 163: InsertFunctionName(positions, "REF (W)"); break;
            case 164: InsertFunctionName(positions, "-W"); break;
            case 165: if (!FormatArguments(positions, "IP", 2)) return; break;
            case 184: InsertFunctionName(positions, "NAMEEXTERN"); break;
            case 189: if (!FormatArguments(positions, "[CONVERTKG]", 3)) return; break;
            case 190: InsertFunctionName(positions, "CODE"); break;
            case 195: if (!FormatArguments(positions, "LOGEST", 3)) return; break;
            case 196: if (!FormatArguments(positions, "IF_T", 3)) return; break;
            case 198: InsertFunctionName(positions, "EXACTa"); break;
            case 199: if (!FormatArguments(positions, "CUMIPMT", 3)) return; break;
            case 212: if (!FormatArguments(positions, "NEWORK.INTL", 2)) return; break;
            case 213: if (!FormatArguments(positions, "SUMIFS", 2)) return; break;
            case 214: InsertFunctionName(positions, "[PMT]"); break;
            case 215: InsertFunctionName(positions, "ISREF"); break;
            case 221: AppendFunctionName(positions, "REFERENCE_ERR"); break;
            case 229: InsertFunctionName(positions, "AREA_DUMMYFUNC"); break;
            case 230: InsertFunctionName(positions, "OFFSET"); break;
            case 231: InsertFunctionName(positions, "[SERIES.REDUCE]"); break;
            case 232: InsertFunctionName(positions, "YEARS"); break;
            case 233: InsertFunctionName(positions, "-DAY"); break;
            case 234: InsertFunctionName(positions, "UNSUPPORTED_FUNC"); break;
            case 235: if (!FormatArguments(positions, "YEARFRAC", 3)) return; break;
            case 252: if (!FormatArguments(positions, "ATAN", 2)) return; break;
            case 273: if (!FormatArguments(positions, "IMPOWER", 4)) return; break;
            case 274: if (!FormatArguments(positions, "SUBTOTAL", 2)) return; break;
            case 275: if (!FormatArguments(positions, "RIGHT", 2)) return; break;
            case 276: if (!FormatArguments(positions, "ROW", 2)) return; break;
            case 277: if (!FormatArguments(positions, "FACTDOUBLE", 3)) return; break;
            case 278: if (!FormatArguments(positions, "MROUND", 3)) return; break;
            case 279: InsertFunctionName(positions, "TIMEVALUE"); break;
            case 280: if (!FormatArguments(positions, "IN", 3)) return; break;
            case 281: if (!FormatArguments(positions, "ENCODEURL", 3)) return; break;
            case 282: if (!FormatArguments(positions, "ABS", 3)) return; break;
            case 283: InsertFunctionName(positions, "TRUE.NUMBER"); break;
            case 284: InsertFunctionName(positions, "UNIIONINDIRECT"); break;
            case 285: if (!FormatArguments(positions, "COMPLEX", 2)) return; break;
            case 286: if (!FormatArguments(positions, "NUMBER", 4)) return; break;
            case 287: if (!FormatArguments(positions, "[ERROR :(", 3)) return; break;
            case 288: if (!FormatArguments(positions, "TEXTJOIN", 2)) return; break;
            case 289: if (!FormatArguments(positions, "EDATE", 4)) return; break;
            case 290: if (!FormatArguments(positions, "[PPMT]", 3)) return; break;
            case 291: if (!FormatArguments(positions, "NPV", 3)) return; break;
            case 292: if (!FormatArguments(positions, "[ISODD]", 3)) return; break;
            case 293: if (!FormatArguments(positions, "FINV", 4)) return; break;
            case 294: InsertFunctionName(positions, "EXP"); break;
            case 295: if (!FormatArguments(positions, "TBILLPRICE", 3)) return; break;
            case 296: InsertFunctionName(positions, "REF_AREA"); break;
            case 297: if (!FormatArguments(positions, "RANDBETWEEN", 3)) return; break;
            case 298: InsertFunctionName(positions, "CHOOSE"); break;
            case 299: if (!FormatArguments(positions, "PV", 2)) return; break;
            case 300: if (!FormatArguments(positions, "ROUNDUP", 3)) return; break;
            case 301: if (!FormatArguments(positions, "DATEDIF", 3)) return; break;
            case 302: if (!FormatArguments(positions, "SET.NAME", 4)) return; break;
            case 303: if (!FormatArguments(positions, "TEXT", 2)) return; break;
            case 304: if (!FormatArguments(positions, "SUM", 2)) return; break;
            case 305: if (!FormatArguments(positions, "MID", 2)) return; break;
            case 306: if (!FormatArguments(positions, "HOUR", 2)) return; break;
            case 307: if (!FormatArguments(positions, "MMULT", 2)) return; break;
            case 308: if (!FormatArguments(positions, "ATAN2", 2)) return; break;
            case 309: if (!FormatArguments(positions, "ECH_NEXP", 3)) return; break;
            case 310: if (!FormatArguments(positions, "LARGE", 2)) return; break;
            case 311: if (!FormatArguments(positions, "LOG", 2)) return; break;
            case 312: if (!FormatArguments(positions, "NETWORKDAYS", 2)) return; break;
            case 313: if (!FormatArguments(positions, "ARG_ERR", 2)) return; break;
            case 314: if (!FormatArguments(positions, "AVERAGE", 2)) return; break;
            case 315: if (!FormatArguments(positions, "LOOKUP", 2)) return; break;
            case 316: if (!FormatArguments(positions, "IFNA", 4)) return; break;
            case 325: if (!FormatArguments(positions, "SUMIF", 2)) return; break;
            case 326: if (!FormatArguments(positions, "IF", 2)) return; break;
            case 327: if (!FormatArguments(positions, "SUMSQ", 2)) return; break;
            case 328: if (!FormatArguments(positions, "COUNTA", 2)) return; break;
            case 331: if (!FormatArguments(positions, "MIN", 2)) return; break;
            case 332: if (!FormatArguments(positions, "CONCAT", 2)) return; break;
            case 337: if (!FormatArguments(positions, "DATE", 2)) return; break;
            case 342: InsertFunctionName(positions, "COUNTRY"); break;
            case 343: InsertFunctionName(positions, "REFERENCE_3D"); break;
            case 346: if (!FormatArguments(positions, "COUNTIFS", 2)) return; break;
            case 347: InsertFunctionName(positions, "OFFSET_INT"); break;
            // Numbers not listed use the argument count from the BinaryConstants.ahwr lookup. An
            // unknown number or too few operands returns without output.
            default:
                BinaryConstants info = BinaryConstants.ahwr(function);
                if (info == null)
                    return;
                if (!FormatArguments(positions, info.ahvw + "!", info.ahvy))
                    return;
                break;
        }
        // Every case that does not return early adds "---" at the end of the output. This includes
        // InsertFunctionName calls that found no operand.
        output.Append("---");
    }
}
