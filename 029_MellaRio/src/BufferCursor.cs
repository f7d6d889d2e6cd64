/*
 * Reads a binary formula stream: a run of tokens, then a trailing area holding the values of array
 * constants and strings. Two cursors are kept: position walks the tokens and recordOffset walks
 * the trailing area. Load sets both and must be called first. The skip and parse methods then
 * advance position by each token's fixed size. Array tokens also consume their values from
 * recordOffset, through GetRows or SkipArrayData, so array tokens must be handled in stream order
 * for the two cursors to stay in step.
 */
using System;
using System.Text;

internal class BufferCursor : FormulaParserBase
{
  // The parser base's token position and token bytes (currIdx, data) under the names this cursor gives them.
  private int position { get { return currIdx; } set { currIdx = value; } }

  private byte[] buffer { get { return data; } set { data = value; } }

  /// <summary>
  /// When endOffset is negative, the first four bytes at offset hold the token-run length as an
  /// Int32. Tokens start after that field, and the trailing area starts four bytes past their end.
  /// For example, offset 10 with a stored length of 20 gives position 14, length 34 and
  /// recordOffset 38. Otherwise tokens run from offset to endOffset and the trailing area begins at
  /// endOffset.
  /// </summary>
  public override void Load(byte[] data, int offset, int endOffset)
  {
    this.buffer = data;
    if (endOffset < 0)
    {
      this.position = offset + 4;
      this.length = this.position + BitConverter.ToInt32(this.buffer, offset);
      this.recordOffset = this.length + 4;
      return;
    }
    this.position = offset;
    this.length = endOffset;
    this.recordOffset = this.length;
  }

  /// <summary>
  /// Advances position past one token without building anything. Codes not listed here are handed
  /// to the base implementation, which decides their size.
  /// </summary>
  public override bool SkipFormulaToken()
  {
    byte token = this.buffer[this.position];
    switch (token)
    {
      case 1:
      case 2:
        this.position += 7;
        return true;
      // The layout is one code byte, a UInt16 character count, then UTF-16 text. A count of 5
      // therefore skips 3 + 10 = 13 bytes.
      case 23:
        this.position += 3 + 2 * BitConverter.ToUInt16(this.buffer, this.position + 1);
        return true;
      // Array tokens must first consume their values from the trailing area, so that recordOffset
      // stays aligned for the next array; then the 15-byte token itself is skipped.
      case 32:
      case 64:
      case 96:
        this.SkipArrayData();
        this.position += 15;
        return true;
      case 36:
      case 42:
      case 44:
      case 68:
      case 74:
      case 76:
      case 100:
      case 106:
      case 108:
        this.position += 7;
        return true;
      case 37:
      case 43:
      case 45:
      case 69:
      case 75:
      case 77:
      case 101:
      case 107:
      case 109:
        this.position += 13;
        return true;
      case 58:
      case 60:
      case 90:
      case 92:
      case 122:
      case 124:
        this.position += 9;
        return true;
      case 59:
      case 61:
      case 91:
      case 93:
      case 123:
      case 125:
        this.position += 15;
        return true;
      default:
        return base.SkipFormulaToken();
    }
  }

  /// <summary>
  /// Builds a CellRange3 from the reference token at position and advances past it. Any other code
  /// returns null and leaves position unchanged.
  /// </summary>
  public override CellRange3 ParseRange(FormulaEvaluationCell cell)
  {
    switch (this.buffer[this.position])
    {
      case 1:
      case 2:
      case 36:
      case 68:
      case 100:
      {
        CellRange3 range = new CellRange3();
        range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 1));
        // The flags byte read next is the high byte of this column word. Masking with 16383 keeps
        // the low 14 bits, which strips the two flag bits. For example, bytes 0x05, 0xC0 give word
        // 0xC005, so the column is 5 and both flags are set, which makes IsVisible and Enabled
        // false.
        range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 5) & 16383);
        byte flags = this.buffer[this.position + 6];
        range.IsVisible((flags & 128) == 0);
        range.Enabled((flags & 64) == 0);
        range.Collapse();
        this.position += 7;
        return range;
      }
      case 37:
      case 69:
      case 101:
      {
        CellRange3 range = new CellRange3();
        range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 1));
        range.LastRow(BitConverter.ToInt32(this.buffer, this.position + 5));
        range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 9) & 16383);
        range.LastColumn(BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383);
        // For two-corner tokens, the high bytes of the first and last column words (offsets 10 and
        // 12) carry the flags for each corner.
        byte flags = this.buffer[this.position + 10];
        range.IsVisible((flags & 128) == 0);
        range.Enabled((flags & 64) == 0);
        flags = this.buffer[this.position + 12];
        range.Selected((flags & 128) == 0);
        range.Locked((flags & 64) == 0);
        range.Normalize();
        range.Reversed = true;
        this.position += 13;
        return range;
      }
      case 44:
      case 76:
      case 108:
      {
        CellRange3 range = new CellRange3();
        byte flags = this.buffer[this.position + 6];
        // When a flag bit is set, the stored value is an offset from the evaluating cell and wraps
        // around. For example, a stored row of 1048575 with cell.Row 3 gives 1048578 % 1048576 =
        // 2. When the bit is clear, the stored value is used as is.
        if ((flags & 128) == 0)
        {
          range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 1));
          range.IsVisible(true);
        }
        else
        {
          range.FirstRow((BitConverter.ToInt32(this.buffer, this.position + 1) + cell.Row) % 1048576);
          range.IsVisible(false);
        }
        if ((flags & 64) == 0)
        {
          range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 5) & 16383);
          range.Enabled(true);
        }
        else
        {
          // Columns wrap at 16384, matching the 14-bit mask. A stored column of 16383 seen from
          // column 2 becomes 1.
          range.FirstColumn(((BitConverter.ToUInt16(this.buffer, this.position + 5) & 16383) + cell.Column) % 16384);
          range.Enabled(false);
        }
        range.Collapse();
        this.position += 7;
        return range;
      }
      case 45:
      case 77:
      case 109:
      {
        CellRange3 range = new CellRange3();
        byte flags = this.buffer[this.position + 10];
        if ((flags & 128) == 0)
        {
          range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 1));
          range.IsVisible(true);
        }
        else
        {
          range.FirstRow((BitConverter.ToInt32(this.buffer, this.position + 1) + cell.Row) % 1048576);
          range.IsVisible(false);
        }
        if ((flags & 64) == 0)
        {
          range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 9) & 16383);
          range.Enabled(true);
        }
        else
        {
          range.FirstColumn(((BitConverter.ToUInt16(this.buffer, this.position + 9) & 16383) + cell.Column) % 16384);
          range.Enabled(false);
        }
        flags = this.buffer[this.position + 12];
        if ((flags & 128) == 0)
        {
          range.LastRow(BitConverter.ToInt32(this.buffer, this.position + 5));
          range.Selected(true);
        }
        else
        {
          range.LastRow((BitConverter.ToInt32(this.buffer, this.position + 5) + cell.Row) % 1048576);
          range.Selected(false);
        }
        if ((flags & 64) == 0)
        {
          range.LastColumn(BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383);
          range.Locked(true);
        }
        else
        {
          range.LastColumn(((BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383) + cell.Column) % 16384);
          range.Locked(false);
        }
        // Normalize runs after all four corners are set, because relative offsets can leave the
        // first corner after the last.
        range.Normalize();
        range.Reversed = true;
        this.position += 13;
        return range;
      }
      case 58:
      case 90:
      case 122:
      {
        CellRange3 range = new CellRange3();
        // A UInt16 after the code byte is turned into a sheet key by the workbook, and all fields
        // after it are shifted by two bytes.
        range.Key(cell.Table.Workbook().GetSheetKey(BitConverter.ToUInt16(this.buffer, this.position + 1)));
        range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 3));
        range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 7) & 16383);
        byte flags = this.buffer[this.position + 8];
        range.IsVisible((flags & 128) == 0);
        range.Enabled((flags & 64) == 0);
        range.Collapse();
        this.position += 9;
        return range;
      }
      case 59:
      case 91:
      case 123:
      {
        CellRange3 range = new CellRange3();
        range.Key(cell.Table.Workbook().GetSheetKey(BitConverter.ToUInt16(this.buffer, this.position + 1)));
        // In Mode 0, all four corners are read as they are stored. In any other mode, the flag
        // bits select relative corners, which wrap at 65536 rows and 256 columns instead of the
        // limits used above.
        if (cell.Mode == 0)
        {
          range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 3));
          range.LastRow(BitConverter.ToInt32(this.buffer, this.position + 7));
          range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383);
          range.LastColumn(BitConverter.ToUInt16(this.buffer, this.position + 13) & 16383);
          byte flags = this.buffer[this.position + 12];
          range.IsVisible((flags & 128) == 0);
          range.Enabled((flags & 64) == 0);
          flags = this.buffer[this.position + 14];
          range.Selected((flags & 128) == 0);
          range.Locked((flags & 64) == 0);
        }
        else
        {
          byte flags = this.buffer[this.position + 12];
          if ((flags & 128) == 0)
          {
            range.FirstRow(BitConverter.ToInt32(this.buffer, this.position + 3));
            range.IsVisible(true);
          }
          else
          {
            range.FirstRow((BitConverter.ToInt32(this.buffer, this.position + 3) + cell.Row) % 65536);
            range.IsVisible(false);
          }
          if ((flags & 64) == 0)
          {
            range.FirstColumn(BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383);
            range.Enabled(true);
          }
          else
          {
            range.FirstColumn(((BitConverter.ToUInt16(this.buffer, this.position + 11) & 16383) + cell.Column) % 256);
            range.Enabled(false);
          }
          flags = this.buffer[this.position + 14];
          if ((flags & 128) == 0)
          {
            range.LastRow(BitConverter.ToInt32(this.buffer, this.position + 7));
            range.Selected(true);
          }
          else
          {
            range.LastRow((BitConverter.ToInt32(this.buffer, this.position + 7) + cell.Row) % 65536);
            range.Selected(false);
          }
          if ((flags & 64) == 0)
          {
            range.LastColumn(BitConverter.ToUInt16(this.buffer, this.position + 13) & 16383);
            range.Locked(true);
          }
          else
          {
            range.LastColumn(((BitConverter.ToUInt16(this.buffer, this.position + 13) & 16383) + cell.Column) % 256);
            range.Locked(false);
          }
        }
        range.Normalize();
        range.Reversed = true;
        this.position += 15;
        return range;
      }
      default:
        return (CellRange3) null;
    }
  }

  /// <summary>
  /// Token 23 yields its inline string and advances position. For an array token, the string comes
  /// from the trailing area, but only when the next value there has type 1. That path moves
  /// recordOffset but not position. Any other case returns null without moving either cursor.
  /// </summary>
  public override string GetFormulaText()
  {
    byte token = this.buffer[this.position];
    if (token == 23)
    {
      try
      {
        // Bad lengths or text that cannot be decoded surface as exceptions from the decoder or
        // from reading past the buffer. Both are reported as a single InvalidFormat error.
        int size = BitConverter.ToUInt16(this.buffer, this.position + 1) * 2;
        string text = Encoding.Unicode.GetString(this.buffer, this.position + 3, size);
        this.position += size + 3;
        return text;
      }
      catch
      {
        throw new CriteriaException(StatusCode.InvalidFormat, "编码不正确");
      }
    }
    if (token != 32 && token != 64 && token != 96)
      return (string) null;
    if (this.buffer[this.recordOffset] != 1)
      return (string) null;
    try
    {
      int size = BitConverter.ToUInt16(this.buffer, this.recordOffset + 1) * 2;
      string text = Encoding.Unicode.GetString(this.buffer, this.recordOffset + 3, size);
      this.recordOffset += size + 3;
      return text;
    }
    catch
    {
      throw new CriteriaException(StatusCode.InvalidFormat, "编码不正确");
    }
  }

  /// <summary>
  /// These codes stand for references that resolve to a #REF error. Each case advances by the same
  /// size as the matching reference token in ParseRange, so the token stream stays aligned. Any
  /// other code returns null without advancing.
  /// </summary>
  public override ErrorToken ParseOperand(FormulaEvaluationCell cell)
  {
    switch (this.buffer[this.position])
    {
      case 42:
      case 74:
      case 106:
      {
        ErrorToken token = new ErrorToken(ErrorValue2.Ref);
        this.position += 7;
        return token;
      }
      case 43:
      case 75:
      case 107:
      {
        ErrorToken token = new ErrorToken(ErrorValue2.Ref);
        this.position += 13;
        return token;
      }
      case 60:
      case 92:
      case 124:
      {
        // The 3D forms keep the sheet, so the error token carries the sheet key read from the
        // UInt16 after the code byte.
        ErrorToken token = new ErrorToken(ErrorValue2.Ref, cell.Table.Workbook().GetSheetKey(BitConverter.ToUInt16(this.buffer, this.position + 1)));
        this.position += 9;
        return token;
      }
      case 61:
      case 93:
      case 125:
      {
        ErrorToken token = new ErrorToken(ErrorValue2.Ref, cell.Table.Workbook().GetSheetKey(BitConverter.ToUInt16(this.buffer, this.position + 1)));
        this.position += 15;
        return token;
      }
      default:
        return (ErrorToken) null;
    }
  }

  /// <summary>
  /// Reads an array constant from the trailing area as a jagged array of rows by columns. The
  /// column count is stored before the row count.
  /// </summary>
  public override IRangeFormatter[][] GetRows()
  {
    int columns = BitConverter.ToInt32(this.buffer, this.recordOffset);
    this.recordOffset += 4;
    int rows = BitConverter.ToInt32(this.buffer, this.recordOffset);
    this.recordOffset += 4;
    // This check runs before allocating, so a corrupt header cannot request a huge array. A 0-by-0
    // header passes and yields an empty array.
    this.CheckArraySize(columns, rows);
    IRangeFormatter[][] values = new IRangeFormatter[rows][];
    for (int row = 0; row < rows; row++)
    {
      values[row] = new IRangeFormatter[columns];
      for (int column = 0; column < columns; column++)
      {
        switch (this.buffer[this.recordOffset])
        {
          // Each value starts with a type byte. Type 0 is an 8-byte double, type 1 is a counted
          // UTF-16 string, type 2 is a one-byte boolean, and type 4 is a one-byte error code
          // followed by three bytes that are skipped.
          case 0:
            values[row][column] = new NumberValue2(BitConverter.ToDouble(this.buffer, this.recordOffset + 1));
            this.recordOffset += 9;
            break;
          case 1:
            try
            {
              int size = BitConverter.ToUInt16(this.buffer, this.recordOffset + 1) * 2;
              values[row][column] = new TextCriteria(Encoding.Unicode.GetString(this.buffer, this.recordOffset + 3, size));
              this.recordOffset += size + 3;
            }
            catch
            {
              throw new CriteriaException(StatusCode.InvalidFormat, "编码不正确");
            }
            break;
          case 2:
            values[row][column] = new BoolToken(this.buffer[this.recordOffset + 1] != 0);
            this.recordOffset += 2;
            break;
          case 4:
            values[row][column] = new ErrorToken(CodeConverter.ByteToToken(this.buffer[this.recordOffset + 1]));
            this.recordOffset += 5;
            break;
          // An unknown type byte is only logged, and that slot stays null.
          default:
            ErrorLog.LogMessage("REFEvalParsedFormula.FormValueTransControl handle error:" + this.buffer[this.recordOffset]);
            break;
        }
      }
    }
    // The values have already been consumed from the trailing area, so only the 15-byte array
    // token is left to step over.
    this.position += 15;
    return values;
  }

  /// <summary>
  /// Every value takes at least two bytes, so a count larger than the bytes left cannot be valid.
  /// The product is computed as a long so that it cannot overflow: 70000 by 70000 gives 4.9
  /// billion, which is then rejected rather than wrapping to a small int.
  /// </summary>
  private void CheckArraySize(int columns, int rows)
  {
    long remaining = (long) this.buffer.Length - this.recordOffset;
    if (columns < 0 || rows < 0 || columns > remaining || rows > remaining || (long) columns * rows > remaining)
      throw new CriteriaException(StatusCode.InvalidFormat, "编码不正确");
  }

  /// <summary>
  /// Walks the same value layout as GetRows without building objects. Its per-type sizes must match
  /// those in GetRows, or later arrays would be read from the wrong offset.
  /// </summary>
  private void SkipArrayData()
  {
    int columns = BitConverter.ToInt32(this.buffer, this.recordOffset);
    this.recordOffset += 4;
    int rows = BitConverter.ToInt32(this.buffer, this.recordOffset);
    this.recordOffset += 4;
    this.CheckArraySize(columns, rows);
    for (int row = 0; row < rows; row++)
    {
      for (int column = 0; column < columns; column++)
      {
        switch (this.buffer[this.recordOffset])
        {
          case 0:
            this.recordOffset += 9;
            break;
          case 1:
            this.recordOffset += BitConverter.ToUInt16(this.buffer, this.recordOffset + 1) * 2 + 3;
            break;
          case 2:
            this.recordOffset += 2;
            break;
          case 4:
            this.recordOffset += 5;
            break;
          default:
            ErrorLog.LogMessage("Unknown array value type:" + this.buffer[this.recordOffset]);
            break;
        }
      }
    }
  }
}
