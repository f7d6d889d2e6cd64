/*
 * Writes an 18-byte per-sheet record from a Worksheet2: a flag word, the first row and column, a
 * tab color index and two margin values.
 */
using System;

internal class ColumnInfoRecord2 : PacketBase
{
  internal ColumnInfoRecord2(Session session)
  {
    this.Tag(574);
    this.kind = session;
    this.Size(18);
    this.data = new byte[18];
  }

  private void WriteFirstRow(int row)
  {
    // Rows above 65535 are clamped to fit the 16-bit field.
    if (row > ushort.MaxValue)
      row = ushort.MaxValue;
    Array.Copy((Array) BitConverter.GetBytes((ushort) row), 0, (Array) this.data, 2, 2);
  }

  private void WriteFirstColumn(int column)
  {
    this.data[4] = (byte) column;
  }

  internal void WriteColumnData(Worksheet2 sheet)
  {
    Array.Copy((Array) BitConverter.GetBytes(sheet.Flags()), 0, (Array) this.data, 0, 2);
    // This runs after the flag word is copied, because the copy would otherwise erase bit 3 of
    // byte 1.
    if (sheet.IsVerticalText())
      this.data[1] |= 8;
    this.WriteFirstRow(sheet.FirstRow());
    this.WriteFirstColumn(sheet.FirstColumn());
    int tabColor = sheet.TabColorIndex();
    // A value of -1 means no tab color, and 64 is written in its place.
    if (tabColor != -1)
      this.data[6] = (byte) tabColor;
    else
      this.data[6] = 64;
    // Only two bytes of each margin are kept, and element 1 is written before element 0.
    Array.Copy((Array) BitConverter.GetBytes(sheet.Margins2()[1]), 0, (Array) this.data, 10, 2);
    Array.Copy((Array) BitConverter.GetBytes(sheet.Margins2()[0]), 0, (Array) this.data, 12, 2);
  }
}
