/*
 * Turns a block of formula token bytes into formula text that starts with '='. DecodeFormula walks
 * the bytes and switches on each token byte. Operand tokens push the builder length where their
 * text begins onto a stack and then append their text. Operator tokens, which follow their
 * operands in the bytes, pop the top start and insert the operator there, so the output reads in
 * infix order. Reference, name and constant tokens pass the same byte array and position to helper
 * methods, and the shared builder and position fields are reset at the start of every decode.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaPrinter2
{
  /// <summary>
  /// Holds the formula text while a decode runs; AppendExternName appends to it directly, and
  /// DecodeFormula empties it at the start of each call before building the returned string.
  /// </summary>
  private StringBuilder formulaBuilder;
  private WorkbookContext formulaContext;
  /// <summary>
  /// Token byte count for the current decode: 0 when the caller gives no length and no length
  /// prefix is read.
  /// </summary>
  private int tokenLength;
  /// <summary>
  /// Position just past the token block plus four bytes, or 0 when no length is known; the
  /// array-constant case fills it in when it is still 0.
  /// </summary>
  private int offset;
  /// <summary>
  /// When true, cell and area references are wrapped in extra delimiter text, and the
  /// sheet-qualified references are closed with ']'.
  /// </summary>
  internal bool useFastPath = true;
  internal FormulaPrinter2(WorkbookContext context)
  {
    this.formulaBuilder = new StringBuilder();
    this.formulaContext = context;
  }

  /// <summary>
  /// Reads a 1-based unsigned 16-bit index at position and appends the text of the record at index
  /// − 1 from the context table; a stored 0 gives index −1.
  /// </summary>
  private void AppendExternName(byte[] data, int position)
  {
    int index = (BitConverter.ToUInt16(data, position) - 1);
    StringBuilder stringBuilder = this.formulaBuilder;
    WorkbookContext context = this.formulaContext;
    CellRecord record = context.rft().ouq(index);
    string text = record.Text();
    stringBuilder.Append(text);
  }

  /// <summary>
  /// Passing −1 as the length makes DecodeFormula either read a length prefix (when position is
  /// also −1) or scan to the end of the array.
  /// </summary>
  internal string DecodeFormula(int position, byte[] data, int row, int column, bool flag)
  {
    return this.DecodeFormula(position, -1, data, row, column, flag);
  }

  /// <summary>
  /// Decodes tokens from position up to an end bound and returns the text, or null when a token
  /// byte is not handled. The bound is the array length, position + length, or the 4-byte length
  /// prefix, depending on the arguments; row and column are passed on to the area and
  /// shifted-reference helpers.
  /// </summary>
  internal string DecodeFormula(int position, int length, byte[] data, int row, int column, bool flag)
  {
    int stringKey = 8;
    int end = data.Length;
    if (length == -1)
    {
      // With both position and length set to −1, the first four bytes hold the token byte count.
      // For example, a prefix of 10 puts the tokens at bytes 4 to 13, end at 14 and offset at 18.
      if (position == -1)
      {
        position = 4;
        this.tokenLength = BitConverter.ToInt32(data, 0);
        this.offset = position + this.tokenLength + 4;
        end = position + this.tokenLength;
      }
      else
      {
        // With a position but no length, the loop runs to the end of the array, and offset stays 0
        // until an array-constant token sets it.
        this.tokenLength = 0;
        this.offset = 0;
      }
    }
    else
    {
      this.tokenLength = length;
      this.offset = position + length + 4;
      end = position + length;
    }

    // Empties the builder so that text from an earlier decode does not lead into this one.
    this.formulaBuilder.Remove(0, this.formulaBuilder.Length);
    string literal = null;
    bool isInvalid = false;
    // Stack of builder positions where each pending operand's text begins; operators pop it and
    // insert their text at the popped position.
    ArrayList operandStarts = new ArrayList();
    int index;
    int textLength;
    ushort number16;
    double number;
    string sheetName;
    int externIndex;
    int linkIndex;
    int nameIndex;
    Hyperlink3 link;

    while (position < end)
    {
      switch (data[position])
      {
        // Trace for the bytes of "1", "2" and then token 3: starts 0 and 1 are pushed and the
        // builder holds "12". Token 3 pops 1 and inserts '+', giving "1+2". Start 0 stays on the
        // stack as the start of the whole expression, and the final insert makes "=1+2".
        case 3:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '+');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 4:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '-');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 5:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '*');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 6:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '/');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 7:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '^');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 8:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '&');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 9:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '<');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 10:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 11:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '=');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 12:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 13:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, '>');
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 14:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 15:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 16:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        case 17:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          operandStarts.RemoveAt(operandStarts.Count - 1);
          ++position;
          break;
        // Unlike the two-operand cases above, this inserts in front of the top operand without
        // popping its start, so the result still counts as one operand.
        case 18:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          ++position;
          break;
        case 19:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          ++position;
          break;
        // Appends after the current text without touching the operand stack.
        case 20:
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          ++position;
          break;
        case 21:
          index = (int)operandStarts[operandStarts.Count - 1];
          this.formulaBuilder.Insert(index, RecordTableEnumerator.b("", stringKey));
          // Wraps the top operand by inserting text at its start and appending text at the end,
          // and leaves its start on the stack.
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          ++position;
          break;
        // Marks the current builder end as a new operand start without writing any text.
        case 22:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          break;
        // String literal: a 16-bit count of UTF-16 characters follows the token byte, then 2 ×
        // count bytes; a count of 3 advances the position by 1 + 2 + 6 = 9 bytes.
        case 23:
          ++position;
          textLength = BitConverter.ToUInt16(data, position);
          if (textLength != 0)
          {
            literal = Encoding.Unicode.GetString(data, position + 2, 2 * textLength);
            literal = literal.Replace(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
          }
          // The position advances even for an empty string, where only the two length bytes are
          // skipped; the delimiters below are still written.
          position += 2 * textLength + 2;
          operandStarts.Add(this.formulaBuilder.Length);
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          if (textLength != 0)
            this.formulaBuilder.Append(literal);
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          break;
        case 25:
          ++position;
          this.ProcessAttribute(data, ref position, operandStarts);
          break;
        // Takes a single operand byte that CodeConverter turns into text, so the token uses two
        // bytes in total.
        case 28:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          this.formulaBuilder.Append(CodeConverter.ByteToText(data[position]));
          ++position;
          break;
        // One operand byte: any nonzero value picks the first text and zero picks the second.
        case 29:
          ++position;
          operandStarts.Add(this.formulaBuilder.Length);
          if (data[position] != 0)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          ++position;
          break;
        // Unsigned 16-bit integer after the token byte, written with invariant digits, for 3 bytes
        // in total.
        case 30:
          number16 = BitConverter.ToUInt16(data, position + 1);
          operandStarts.Add(this.formulaBuilder.Length);
          this.formulaBuilder.Append(number16.ToString(CultureInfo.InvariantCulture));
          position += 3;
          break;
        // 8-byte double after the token byte, for 9 bytes in total.
        case 31:
          number = BitConverter.ToDouble(data, position + 1);
          operandStarts.Add(this.formulaBuilder.Length);
          // Values of at least 1E+21 and values within 1E-21 of zero, including 0, use the default
          // ToString; for example, 0.5 and −3 go through the format string with the invariant
          // culture.
          if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
            this.formulaBuilder.Append(number.ToString());
          else
            this.formulaBuilder.Append(number.ToString(RecordTableEnumerator.b("", stringKey), CultureInfo.InvariantCulture));
          position += 9;
          break;
        // The three byte values in each of these case groups are handled in the same way.
        case 32:
        case 64:
        case 96:
          // When no length was known, offset is placed four bytes past this token before
          // AppendArrayConstant runs.
          if (this.offset == 0)
            this.offset = position + 4;
          this.AppendArrayConstant(data, operandStarts);
          position += 8;
          break;
        case 33:
        case 65:
        case 97:
          ++position;
          // The helper gets the position after the token byte, and the step of 2 here makes the
          // token 3 bytes long.
          this.RenderTokens(data, position, operandStarts);
          position += 2;
          break;
        case 34:
        case 66:
        case 98:
          ++position;
          // Like the case above, but the token takes 4 bytes.
          this.RenderFormula(data, position, operandStarts);
          position += 3;
          break;
        case 35:
        case 67:
        case 99:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          // The operand start is pushed before the helper appends the name; the token takes 5
          // bytes, and only its first two operand bytes are read.
          this.AppendExternName(data, position);
          position += 4;
          break;
        case 36:
        case 68:
        case 100:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey) + this.FormatCell(data, position) + RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(this.FormatCell(data, position));
          position += 6;
          break;
        case 37:
        case 69:
        case 101:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey) + this.FormatArea(data, position, row, column) + RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(this.FormatArea(data, position, row, column));
          position += 12;
          break;
        // These two groups write no text and push no operand start; they only skip 7 and 3 bytes.
        case 38:
        case 70:
        case 102:
          position += 7;
          break;
        case 41:
        case 73:
        case 105:
          position += 3;
          break;
        // Fixed placeholder text with no operand bytes read; the steps of 7 and 13 include the
        // token byte itself.
        case 42:
        case 74:
        case 106:
          operandStarts.Add(this.formulaBuilder.Length);
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          position += 7;
          break;
        case 43:
        case 75:
        case 107:
          operandStarts.Add(this.formulaBuilder.Length);
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          position += 13;
          break;
        // Cell and area references that also depend on the row and column passed in; they use the
        // same byte lengths as cases 36 and 37.
        case 44:
        case 76:
        case 108:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey) + this.FormatShiftedCell(data, position, row, column) + RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(this.FormatShiftedCell(data, position, row, column));
          position += 6;
          break;
        case 45:
        case 77:
        case 109:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey) + this.FormatShiftedArea(data, position, row, column) + RecordTableEnumerator.b("", stringKey));
          else
            this.formulaBuilder.Append(this.FormatShiftedArea(data, position, row, column));
          position += 12;
          break;
        // Named reference, 7 bytes in total: a 16-bit index that rgr().kmb maps to a link index,
        // then a 16-bit 1-based name index, then two more bytes.
        case 57:
        case 89:
        case 121:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          externIndex = BitConverter.ToUInt16(data, position);
          linkIndex = this.formulaContext.rgr().kmb(externIndex);
          link = null;
          // The link is used only when the rgg() list exists and the index is within its count;
          // file links are dropped, so they go through the local name table below.
          if (this.formulaContext.rgg() != null && linkIndex < this.formulaContext.rgg().Count)
          {
            link = this.formulaContext.rgg().ahio(linkIndex);
            if (link.IsFileLink())
              link = null;
          }
          position += 2;
          nameIndex = BitConverter.ToUInt16(data, position);
          if (link != null)
          {
            // Any remaining link that is not a URL link makes the whole decode return null.
            if (!link.IsUrlLink())
              return null;
            // The name index is 1-based, so 1 selects entry 0; entry text is upper-cased, while
            // text from the local name table is kept as stored.
            CellRecord3 entry = (CellRecord3)link.Entries()[nameIndex - 1];
            this.formulaBuilder.Append(entry.Text().ToUpper());
          }
          else
          {
            CellRecord record = this.formulaContext.rft().ouq(nameIndex - 1);
            this.formulaBuilder.Append(record.Text());
          }
          position += 4;
          break;
        // Sheet-qualified cell: 2 sheet bytes and then 6 cell bytes, for 9 bytes in total with the
        // token byte.
        case 58:
        case 90:
        case 122:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          sheetName = this.GetSheetReference(data, position, out isInvalid);
          // On an invalid sheet, fixed text replaces both the sheet name and the cell, but the
          // position still advances by the full 8 operand bytes.
          if (isInvalid)
          {
            position += 2;
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          }
          else
          {
            this.formulaBuilder.Append(sheetName);
            this.formulaBuilder.Append('.');
            position += 2;
            this.formulaBuilder.Append(this.FormatCell(data, position));
          }
          if (this.useFastPath)
            this.formulaBuilder.Append(']');
          position += 6;
          break;
        // Sheet-qualified area: 2 sheet bytes and 12 area bytes, for 15 bytes in total.
        case 59:
        case 91:
        case 123:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append('[');
          sheetName = this.GetSheetReference(data, position, out isInvalid);
          if (isInvalid)
          {
            position += 2;
            this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          }
          else
          {
            this.formulaBuilder.Append(sheetName);
            this.formulaBuilder.Append('.');
            position += 2;
            this.formulaBuilder.Append(this.FormatArea(data, position, row, column));
          }
          if (this.useFastPath)
            this.formulaBuilder.Append(']');
          position += 12;
          break;
        // Fixed text for the sheet-qualified forms without reading their operand bytes; they skip
        // 9 and 15 bytes in total.
        case 60:
        case 92:
        case 124:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append('[');
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          if (this.useFastPath)
            this.formulaBuilder.Append(']');
          position += 8;
          break;
        case 61:
        case 93:
        case 125:
          operandStarts.Add(this.formulaBuilder.Length);
          ++position;
          if (this.useFastPath)
            this.formulaBuilder.Append('[');
          this.formulaBuilder.Append(RecordTableEnumerator.b("", stringKey));
          if (this.useFastPath)
            this.formulaBuilder.Append(']');
          position += 14;
          break;
        // An unhandled token byte ends the decode with null and discards any partial text.
        default:
          return null;
      }
    }
    // The '=' goes in last, so the operand starts recorded during the loop never needed to allow
    // for it.
    this.formulaBuilder.Insert(0, '=');
    return this.formulaBuilder.ToString();
  }
}
