/*
 * Turns cell, chart-value and text-run records into display text, numbers and color arrays, and
 * passes them on to writer and sink objects. Date cells convert their serial number to a DateTime
 * with a setting from the workbook before formatting; other cells format their raw value directly.
 * The palette export reorders the workbook's color table, or takes fill colors from the palette
 * styles when `_usePalette` is set. WriteCellValue and WriteStyledCell write a fixed sequence of
 * properties and then optional sections, so the order of the sink calls is kept as shown.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellRecordWriter : IDisposable
{
  /// <summary>
  /// Returns frn() unchanged whenever the value is null, frn() is empty or a date value can't be
  /// cast; otherwise the value is run through the book's formatter.
  /// </summary>
  private string ResolveCellText(FormulaRecord3 record)
  {
    if (record.frm == CellType2.DateTime)
    {
      if (record.frg == null || record.frn() == "")
        return record.frn();
      double serial = 0.0;
      // The direct cast only unboxes a boxed double, so any other boxed type throws and falls back
      // to frn().
      try
      {
        serial = (double) record.frg;
      }
      catch
      {
        return record.frn();
      }
      // An explicit format string wins; when it is empty, a nonzero frh is looked up as a format
      // id instead.
      string dateFormat = record.fri;
      if ((dateFormat == null || dateFormat == "") && record.frh != 0)
        dateFormat = this.palette.BookModel().xhh().mlh(record.frh);
      DateTime date = DateConverter.asia(serial, this._workbook.Document().jso().BookModel().xga());
      // Both branches turn an empty format into null before calling the formatter.
      if (dateFormat != null && dateFormat == "")
        dateFormat = null;
      MarkedTextBuffer dateText = this.palette.BookModel().xhh().mlh(dateFormat, (object) date, false);
      return dateText.Text();
    }
    if (record.frg == null || record.frn() == "")
      return record.frn();
    string format = record.fri;
    if ((format == null || format == "") && record.frh != 0)
      format = this.palette.BookModel().xhh().mlh(record.frh);
    if (format != null && format == "")
      format = null;
    MarkedTextBuffer text = this.palette.BookModel().xhh().mlh(format, record.frg, false);
    return text.Text();
  }

  private bool TryGetNumber(FormulaRecord3 record, out double value)
  {
    // The bool is false only for String cells and for DateTime or Time cells whose frn() is empty;
    // every other kind returns true, with 0.0 when there is no usable number.
    switch (record.frm)
    {
      case CellType2.Numeric:
        // A Numeric value that won't convert becomes 0.0 but still reports success.
        try
        {
          value = Convert.ToDouble(record.frg);
        }
        catch
        {
          value = 0.0;
        }
        return true;
      case CellType2.DateTime:
      case CellType2.Time:
        if (record.frn() != "")
        {
          value = Convert.ToDouble(record.frg);
          return true;
        }
        value = 0.0;
        return false;
      case CellType2.String:
        value = 0.0;
        return false;
      default:
        value = 0.0;
        return true;
    }
  }

  /// <summary>
  /// Linear scan that returns the key of the first entry whose value Equals the argument, in the
  /// Hashtable's own enumeration order, or null when none matches.
  /// </summary>
  private object FindKeyByValue(Hashtable table, object value)
  {
    foreach (DictionaryEntry dictionaryEntry in table)
    {
      if (dictionaryEntry.Value.Equals(value))
        return dictionaryEntry.Key;
    }
    return null;
  }

  private void WritePalette(Workbook3 book)
  {
    if (this._usePalette)
    {
      ColorStyle[] styles = book.palette.aymp;
      // Fixed at 12 entries; when fewer styles exist, the remaining slots keep the default
      // Color.Empty.
      Color[] themeColors = new Color[12];
      for (int index = 0; index < themeColors.Length && index < styles.Length; ++index)
        themeColors[index] = styles[index].GetFillColor();
      this._writer.__n5feceb66ffc86f38d952786c(themeColors);
      return;
    }
    // The table is read by integer key, not by position, so every key from 8 to Count-1 must be
    // present.
    SortedList sortedList = book.acym().rdp().pel();
    // Keys 24 to Count-1 go first and keys 8 to 23 after them, which gives Count-8 entries. With
    // Count 64, keys 24..63 fill the first 40 slots and keys 8..23 fill the last 16.
    Color[] colorArray = new Color[sortedList.Count - 8];
    int num = 0;
    for (int index = 24; index < sortedList.Count; ++index)
    {
      int color = (int) sortedList[(object) index];
      // Each stored int keeps red in its low byte, green in the second byte and blue in the third.
      int red = color & (int) byte.MaxValue;
      int green = (color & 65280) >> 8;
      int blue = (color & 16711680) >> 16;
      colorArray[num++] = Color.FromArgb(red, green, blue);
    }
    for (int index = 8; index < 24; ++index)
    {
      int color = (int) sortedList[(object) index];
      int red = color & (int) byte.MaxValue;
      int green = (color & 65280) >> 8;
      int blue = (color & 16711680) >> 16;
      colorArray[num++] = Color.FromArgb(red, green, blue);
    }
    this._writer.__n5feceb66ffc86f38d952786c(colorArray);
  }

  private void WriteFontInfo(ShapeFormat format, ElementWriter writer)
  {
    if (!format.adsm)
      writer.__n5feceb66ffc86f38d952786c((int) (format.ScaleLevel() * this.palette.acym().rfs() / 72f + 0.5f));
    writer.__n5feceb66ffc86f38d952786c(UnitConverter2.ipv(format.Kind()));
    StyleSource2 fillFormat = format.GetFillFormat();
    // The fill and line parts are written only when present; without a line format the method ends
    // after the fill.
    if (fillFormat != null)
      this.WriteShapeFormat(fillFormat, writer.__n6b86b273ff34fce19d6b804e());
    Animator lineFormat = format.GetLineFormat();
    if (lineFormat == null)
      return;
    this.WriteFillInfo(lineFormat, writer.__n5feceb66ffc86f38d952786c());
  }

  /// <summary>
  /// Recurses into up to two child records, each with its own child target from `target`; it stops
  /// when neither check finds a child.
  /// </summary>
  private void WriteNestedItems(BookRecord record, CellBase target)
  {
    if (record.ysf() != null)
      this.WriteNestedItems(record.ysg(), target.__n5feceb66ffc86f38d952786c());
    if (record.yse() == null)
      return;
    this.WriteNestedItems(record.ysd(), target.__n6b86b273ff34fce19d6b804e());
  }

  private ArrayList CollectValues(SheetCell cell, IRecordProperties properties)
  {
    bool flag = false;
    // The first argument is always true, and `_includeHidden` is passed through; `flag` is filled
    // by the call and not used here.
    ArrayList records = properties.__n5feceb66ffc86f38d952786c(true, this._includeHidden, ref flag);
    ArrayList values = new ArrayList();
    // A single record is repeated once for each of the count taken from the cell's validation. One
    // value 5 with count 3 gives [5, 5, 5]. Several records give one value each, and none gives an
    // empty list.
    if (records.Count == 1)
    {
      int count = cell.Validation().ilw();
      object value = (records[0] as FormulaRecord3).frg;
      for (int index = 0; index < count; ++index)
        values.Add(value);
    }
    else
    {
      for (int index = 0; index < records.Count; ++index)
      {
        object obj = (records[index] as FormulaRecord3).frg;
        values.Add(obj);
      }
    }
    return values;
  }

  private void WriteCellValue(CellSource source, CellSink sink)
  {
    sink.__n5feceb66ffc86f38d952786c(UnitConverter2.ipu(source.aokc()));
    sink.__n5feceb66ffc86f38d952786c(source.aokf());
    sink.__n5feceb66ffc86f38d952786c(UnitConverter2.ipu(source.aokd()));
    // Value sets are written only when aokc() is 0. Both inner tests are the same, so the second
    // and first sets are written together or not at all.
    if (source.aokc() == 0)
    {
      if (source.aokd() == 0 || source.aokd() == ValueKind11.Range)
      {
        IRecordProperties secondValues = source.aokl();
        // An empty set is written as LabelPosition.None instead of an empty array.
        if (secondValues.__nef2d127de37b942baad06145())
          sink.__n5feceb66ffc86f38d952786c(LabelPosition.None);
        else
          sink.__n5feceb66ffc86f38d952786c(this.CollectValues(source.aokk(), secondValues).ToArray());
      }
      if (source.aokd() == 0 || source.aokd() == ValueKind11.Range)
      {
        IRecordProperties firstValues = source.aokj();
        if (firstValues.__nef2d127de37b942baad06145())
          sink.__n5feceb66ffc86f38d952786c(LabelPosition.None);
        else
          sink.__n6b86b273ff34fce19d6b804e(this.CollectValues(source.aokk(), firstValues).ToArray());
      }
    }
    sink.__n5feceb66ffc86f38d952786c(source.aokg());
    this.WriteShapeFormat((StyleSource2) source, sink.__n5feceb66ffc86f38d952786c());
  }

  private void WriteStyledCell(AttributeSet attributes, ParagraphSink sink, TokenKind3 token)
  {
    // When abko() is true only an empty string is written, and all other properties are skipped.
    if (attributes.abko())
    {
      sink.__n6b86b273ff34fce19d6b804e("");
      return;
    }
    if (!attributes.abkm())
    {
      if (attributes.abkz() != null)
      {
        sink.__n6b86b273ff34fce19d6b804e(attributes.abkz());
        if (attributes.abkx() != null)
        {
          bool matched = false;
          // With several runs, the first run's font and color are applied only if CollectRuns
          // reports a match; a single run is always applied.
          if (attributes.abkx().Count > 1)
            matched = this.CollectRuns(attributes.abkx(), attributes.abkz(), sink.__nb17ef6d19c7a5b1ee83b907c());
          if (matched || attributes.abkx().Count == 1)
          {
            Segment segment = (Segment) attributes.abkx()[0];
            sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(segment.ajsd()));
            Color segmentColor = segment.ajsd().vhe();
            if (!segmentColor.IsEmpty)
            {
              // A set color with zero alpha is made fully opaque by OR-ing in an alpha of 255, so
              // it keeps its RGB and does not turn invisible.
              if (segment.ajsd().vhe().A != (byte) 0)
              {
                sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(segment.ajsd().vhe());
              }
              else
              {
                CellBase target = sink.__n5feceb66ffc86f38d952786c();
                Color color = segment.ajsd().vhe();
                target.__n5feceb66ffc86f38d952786c(Color.FromArgb(color.ToArgb() | -16777216));
              }
            }
          }
        }
      }
      else
        sink.__n6b86b273ff34fce19d6b804e("");
    }
    sink.__n5feceb66ffc86f38d952786c(attributes.abkr());
    sink.__n6b86b273ff34fce19d6b804e(attributes.ablw());
    sink.__nd4735e3a265e16eee03f5971(attributes.abln());
    sink.__n4b227777d4dd1fc61c6f884f(attributes.abli());
    sink.__n4e07408562bedb8b60ce05c1(attributes.ablj());
    sink.__nef2d127de37b942baad06145(attributes.ablq());
    sink.__n5feceb66ffc86f38d952786c(UnitConverter2.ipu(attributes.abmf()));
    // When abkl is set the token's class is written; otherwise the attribute's own value is
    // converted and written.
    if (attributes.abkl)
      sink.__n5feceb66ffc86f38d952786c(this.ClassifyToken(token));
    else
      sink.__n5feceb66ffc86f38d952786c(UnitConverter2.ipu(attributes.ablx()));
    this.WriteCellStyle((LayerState) attributes, sink.__n5feceb66ffc86f38d952786c());
    // With no own content or index, a cell reached through a Region2 lends the font and color of
    // its comments, under the same alpha rule as the runs.
    if (attributes.ResolveContent() == null && attributes.GetIndex() == -1 && attributes.ablv() is Region2)
    {
      SheetCell cell = ((Region2) attributes.ablv()).ysx();
      if (cell.Comments().ResolveContent() != null || cell.Comments().GetIndex() != -1)
      {
        sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(cell.Comments().BuildContent()));
        Color cellColor = cell.Comments().BuildContent().vhe();
        if (!cellColor.IsEmpty)
        {
          if (cell.Comments().BuildContent().vhe().A != (byte) 0)
          {
            sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.Comments().BuildContent().vhe());
          }
          else
          {
            CellBase target = sink.__n5feceb66ffc86f38d952786c();
            Color color = cell.Comments().BuildContent().vhe();
            target.__n5feceb66ffc86f38d952786c(Color.FromArgb(color.ToArgb() | -16777216));
          }
        }
      }
    }
    sink.__ne7f6c011776e8db7cd330b54(attributes.abma());
    // The format is written only when abma() is false: a nonzero id is resolved through the book's
    // formatter, otherwise a non-empty ably() string is used.
    if (!attributes.abma())
    {
      if (attributes.ablm() != 0)
        sink.__n5feceb66ffc86f38d952786c(this.palette.BookModel().xhh().mlh(attributes.ablm()));
      else if (attributes.ably() != null && attributes.ably() != "")
        sink.__n5feceb66ffc86f38d952786c(attributes.ably());
    }
    sink.__n5feceb66ffc86f38d952786c(attributes.abkw());
    sink.__n5feceb66ffc86f38d952786c(UnitConverter2.ipu(attributes.abkq()));
    sink.__n6b86b273ff34fce19d6b804e(UnitConverter2.ipu(attributes.abks()));
    // Dirty attributes write live offsets and size with the flag true and stop; otherwise cached
    // values follow with the flag false, and neither is written when nothing is cached.
    if (attributes.IsDirty())
    {
      sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(true);
      sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(attributes.GetOffsetX());
      sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(attributes.GetOffsetY());
      sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(attributes.GetHeight());
      sink.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(attributes.GetWidth());
      return;
    }
    if (!attributes.IsCached())
      return;
    sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(false);
    sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(attributes.GetCachedIndex());
    sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(attributes.GetCachedOffset());
    sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(attributes.GetCachedScale());
    sink.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(attributes.GetCachedDepth());
  }
}
