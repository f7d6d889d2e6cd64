/*
 * Converts a formula stored as a binary token stream into its text form with a leading '='.
 * ParseFormula reads the bytes once and acts on each token byte in turn. Operand tokens append
 * text to the shared formulaText builder and push the offset where that text begins onto a
 * positions stack. Operator tokens insert their symbol at the start of the most recent operand,
 * which turns postfix token order into infix text. Cell, area, name and external references are
 * formatted by other methods of the class and by workbook lookups; an unknown token or an
 * unsupported link kind makes the method return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder3
{
    /// <summary>
    /// The tokens can be bounded three ways. If length is given, they run from position for length
    /// bytes. If only position is given, no end is set and the loop runs to the end of data. If
    /// both are -1, the first two bytes hold the token byte count and the tokens start at offset 2.
    /// The method returns the formula text with a leading '=', or null.
    /// </summary>
    internal string ParseFormula(int position, int length, byte[] data, int baseRow, int baseColumn, bool isRelative)
    {
        // Every RecordTableEnumerator.b call in this method passes this same key.
        int key = 10;
        if (length != -1)
        {
            // The bounds and formulaText are instance fields, so each call on the same instance
            // overwrites what an earlier call left in them.
            startIndex = length;
            endIndex = position + length;
        }
        else if (position != -1)
        {
            startIndex = 0;
            // An endIndex of 0 means unbounded. The loop then stops at the end of data, or after
            // an array-constant token sets endIndex.
            endIndex = 0;
        }
        else
        {
            position = 2;
            // BitConverter reads in machine byte order. On a little-endian host, leading bytes 05
            // 00 give startIndex 5 and endIndex 7, so the tokens sit at offsets 2 to 6.
            startIndex = BitConverter.ToUInt16(data, 0);
            endIndex = position + startIndex;
        }

        // end is copied once before the loop, so a later change to endIndex never moves it. In the
        // unbounded case end stays 0, and any nonzero endIndex then fails the position < end test.
        int end = endIndex;
        formulaText = new StringBuilder(256);
        // Stack of formulaText offsets, one for each operand that has not yet been consumed by an
        // operator. Each entry is the offset where that operand's text begins.
        ArrayList positions = new ArrayList();

        while (position < data.Length && (endIndex == 0 || position < end))
        {
            // The handled token values for references, names and functions come in groups of three
            // that are 32 apart, and each member of a group is handled the same way.
            byte token = data[position];
            int operandStart;
            switch (token)
            {
                case 3:
                    // For a binary operator, the symbol goes at the start of the right operand.
                    // For example, tokens 30 01 00, 30 02 00, 03 give "1" with stack [0], then
                    // "12" with stack [0,1], then '+' inserted at 1 gives "1+2". An empty stack
                    // here throws from the indexer.
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '+');
                    // After the pop, the left operand's offset is on top, and that offset is now
                    // also the start of the combined expression. A later operator therefore takes
                    // the whole expression as one operand.
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 4:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '-');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 5:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '*');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 6:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '/');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 7:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '^');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 8:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '&');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 9:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '<');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 10:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 11:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '=');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 12:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 13:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, '>');
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 14:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 15:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 16:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 17:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    positions.RemoveAt(positions.Count - 1);
                    position++;
                    break;
                case 18:
                    operandStart = (int)positions[positions.Count - 1];
                    // Tokens 18 and 19 insert text before the last operand but keep its stack
                    // entry, because the result still begins at that offset and still counts as
                    // one operand.
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    position++;
                    break;
                case 19:
                    operandStart = (int)positions[positions.Count - 1];
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    position++;
                    break;
                case 20:
                    // Appends after everything written so far and leaves the stack unchanged, so
                    // the text attaches to the end of the last operand.
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    position++;
                    break;
                case 21:
                    operandStart = (int)positions[positions.Count - 1];
                    // Puts text both before and after the last operand without popping it, so the
                    // wrapped text stays a single operand at the same offset.
                    formulaText.Insert(operandStart, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    position++;
                    break;
                case 22:
                    // Pushes the current end of the text without writing anything, so a later
                    // insert that uses this entry lands at this point.
                    positions.Add(formulaText.Length);
                    position++;
                    break;
                case 23:
                    try
                    {
                        position++;
                        // Layout after the token: a character count byte, a flag byte, then the
                        // characters.
                        byte charCount = data[position];
                        string text;
                        // A nonzero flag means two bytes per character, read as UTF-16. The
                        // position then moves past the count byte, the flag byte and 2 × charCount
                        // bytes.
                        if (data[position + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(data, position + 2, 2 * charCount);
                            position += 2 * charCount + 2;
                        }
                        else
                        {
                            // With the flag zero, each stored byte goes into the even slot of a
                            // UTF-16 buffer and the odd slots stay 0. For example, bytes 41 42
                            // become 41 00 42 00. A stored zero byte becomes ','.
                            byte[] buffer = new byte[2 * charCount];
                            for (int index = 0; index < 2 * charCount; index++)
                            {
                                if (index % 2 == 0)
                                {
                                    byte value = data[index / 2 + position + 2];
                                    buffer[index] = value == 0 ? (byte)',' : value;
                                }
                            }
                            text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            // In this single-byte form only charCount bytes follow the two header
                            // bytes.
                            position += charCount + 2;
                        }
                        // The string operand is pushed before its opening text is appended, so
                        // later operators insert ahead of the whole literal.
                        positions.Add(formulaText.Length);
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                        if (text != null && text != "")
                        {
                            text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            formulaText.Append(text);
                        }
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    catch
                    {
                        // Any exception while reading the literal, such as reading past the end of
                        // data, is rethrown as a CriteriaException with StatusCode.InvalidFormula.
                        throw new CriteriaException(StatusCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    break;
                case 24:
                {
                    // ReadText moves position forward through the ref parameter, so this case does
                    // no stepping of its own.
                    string text = ReadText(data, ref position, baseRow, baseColumn);
                    positions.Add(formulaText.Length);
                    formulaText.Append(text);
                    break;
                }
                case 25:
                    position++;
                    // SkipAttribute receives the position after the token byte and the stack, and
                    // it returns the position where the next token starts.
                    position = SkipAttribute(data, position, positions);
                    break;
                case 28:
                    positions.Add(formulaText.Length);
                    position++;
                    // Two bytes in all: the token, then one byte that CodeConverter.ByteToText
                    // turns into text.
                    formulaText.Append(CodeConverter.ByteToText(data[position]));
                    position++;
                    break;
                case 29:
                    position++;
                    positions.Add(formulaText.Length);
                    // The single byte after the token picks between two texts, zero versus
                    // nonzero. Two bytes are used in all.
                    if (data[position] != 0)
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    position++;
                    break;
                case 30:
                {
                    // Integer operand stored in the two bytes after the token and written in
                    // invariant culture. For example, 1E 0A 00 appends "10" and moves three bytes.
                    ushort value = BitConverter.ToUInt16(data, position + 1);
                    positions.Add(formulaText.Length);
                    formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
                    position += 3;
                    break;
                }
                case 31:
                {
                    double number = BitConverter.ToDouble(data, position + 1);
                    positions.Add(formulaText.Length);
                    // Values at or above 1e21, and values whose magnitude is at most 1e-21 (zero
                    // included), use the default culture-sensitive ToString. For example, 0 gives
                    // "0", while -1e22 falls through to DoubleToLongString. The token plus the
                    // eight-byte double takes nine bytes.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        formulaText.Append(number.ToString());
                    }
                    else
                    {
                        formulaText.Append(ValueConverter2.DoubleToLongString(number));
                    }
                    position += 9;
                    break;
                }
                case 32:
                case 64:
                case 96:
                    // In the unbounded case this sets endIndex to nonzero, and because end is
                    // still 0, the loop exits after this token. In bounded mode endIndex is
                    // already nonzero and stays unchanged.
                    if (endIndex == 0)
                    {
                        endIndex = position + 1;
                    }
                    AppendArrayConstant(data, positions);
                    // AppendArrayConstant takes no position, and this token is treated as eight
                    // bytes long.
                    position += 8;
                    break;
                case 33:
                case 65:
                case 97:
                    position++;
                    // AppendFixedFunction reads at the byte after the token, and the token takes
                    // three bytes in all.
                    AppendFixedFunction(data, position, positions);
                    position += 2;
                    break;
                case 34:
                case 66:
                case 98:
                    position++;
                    // Token plus three operand bytes. The decoding of those bytes is left to
                    // DecodeFormulaTokens.
                    DecodeFormulaTokens(data, position, positions);
                    position += 3;
                    break;
                case 35:
                case 67:
                case 99:
                    positions.Add(formulaText.Length);
                    position++;
                    // Five bytes in all. Unlike the other helpers, AppendSheetName is given the
                    // builder directly.
                    AppendSheetName(formulaText, data, position);
                    position += 4;
                    break;
                case 36:
                case 68:
                case 100:
                    positions.Add(formulaText.Length);
                    position++;
                    // Cell reference in the four bytes after the token, formatted without regard
                    // to baseRow, baseColumn or isRelative.
                    formulaText.Append(FormatCell(data, position));
                    position += 4;
                    break;
                case 37:
                case 69:
                case 101:
                    positions.Add(formulaText.Length);
                    position++;
                    // Area reference in the eight bytes after the token. Whether the base cell is
                    // applied depends on isRelative.
                    formulaText.Append(FormatArea(data, position, baseRow, baseColumn, isRelative));
                    position += 8;
                    break;
                case 38:
                case 70:
                case 102:
                case 39:
                case 71:
                case 103:
                case 40:
                case 72:
                case 104:
                    // These tokens are skipped over seven bytes. No operand is pushed, so they
                    // must not be the operand of a later operator.
                    position += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    // Skipped over three bytes, and nothing is written or pushed.
                    position += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    positions.Add(formulaText.Length);
                    // Writes a fixed text as an operand and skips the five-byte token.
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    position += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    positions.Add(formulaText.Length);
                    formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    // Same as the previous group, but the token is nine bytes long.
                    position += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    positions.Add(formulaText.Length);
                    position++;
                    // Always formatted against baseRow and baseColumn, whatever isRelative says.
                    formulaText.Append(FormatRelativeCell(data, position, baseRow, baseColumn));
                    position += 4;
                    break;
                case 45:
                case 77:
                case 109:
                    positions.Add(formulaText.Length);
                    position++;
                    // Area reference that is always formatted in relative form, ignoring the
                    // isRelative argument.
                    formulaText.Append(FormatArea(data, position, baseRow, baseColumn, true));
                    position += 8;
                    break;
                case 57:
                case 89:
                case 121:
                {
                    positions.Add(formulaText.Length);
                    position++;
                    // The two bytes after the token give nameIndex. The value from
                    // workbook.rgr().kmb for that index chooses a link when it is within
                    // workbook.rgg().
                    int nameIndex = BitConverter.ToUInt16(data, position);
                    int bookIndex = workbook.rgr().kmb(nameIndex);
                    Hyperlink3 link = null;
                    if (workbook.rgg() != null && bookIndex < workbook.rgg().Count)
                    {
                        link = workbook.rgg().ahio(bookIndex);
                        if (link.IsFileLink())
                        {
                            // A file link is dropped, so the name is then resolved through the
                            // local-name branch below.
                            link = null;
                        }
                    }
                    position += 2;
                    // The two bytes at token offset 3 hold a one-based entry index, which is why
                    // every lookup below subtracts 1.
                    int entryIndex = BitConverter.ToUInt16(data, position);
                    if (link == null)
                    {
                        // Local name. A nonzero record.Index() is one-based and selects the sheet
                        // whose name goes before record.Text(). An Index() of zero writes the bare
                        // name.
                        CellRecord record = workbook.rft().ouq(entryIndex - 1);
                        if (record.Index() != 0)
                        {
                            string sheetName = workbook.rgm(record.Index() - 1).jvp();
                            // The sheet name is wrapped if it contains any of three texts, reads
                            // as a numeric literal, or passes ObveRoc.pfc.
                            if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                                || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                                || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                                || SpreadsheetUtilities.IsNumericLiteral(sheetName)
                                || ObveRoc.pfc(sheetName))
                            {
                                sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                            }
                            formulaText.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + record.Text());
                        }
                        else
                        {
                            formulaText.Append(record.Text());
                        }
                    }
                    else if (link.IsUrlLink())
                    {
                        // For a URL link, the entry text is written in upper case with no book or
                        // sheet prefix.
                        CellRecord3 entry = (CellRecord3)link.Entries()[entryIndex - 1];
                        formulaText.Append(entry.Text().ToUpper());
                    }
                    else if (link.Kind() == RecordKind2.External)
                    {
                        string sheetName = null;
                        if (link.SubAddresses() != null)
                        {
                            // The sheet comes from SubAddresses at the index given by
                            // workbook.rgr().kma. If that index is out of range, the sheet is left
                            // out.
                            int sheetIndex = workbook.rgr().kma(nameIndex);
                            if (sheetIndex >= 0 && sheetIndex < link.SubAddresses().Length)
                            {
                                sheetName = link.SubAddresses()[sheetIndex];
                            }
                        }
                        // With formulaVersion 1 the book is written as its externalNames entry in
                        // brackets. Otherwise link.BaseAddress is written inside single quotes,
                        // and it is bracketed only when a sheet follows.
                        if (formulaVersion == 1)
                        {
                            // Single quotes surround the bracketed book and sheet only when a
                            // sheet name exists and passes IsValidNamedRange.
                            bool quoted = sheetName != null && SpreadsheetUtilities.IsValidNamedRange(sheetName);
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                            formulaText.Append('[');
                            formulaText.Append(externalNames[bookIndex]);
                            formulaText.Append(']');
                            if (sheetName != null)
                            {
                                formulaText.Append(sheetName);
                            }
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                        }
                        else
                        {
                            formulaText.Append('\'');
                            if (sheetName != null)
                            {
                                formulaText.Append('[');
                            }
                            formulaText.Append(link.BaseAddress);
                            if (sheetName != null)
                            {
                                formulaText.Append(']');
                                formulaText.Append(sheetName);
                            }
                            formulaText.Append('\'');
                        }
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                        CellRecord3 entry = (CellRecord3)link.Entries()[entryIndex - 1];
                        formulaText.Append(entry.Text().ToUpper());
                    }
                    else if (link.Kind() != RecordKind2.Dde)
                    {
                        // A link kind other than URL, external or DDE stops the whole parse with
                        // null, discarding any text built so far.
                        return null;
                    }
                    else
                    {
                        // DDE link: with formulaVersion 1 the bracketed book name is written.
                        // Otherwise the application and topic from SplitAddress are written with a
                        // separator between them.
                        if (formulaVersion == 1)
                        {
                            formulaText.Append('[');
                            formulaText.Append(externalNames[bookIndex]);
                            formulaText.Append(']');
                        }
                        else
                        {
                            string application;
                            string topic;
                            link.SplitAddress(out application, out topic);
                            formulaText.Append(application);
                            formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                            formulaText.Append(topic);
                        }
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                        CellRecord3 entry = (CellRecord3)link.Entries()[entryIndex - 1];
                        // The DDE item is always written quoted and in upper case.
                        formulaText.Append('\'');
                        formulaText.Append(entry.Text().ToUpper());
                        formulaText.Append('\'');
                    }
                    // The name token takes seven bytes in all: the token, two bytes of name index,
                    // two bytes of entry index and two more bytes that are skipped.
                    position += 4;
                    break;
                }
                case 58:
                case 90:
                case 122:
                {
                    positions.Add(formulaText.Length);
                    position++;
                    int referenceIndex = BitConverter.ToUInt16(data, position);
                    // referenceIndex selects the sheet or book prefix text. A leading '#' in that
                    // text marks a reference that is written without any cell part.
                    string reference = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
                    formulaText.Append(reference);
                    formulaText.Append('!');
                    if (reference[0] == '#')
                    {
                        // In both branches the token takes seven bytes. The cell bytes are skipped
                        // when the prefix begins with '#'.
                        position += 6;
                    }
                    else
                    {
                        position += 2;
                        if (!isRelative)
                        {
                            // The relative form is chosen by isRelative here, unlike the plain
                            // cell token, which ignores it.
                            formulaText.Append(FormatCell(data, position));
                        }
                        else
                        {
                            formulaText.Append(FormatRelativeCell(data, position, baseRow, baseColumn));
                        }
                        position += 4;
                    }
                    break;
                }
                case 59:
                case 91:
                case 123:
                {
                    positions.Add(formulaText.Length);
                    position++;
                    int referenceIndex = BitConverter.ToUInt16(data, position);
                    string reference = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
                    formulaText.Append(reference);
                    formulaText.Append('!');
                    if (reference[0] == '#')
                    {
                        // Eleven bytes either way: the token, two index bytes and eight area
                        // bytes.
                        position += 10;
                    }
                    else
                    {
                        position += 2;
                        formulaText.Append(FormatArea(data, position, baseRow, baseColumn, isRelative));
                        position += 8;
                    }
                    break;
                }
                case 60:
                case 92:
                case 124:
                {
                    positions.Add(formulaText.Length);
                    position++;
                    int referenceIndex = BitConverter.ToUInt16(data, position);
                    string reference = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
                    formulaText.Append(reference);
                    // Error-style prefixes get '!'. Any other prefix gets the text from
                    // RecordTableEnumerator.b, and no cell or area is written for these tokens.
                    if (reference[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    // Seven bytes for this group and eleven for the next, matching the lengths of
                    // the cell and area forms.
                    position += 6;
                    break;
                }
                case 61:
                case 93:
                case 125:
                {
                    positions.Add(formulaText.Length);
                    position++;
                    int referenceIndex = BitConverter.ToUInt16(data, position);
                    string reference = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, workbook.Sheets(), formulaVersion, externalNames);
                    formulaText.Append(reference);
                    if (reference[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    }
                    position += 10;
                    break;
                }
                default:
                    // An unrecognised token byte ends parsing with null instead of throwing.
                    return null;
            }
        }

        // The '=' is added once, after the loop, so every insert offset kept on the stack stays
        // valid while the body is built.
        formulaText.Insert(0, '=');
        positions = null;
        return formulaText.ToString();
    }
}
