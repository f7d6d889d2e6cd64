/*
 * Builds a record with id 637 from a segmented range. It writes a leading byte of 1, the
 * segmenter's text, a four-byte entry count, and then a two-byte row and a two-byte position for
 * each entry. Each position comes from FindFontIndex, which looks the entry up in the workbook's
 * font list.
 */
using System;

internal class IndexRecordWriter : BiffRecord
{
  internal IndexRecordWriter()
  {
    this.recordId = 637;
  }

  internal void WriteSheetRecords(RangeSegmenter segmenter, Workbook2 workbook)
  {
    // With no segment list the range counts as one entry, which takes the Span branch below.
    int count;
    if (segmenter.Segments() != null)
      count = segmenter.Segments().Count;
    else
      count = 1;
    if (segmenter.Text() != null)
      this.data = new byte[5 + segmenter.Text().Length * 2 + 4 + count * 4];
    this.data[0] = 1;
    int offset = 1;
    BinaryCodec.WriteString(this.data, ref offset, segmenter.Text());
    Array.Copy((Array) BitConverter.GetBytes(count), 0, (Array) this.data, offset, 4);
    offset += 4;
    // A count of exactly one, from a one-segment list or from no list, writes row 0 and the
    // position of Span instead of reading the segment.
    if (count != 1)
    {
      for (int index = 0; index < count; ++index)
      {
        CellReference reference = (CellReference) segmenter.Segments()[index];
        int row = reference.Row();
        int fontIndex = reference.Target().Index();
        int position = this.FindFontIndex(fontIndex, workbook.Sheets());
        // Only the low two bytes of the row and of the position are copied.
        Array.Copy((Array) BitConverter.GetBytes(row), 0, (Array) this.data, offset, 2);
        offset += 2;
        Array.Copy((Array) BitConverter.GetBytes(position), 0, (Array) this.data, offset, 2);
        offset += 2;
      }
    }
    else
    {
      int span = segmenter.Span();
      Array.Copy((Array) BitConverter.GetBytes(0), 0, (Array) this.data, offset, 2);
      offset += 2;
      int position = this.FindFontIndex(span, workbook.Sheets());
      Array.Copy((Array) BitConverter.GetBytes(position), 0, (Array) this.data, offset, 2);
    }
  }

  /// <summary>
  /// Returns the list position of the first font whose Index() matches, or -1 when none does.
  /// Written as two bytes, -1 becomes 0xFFFF.
  /// </summary>
  private int FindFontIndex(int index, WorkbookContext context)
  {
    for (int position = 0; position < context.rht().Count; ++position)
    {
      FontInfo2 font = (FontInfo2) context.rht()[position];
      if (index == font.Index())
        return position;
    }
    return -1;
  }
}
