/*
 * Turns a cell's stored formula token bytes back into formula text that starts with '='.
 * ConvertFormula either decodes the cell's own bytes or, when the cell points at a shared formula,
 * decodes the bytes held by the cell it names; both paths go through ConvertTokens. ConvertTokens
 * reads the bytes one token at a time. Operands are appended to one StringBuilder field, and a
 * stack records where each pending operand starts, so that operators read after their operands can
 * be inserted between them. AppendNameReference also writes into that field, so one conversion
 * must finish before another starts on the same instance.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2
{
  /// <summary>
  /// Replaced with a fresh builder at the start of every ConvertTokens call. Text from an earlier
  /// conversion is therefore never carried into the next one.
  /// </summary>
  private System.Text.StringBuilder builder;

  private WorkbookContext context;

  /// <summary>
  /// Set at the start of each ConvertTokens call from either the explicit length, the two-byte
  /// length prefix, or zero in unbounded mode.
  /// </summary>
  private int formulaLength;

  /// <summary>
  /// Exclusive end offset of the token bytes, or 0 when decoding runs until the end of the array.
  /// </summary>
  private int formulaEnd;

  internal FormulaDecoder2(WorkbookContext context)
  {
    builder = new System.Text.StringBuilder();
    this.context = context;
  }

  private void AppendNameReference(byte[] data, int offset)
  {
    // The stored index is 1-based, so a stored 3 selects entry 2, and a stored 0 becomes -1.
    int index = BitConverter.ToUInt16(data, offset) - 1;
    builder.Append(context.rft().ouq(index).Text());
  }

  internal string ConvertFormula(Cell cell)
  {
    int offset = 2;
    byte[] data = cell.RawData();
    // Byte 2 of the raw data selects the path: any value other than 1 means the cell's own bytes
    // are decoded directly.
    if (data[offset] != 1)
    {
      return ConvertFormulaTokens(-1, data, cell.Row(), cell.Column(), false);
    }

    // The row is read as two bytes at offset 3 and the column as one byte at offset 5. Together
    // they name the cell that holds the shared tokens.
    ushort sharedRow = BitConverter.ToUInt16(data, offset + 1);
    byte sharedColumn = data[offset + 3];
    Cell sharedCell = cell.Context().GetCell(sharedRow, sharedColumn, false);
    if (sharedCell.Handle() == null)
    {
      // Without a handle on the named cell there are no tokens to decode, so the whole conversion
      // yields null.
      return null;
    }

    // The shared tokens are decoded against this cell's row and column, not those of the cell that
    // owns them. The isRelative flag is the negation of abqx on that handle.
    return ConvertTokens(-1, -1, sharedCell.Handle().abqy(), cell.Row(), cell.Column(), !sharedCell.Handle().abqx());
  }

  internal string ConvertFormulaTokens(int offset, byte[] data, int row, int column, bool isRelative)
  {
    return ConvertTokens(offset, -1, data, row, column, isRelative);
  }

  internal string ConvertTokens(int offset, int length, byte[] data, int row, int column, bool isRelative)
  {
    int stringKey = 18;
    // Three modes. With an explicit length, decoding stops at offset + length. With only an
    // offset, formulaEnd is 0 and decoding runs to the end of the array. With neither, a two-byte
    // length is read at 0 and tokens start at 2; a prefix of 10 gives formulaEnd 12.
    if (length != -1)
    {
      formulaLength = length;
      formulaEnd = offset + length;
    }
    else if (offset != -1)
    {
      formulaLength = 0;
      formulaEnd = 0;
    }
    else
    {
      offset = 2;
      formulaLength = BitConverter.ToUInt16(data, 0);
      formulaEnd = offset + formulaLength;
    }

    int end = formulaEnd;
    builder = new StringBuilder(256);
    ArrayList positions = new ArrayList();
    int position;

    // In unbounded mode, formulaEnd == 0 keeps the loop going. After formulaEnd changes, the test
    // falls back to the local end captured here.
    while (offset < data.Length && (formulaEnd == 0 || offset < end))
    {
      switch (data[offset])
      {
        // Binary operators pop the start of the right operand and insert the symbol there. For
        // example, "A" pushes 0 and "B" pushes 1, so the builder holds "AB". Inserting '+' at 1
        // gives "A+B" and leaves 0 on the stack as the start of the combined expression. With an
        // empty stack, the index -1 makes ArrayList throw.
        case 3:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '+');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 4:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '-');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 5:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '*');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 6:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '/');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 7:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '^');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 8:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '&');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 9:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '<');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 10:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 11:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '=');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 12:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 13:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, '>');
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 14:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 15:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 16:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        case 17:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          positions.RemoveAt(positions.Count - 1);
          offset++;
          break;
        // Codes 18 and 19 insert text before the last operand but do not pop, so that operand
        // stays a single entry on the stack.
        case 18:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          offset++;
          break;
        case 19:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          offset++;
          break;
        // Code 20 appends after everything built so far and leaves the stack unchanged.
        case 20:
          builder.Append(RecordTableEnumerator.b("", stringKey));
          offset++;
          break;
        // Code 21 puts text both before the last operand and after the end, keeping that operand's
        // stack entry.
        case 21:
          position = (int)positions[positions.Count - 1];
          builder.Insert(position, RecordTableEnumerator.b("", stringKey));
          builder.Append(RecordTableEnumerator.b("", stringKey));
          offset++;
          break;
        // Code 22 only pushes the current length; the text it marks is produced by later tokens.
        case 22:
          positions.Add(builder.Length);
          offset++;
          break;
        case 23:
          {
            offset++;
            // A literal holds a one-byte character count, then a flag byte, then the characters.
            byte charCount = data[offset];
            string value;
            // A nonzero flag means two bytes per character. The advance is 2 * count plus the
            // count and flag bytes.
            if (data[offset + 1] != 0)
            {
              value = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
              offset += 2 * charCount + 2;
            }
            else
            {
              // Single-byte characters are widened by placing each in the low byte of a zeroed
              // two-byte slot, turning zero bytes into 44. The advance is then only count + 2.
              byte[] bytes = new byte[2 * charCount];
              for (int index = 0; index < 2 * charCount; index++)
              {
                if (index % 2 == 0)
                {
                  byte current = data[index / 2 + offset + 2];
                  if (current == 0)
                  {
                    bytes[index] = 44;
                  }
                  else
                  {
                    bytes[index] = current;
                  }
                }
              }

              value = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
              offset += charCount + 2;
            }

            // The literal's start is pushed before its surrounding text, so an operator that
            // follows inserts ahead of the whole literal.
            positions.Add(builder.Length);
            builder.Append(RecordTableEnumerator.b("", stringKey));
            if (value != null && value != "")
            {
              value = value.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
              builder.Append(value);
            }

            builder.Append(RecordTableEnumerator.b("", stringKey));
            break;
          }
        case 25:
          offset++;
          SkipReferenceToken(data, ref offset, positions);
          break;
        case 28:
          positions.Add(builder.Length);
          offset++;
          // Code 28 carries a one-byte operand that CodeConverter.ByteToText renders; the token
          // takes two bytes in total.
          builder.Append(CodeConverter.ByteToText(data[offset]));
          offset++;
          break;
        case 29:
          offset++;
          positions.Add(builder.Length);
          // Code 29 picks one of two texts by whether its single data byte is zero.
          if (data[offset] != 0)
          {
            builder.Append(RecordTableEnumerator.b("", stringKey));
          }
          else
          {
            builder.Append(RecordTableEnumerator.b("", stringKey));
          }

          offset++;
          break;
        case 30:
          {
            // A two-byte unsigned integer follows the code byte, so it prints as 0 to 65535 with
            // invariant digits.
            ushort integer = BitConverter.ToUInt16(data, offset + 1);
            positions.Add(builder.Length);
            builder.Append(integer.ToString(CultureInfo.InvariantCulture));
            offset += 3;
            break;
          }
        case 31:
          {
            double number = BitConverter.ToDouble(data, offset + 1);
            positions.Add(builder.Length);
            // Values of at least 1e21, and values with magnitude at most 1e-21, including 0, use
            // default formatting. Negative values below -1e21 fail the first test and take the
            // format-string branch.
            if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
            {
              builder.Append(number.ToString());
            }
            else
            {
              builder.Append(number.ToString(RecordTableEnumerator.b("", stringKey), CultureInfo.InvariantCulture));
            }

            offset += 9;
            break;
          }
        // Codes that differ by 32 are handled the same way in every group below. In unbounded
        // mode, setting formulaEnd here ends the loop after this token, because end stays 0.
        case 32:
        case 64:
        case 96:
          if (formulaEnd == 0)
          {
            formulaEnd = offset + 1;
          }

          ReadRecords(data, positions);
          offset += 8;
          break;
        case 33:
        case 65:
        case 97:
          // Each helper below reads at the byte after the code, and the advance after it covers
          // that operand's fixed width.
          offset++;
          AppendTokenText(data, offset, positions);
          offset += 2;
          break;
        case 34:
        case 66:
        case 98:
          offset++;
          ParseFormula(data, offset, positions);
          offset += 3;
          break;
        case 35:
        case 67:
        case 99:
          positions.Add(builder.Length);
          offset++;
          AppendNameReference(data, offset);
          offset += 4;
          break;
        case 36:
        case 68:
        case 100:
          positions.Add(builder.Length);
          offset++;
          builder.Append(DecodeCellReference(data, offset, row, column));
          offset += 4;
          break;
        case 37:
        case 69:
        case 101:
          positions.Add(builder.Length);
          offset++;
          builder.Append(DecodeReference(data, offset, row, column, isRelative));
          offset += 8;
          break;
        case 38:
        case 70:
        case 102:
          // Codes 38 and 41 emit no text; they only skip their fixed-size payload.
          offset += 7;
          break;
        case 41:
        case 73:
        case 105:
          offset += 3;
          break;
        case 42:
        case 74:
        case 106:
          // Here the advance includes the code byte itself, because offset is not incremented
          // first.
          positions.Add(builder.Length);
          builder.Append(RecordTableEnumerator.b("", stringKey));
          offset += 5;
          break;
        case 43:
        case 75:
        case 107:
          positions.Add(builder.Length);
          builder.Append(RecordTableEnumerator.b("", stringKey));
          offset += 9;
          break;
        case 44:
        case 76:
        case 108:
          positions.Add(builder.Length);
          offset++;
          // The two arguments point at the two-byte fields at offset and offset + 2.
          builder.Append(DecodeRelativeReference(data, offset, offset + 2, row, column));
          offset += 4;
          break;
        case 45:
        case 77:
        case 109:
          positions.Add(builder.Length);
          offset++;
          builder.Append(DecodeAreaReference(data, offset, row, column));
          offset += 8;
          break;
        case 57:
        case 89:
        case 121:
          {
            positions.Add(builder.Length);
            offset++;
            int referenceIndex = BitConverter.ToUInt16(data, offset);
            // The two-byte index is mapped through kmb. The result is used as a link position only
            // when it falls inside the rgg collection's count.
            int linkIndex = context.rgr().kmb(referenceIndex);
            Hyperlink3 link = null;
            if (context.rgg() != null && linkIndex < context.rgg().Count)
            {
              link = context.rgg().ahio(linkIndex);
              if (link.IsFileLink())
              {
                // File links are dropped, so the name is resolved through the local table instead.
                link = null;
              }
            }

            offset += 2;
            int nameIndex = BitConverter.ToUInt16(data, offset);
            if (link != null)
            {
              if (!link.IsUrlLink())
              {
                // A link that is kept but is not a URL link aborts the whole formula with null.
                return null;
              }

              // The second two-byte field is a 1-based entry number. The entry's text is
              // uppercased.
              CellRecord3 entry = (CellRecord3)link.Entries()[nameIndex - 1];
              builder.Append(entry.Text().ToUpper());
            }
            else
            {
              CellRecord name = context.rft().ouq(nameIndex - 1);
              // A nonzero Index() makes the name qualified: the text from rgm(Index() - 1) is
              // prefixed. That prefix is wrapped when it contains any of three texts, is a numeric
              // literal, or passes ObveRoc.pfc.
              if (name.Index() != 0)
              {
                string scope = context.rgm(name.Index() - 1).jvp();
                if (scope.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                  || scope.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                  || scope.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1
                  || SpreadsheetUtilities.IsNumericLiteral(scope)
                  || ObveRoc.pfc(scope))
                {
                  scope = RecordTableEnumerator.b("", stringKey) + scope + RecordTableEnumerator.b("", stringKey);
                }

                builder.Append(scope + RecordTableEnumerator.b("", stringKey) + name.Text());
              }
              else
              {
                builder.Append(name.Text());
              }
            }

            // Four bytes remain after the two index fields, so this token always spans nine bytes.
            offset += 4;
            break;
          }
        case 58:
        case 90:
        case 122:
          {
            positions.Add(builder.Length);
            offset++;
            int referenceIndex = BitConverter.ToUInt16(data, offset);
            string sheetName = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, context, 0, null);
            builder.Append(sheetName);
            builder.Append('!');
            // When the formatted name starts with '#', the reference bytes are skipped without
            // being decoded. The advance still matches the other branch: 6 equals 2 + 4.
            if (sheetName[0] == '#')
            {
              offset += 6;
            }
            else
            {
              offset += 2;
              builder.Append(DecodeCellReference(data, offset, row, column));
              offset += 4;
            }

            break;
          }
        case 59:
        case 91:
        case 123:
          {
            positions.Add(builder.Length);
            offset++;
            int referenceIndex = BitConverter.ToUInt16(data, offset);
            string sheetName = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, context, 0, null);
            builder.Append(sheetName);
            builder.Append('!');
            if (sheetName[0] == '#')
            {
              // Same total as the decoded branch: 10 equals 2 + 8.
              offset += 10;
            }
            else
            {
              offset += 2;
              builder.Append(DecodeReference(data, offset, row, column, isRelative));
              offset += 8;
            }

            break;
          }
        case 60:
        case 92:
        case 124:
          {
            positions.Add(builder.Length);
            offset++;
            int referenceIndex = BitConverter.ToUInt16(data, offset);
            string sheetName = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, context, 0, null);
            builder.Append(sheetName);
            // Codes 60 and 61 emit only the formatted name and a separator. Their fixed sizes are
            // 6 and 10 bytes after the code byte.
            if (sheetName[0] == '#')
            {
              builder.Append('!');
            }
            else
            {
              builder.Append(RecordTableEnumerator.b("", stringKey));
            }

            offset += 6;
            break;
          }
        case 61:
        case 93:
        case 125:
          {
            positions.Add(builder.Length);
            offset++;
            int referenceIndex = BitConverter.ToUInt16(data, offset);
            string sheetName = ExternalReferenceFormatter.FormatExternalReference(referenceIndex, context, 0, null);
            builder.Append(sheetName);
            if (sheetName[0] == '#')
            {
              builder.Append('!');
            }
            else
            {
              builder.Append(RecordTableEnumerator.b("", stringKey));
            }

            offset += 10;
            break;
          }
        default:
          // Any code not listed makes the whole formula unconvertible, rather than leaving it half
          // decoded.
          return null;
      }
    }

    // The '=' is added last so that positions recorded during decoding are not shifted.
    builder.Insert(0, '=');
    positions = null;
    return builder.ToString();
  }
}
