/*
 * Serializes a cell format into a record with id 507. Build tests the format's flags, turns each
 * enabled setting into a small type-tagged byte block through the CreateProperty overloads, and
 * then lays the blocks out after a six-byte header. Each block starts with a two-byte property
 * type and a length from byte 2, so a reader can step from block to block. Blocks are gathered in
 * a list first because the total size is known only once all of them exist. The colour and border
 * overloads also assign this.data, so Build must allocate the final buffer after the last block is
 * created.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter4 : BiffRecord
{
  /// <summary>
  /// Blocks from the current Build call, in write order. Build replaces the list on each call, so
  /// nothing from an earlier call carries over.
  /// </summary>
  private ArrayList properties;

  internal SheetRecordWriter4()
  {
    this.recordId = 507;
  }

  /// <summary>
  /// Each group of blocks is guarded by amim flag tests, so a format with no flags set yields only
  /// the six-byte header with a count of zero.
  /// </summary>
  internal void Build(CellFormat7 format, bool headerFlag, Workbook2 workbook)
  {
    this.properties = new ArrayList();
    // Starts at six bytes: two flag bytes, two bytes that stay zero, and the two-byte block count
    // at offset 4.
    int length = 6;
    // Font blocks need both the rule set and flag 11. Inner tests pick which font fields are
    // emitted, and block 37 depends only on StyleName being set.
    if (format.ExistingRules() != null && format.amim((RecordKind4) 11))
    {
      FontInfo2 font = format.Rules();
      if (format.amim((RecordKind4) 16))
        this.properties.Add(this.CreateProperty(5, font.formatData, font.MeasuredWidth(), false, workbook));
      if (format.amim((RecordKind4) 13) && font.FontName() != null)
        this.properties.Add(this.CreateProperty(24, font.FontName()));
      if (format.amim((RecordKind4) 17))
        this.properties.Add(this.CreateProperty(25, (ushort) font.Weight));
      if (format.amim((RecordKind4) 19))
        this.properties.Add(this.CreateProperty(26, (ushort) ContentTypeCatalog.ReferenceTypeToCode(font.UnderlineKind())));
      if (format.amim((RecordKind4) 23))
        this.properties.Add(this.CreateProperty(27, (ushort) font.ScriptDirection));
      if (format.Rules().StyleName != null)
        this.properties.Add(this.CreateProperty(37, ContentTypeCatalog.ParseCompressionCode(format.Rules().StyleName)));
      if (format.amim((RecordKind4) 18))
        this.properties.Add(this.CreateProperty(28, font.IsItalic()));
      if (format.amim((RecordKind4) 20))
        this.properties.Add(this.CreateProperty(29, font.IsStrikeout()));
      if (format.amim((RecordKind4) 14))
        this.properties.Add(this.CreateProperty(35, font.FontFamily));
      if (format.amim((RecordKind4) 12))
        this.properties.Add(this.CreateProperty(36, font.HeightTwips));
    }
    // Blocks 38 and 41 are added together, so the name and its tag id are written as a pair.
    if (format.amim((RecordKind4) 24))
    {
      int tagId = format.TagId();
      this.properties.Add(this.CreateProperty(38, format.Name()));
      this.properties.Add(this.CreateProperty(41, (ushort) tagId));
    }
    // A gradient takes precedence: when IsSuperscript is true, the pattern, back colour and font
    // colour blocks for flags 33 to 35 are not written.
    if (format.amim((RecordKind4) 33) || format.amim((RecordKind4) 34) || format.amim((RecordKind4) 35) || format.IsSuperscript())
    {
      if (format.IsSuperscript())
      {
        FormatRecord4 gradientRecord = FormatRecord4.ReadFormat(format);
        ShapeTemplate gradient = gradientRecord.Range;
        this.properties.Add(this.CreateProperty(3, gradient));
        // One type 4 stop is added per weight, pairing Weights[i] with Colors[i], so Colors must
        // be at least as long as Weights.
        if (gradient.Weights != null)
        {
          int count = gradient.Weights.Length;
          for (int index = 0; index < count; ++index)
            this.properties.Add(this.CreateProperty(4, gradient.Weights[index], gradient.Colors[index], workbook));
        }
      }
      else
      {
        int pattern = ContentTypeCatalog.NumberFormatIdToCode(format.PatternKind());
        if (format.amim((RecordKind4) 33))
          this.properties.Add(this.CreateProperty(0, (byte) pattern));
        if (format.amim((RecordKind4) 34))
          this.properties.Add(this.CreateProperty(1, format.FillProps, format.BackColorCode(), false, workbook));
        if (format.amim((RecordKind4) 35))
          this.properties.Add(this.CreateProperty(2, format.amhr, format.FontColorCode(), false, workbook));
      }
    }
    if (format.amim((RecordKind4) 31))
    {
      this.properties.Add(this.CreateProperty(15, (byte) ContentTypeCatalog.PatternTypeToAlternateCode(format.VerticalAlignment())));
      this.properties.Add(this.CreateProperty(16, (byte) ContentTypeCatalog.PatternTypeToCode(format.Alignment())));
      // Negative angles are stored above 90 so the value fits one unsigned byte: -45 becomes 90 -
      // (-45) = 135.
      int rotation = format.Rotation();
      if (rotation < 0)
        rotation = 90 - rotation;
      this.properties.Add(this.CreateProperty(17, (byte) rotation));
      this.properties.Add(this.CreateProperty(18, (ushort) format.Indent()));
      // Block 19 is written only for lock modes 1 and 2; any other mode leaves it out.
      if (format.amjy() == (LockMode) 1)
        this.properties.Add(this.CreateProperty(19, (byte) 1));
      else if (format.amjy() == (LockMode) 2)
        this.properties.Add(this.CreateProperty(19, (byte) 2));
      this.properties.Add(this.CreateProperty(20, format.IsShrunk()));
      this.properties.Add(this.CreateProperty(22, format.IsUnderlined()));
    }
    // Each edge is fetched before its flag is checked. The six edges map to block types 6, 7, 8,
    // 9, 13 and 14 in fixed order. isAuto is always passed as false here, so each edge writes its
    // line colour.
    if (format.amim((RecordKind4) 1) && format.Annotation() != null)
    {
      CellBorders borders = format.Annotation();
      BorderFormat border = borders.ysb((BorderEdge) 4);
      if (format.amim((RecordKind4) 4))
        this.properties.Add(this.CreateProperty(6, (BorderEdge) 4, border, format, false, workbook));
      border = borders.ysb((BorderEdge) 8);
      if (format.amim((RecordKind4) 5))
        this.properties.Add(this.CreateProperty(7, (BorderEdge) 8, border, format, false, workbook));
      border = borders.ysb((BorderEdge) 1);
      if (format.amim((RecordKind4) 2))
        this.properties.Add(this.CreateProperty(8, (BorderEdge) 1, border, format, false, workbook));
      border = borders.ysb((BorderEdge) 2);
      if (format.amim((RecordKind4) 3))
        this.properties.Add(this.CreateProperty(9, (BorderEdge) 2, border, format, false, workbook));
      border = borders.ysb((BorderEdge) 32);
      if (format.amim((RecordKind4) 10))
        this.properties.Add(this.CreateProperty(13, (BorderEdge) 32, border, format, false, workbook));
      border = borders.ysb((BorderEdge) 16);
      if (format.amim((RecordKind4) 9))
        this.properties.Add(this.CreateProperty(14, (BorderEdge) 16, border, format, false, workbook));
    }
    if (format.amim((RecordKind4) 36))
    {
      this.properties.Add(this.CreateProperty(43, format.IsItalic()));
      this.properties.Add(this.CreateProperty(44, format.IsLocked()));
    }
    // The first pass only adds the block sizes to the six-byte header.
    foreach (byte[] property in this.properties)
      length += property.Length;
    // Allocated only here, after every CreateProperty call, because the colour and border
    // overloads overwrite this.data with their own blocks.
    this.data = new byte[length];
    if (headerFlag)
      this.data[0] = 64;
    if (!format.IsMerged())
      this.data[1] = 128;
    int offset = 4;
    // The block count occupies bytes 4 and 5, just before the first block at offset 6.
    Array.Copy((Array) BitConverter.GetBytes(this.properties.Count), 0, (Array) this.data, offset, 2);
    offset += 2;
    foreach (byte[] property in this.properties)
    {
      Array.Copy((Array) property, 0, (Array) this.data, offset, property.Length);
      offset += property.Length;
    }
  }

  /// <summary>
  /// Builds a 22-byte gradient stop: the type, length 22, the stop position as a double at bytes 6
  /// to 13, and a colour written by WriteCellValue from byte 14 with the value 64.
  /// </summary>
  private byte[] CreateProperty(int type, double position, ColorValue2 color, Workbook2 workbook)
  {
    byte[] destinationArray = new byte[22];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    destinationArray[2] = 22;
    Array.Copy((Array) BitConverter.GetBytes(position), 0, (Array) destinationArray, 6, 8);
    this.WriteCellValue(destinationArray, 14, color, 64, workbook);
    return destinationArray;
  }

  /// <summary>
  /// Builds the 48-byte gradient header. Bytes 4 to 7 hold 1 only when Pattern equals the result of
  /// RecordTableEnumerator.b with key 16. Five doubles for angle, two scales and two skews follow
  /// at offsets 8, 16, 24, 32 and 40.
  /// </summary>
  private byte[] CreateProperty(int type, ShapeTemplate gradient)
  {
    byte[] destinationArray = new byte[48];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    destinationArray[2] = 48;
    if (gradient.Pattern == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
      Array.Copy((Array) BitConverter.GetBytes(1), 0, (Array) destinationArray, 4, 4);
    Array.Copy((Array) BitConverter.GetBytes(gradient.Angle), 0, (Array) destinationArray, 8, 8);
    Array.Copy((Array) BitConverter.GetBytes(gradient.ScaleX), 0, (Array) destinationArray, 16, 8);
    Array.Copy((Array) BitConverter.GetBytes(gradient.ScaleY), 0, (Array) destinationArray, 24, 8);
    Array.Copy((Array) BitConverter.GetBytes(gradient.SkewX), 0, (Array) destinationArray, 32, 8);
    Array.Copy((Array) BitConverter.GetBytes(gradient.SkewY), 0, (Array) destinationArray, 40, 8);
    return destinationArray;
  }

  /// <summary>
  /// A boolean becomes a one-byte block holding 1 or 0.
  /// </summary>
  private byte[] CreateProperty(int type, bool value) => this.CreateProperty(type, value ? (byte) 1 : (byte) 0);

  /// <summary>
  /// Five-byte block: byte 3 stays zero and the value sits at byte 4.
  /// </summary>
  private byte[] CreateProperty(int type, byte value)
  {
    byte[] destinationArray = new byte[5];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    destinationArray[2] = 5;
    destinationArray[4] = value;
    return destinationArray;
  }

  /// <summary>
  /// Six-byte block with the two-byte value at bytes 4 and 5.
  /// </summary>
  private byte[] CreateProperty(int type, ushort value)
  {
    byte[] destinationArray = new byte[6];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    destinationArray[2] = 6;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) destinationArray, 4, 2);
    return destinationArray;
  }

  /// <summary>
  /// Eight-byte block with the four-byte value at bytes 4 to 7.
  /// </summary>
  private byte[] CreateProperty(int type, int value)
  {
    byte[] destinationArray = new byte[8];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    destinationArray[2] = 8;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) destinationArray, 4, 4);
    return destinationArray;
  }

  /// <summary>
  /// Twelve-byte colour block. When isAuto is set, byte 4 is set to 4 and no colour is written. It
  /// is built in this.data, which Build later replaces with the full record.
  /// </summary>
  private byte[] CreateProperty(int type, ColorValue2 color, int colorCode, bool isAuto, Workbook2 workbook)
  {
    this.data = new byte[12];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) this.data, 0, 2);
    this.data[2] = 12;
    if (isAuto)
    {
      this.data[4] = 4;
      return this.data;
    }
    this.WriteCellValue(this.data, 4, color, 64, workbook);
    return this.data;
  }

  /// <summary>
  /// Variable-length block. The length covers a six-byte header plus two bytes per character, so a
  /// four-character name gives 6 + 4 * 2 = 14. The full two-byte length is written because it can
  /// pass 255, and the character count at bytes 4 and 5 is followed by the UTF-16 text.
  /// </summary>
  private byte[] CreateProperty(int type, string value)
  {
    byte[] destinationArray = new byte[6 + value.Length * 2];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) destinationArray, 0, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) destinationArray.Length), 0, (Array) destinationArray, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) value.Length), 0, (Array) destinationArray, 4, 2);
    byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);
    Array.Copy((Array) bytes, 0, (Array) destinationArray, 6, bytes.Length);
    return destinationArray;
  }

  /// <summary>
  /// Fourteen-byte border block: the line colour from byte 4, or the auto marker 4 at byte 4, then
  /// the style code at bytes 12 and 13.
  /// </summary>
  private byte[] CreateProperty(
    int type,
    BorderEdge edge,
    BorderFormat border,
    CellFormat7 format,
    bool isAuto,
    Workbook2 workbook)
  {
    this.data = new byte[14];
    Array.Copy((Array) BitConverter.GetBytes((ushort) type), 0, (Array) this.data, 0, 2);
    this.data[2] = 14;
    if (isAuto)
      this.data[4] = 4;
    else
      this.WriteCellValue(this.data, 4, border.line, 64, workbook);
    int style = ContentTypeCatalog.HorizontalAlignmentToCode(border.Style());
    Array.Copy((Array) BitConverter.GetBytes((ushort) style), 0, (Array) this.data, 12, 2);
    return this.data;
  }
}
