/*
 * Models a font head table. Read pulls its fields from a FontReader in a fixed order and rejects
 * any unexpected version or magic value. Write emits the same fields in the same order, and two
 * flag fields drive the location-format and style accessors.
 */
using System;
using System.Drawing;

internal partial class FontHeaderTable : FontTable
{
  [System.Runtime.CompilerServices.SpecialName]
  internal bool ShortLocationFormat()
  {
    // Only zero means short location offsets, so any other stored value, not just 1, reads as
    // false.
    return this.adtt == (short) 0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal void ShortLocationFormat(bool value)
  {
    // The setter stores exactly 0 or 1.
    this.adtt = value ? (short) 0 : (short) 1;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal System.Drawing.FontStyle Style()
  {
    System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
    // Bit 0 picks Bold over Regular and replaces the initial value; bits 1 and 2 then add Italic
    // and Underline, so adtv = 5 gives Bold | Underline.
    fontStyle = (this.adtv & 1) == 0 ? System.Drawing.FontStyle.Regular : System.Drawing.FontStyle.Bold;
    if ((this.adtv & 2) != 0)
      fontStyle |= FontStyle.Italic;
    if ((this.adtv & 4) != 0)
      fontStyle |= FontStyle.Underline;
    return fontStyle;
  }

  internal static FontHeaderTable Read(FontReader reader)
  {
    FontHeaderTable table = new FontHeaderTable();
    table.adua = reader.ymm();
    if (table.adua != 65536U)
      throw new System.NotSupportedException("Unsupported font head version.");
    table.adty = reader.ymm();
    table.adto = reader.ymm();
    table.adtw = reader.ymm();
    if (table.adtw != 1594834165U)
      throw new System.NotSupportedException("Unsupported font head magic number.");
    table.adtq = reader.ymo();
    table.adtz = reader.ymo();
    table.adtp = reader.ymp();
    table.adtx = reader.ymp();
    table.aduc = reader.ymn();
    table.adue = reader.ymn();
    table.adub = reader.ymn();
    table.adud = reader.ymn();
    table.adtv = reader.ymo();
    table.adtu = reader.ymo();
    table.adtr = reader.ymn();
    table.adtt = reader.ymn();
    table.adts = reader.ymn();
    return table;
  }

  internal override void Write(CffOutputStream writer)
  {
    // Fields go out in exactly the order Read consumes them, so reordering either side would
    // misalign every later field.
    writer.yme(this.adua);
    writer.yme(this.adty);
    writer.yme(this.adto);
    writer.yme(this.adtw);
    writer.ymh((int) this.adtq);
    writer.ymh((int) this.adtz);
    writer.yme(this.adtp);
    writer.yme(this.adtx);
    writer.ymg(this.aduc);
    writer.ymg(this.adue);
    writer.ymg(this.adub);
    writer.ymg(this.adud);
    writer.ymh((int) this.adtv);
    writer.ymh((int) this.adtu);
    writer.ymg(this.adtr);
    writer.ymg(this.adtt);
    writer.ymg(this.adts);
  }
}
