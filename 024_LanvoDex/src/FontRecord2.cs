/*
 * Holds a fixed-layout font header record and converts it to and from bytes. Read fills the fields
 * in declaration order and rejects input whose version or check constant differs from the expected
 * value. Write emits the same fields in the same order, so the two stay symmetric. GetFontStyle
 * and IsEnabled derive values from the stored style bits and IndexToLocFormat.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal class FontRecord2 : KeyedRecord
{
  internal uint Version;
  internal uint FontRevision;
  internal uint CheckSumAdjustment;
  internal uint MagicNumber;
  internal ushort Flags;
  internal ushort UnitsPerEm;
  internal long Created;
  internal long Modified;
  internal short XMin;
  internal short YMin;
  internal short XMax;
  internal short YMax;
  internal ushort MacStyle;
  internal ushort LowestRecPpem;
  internal short FontDirectionHint;
  internal short IndexToLocFormat;
  internal short GlyphDataFormat;

  /// <summary>
  /// True only when IndexToLocFormat is 0, and setting it writes 0 or 1, so any other stored value
  /// reads as false and is replaced by 1 when false is set.
  /// </summary>
  internal bool IsEnabled
  {
    get { return this.IndexToLocFormat == (short) 0; }
    set { this.IndexToLocFormat = value ? (short) 0 : (short) 1; }
  }

  /// <summary>
  /// Maps bit 0 to Bold, bit 1 to Italic and bit 2 to Underline, and ignores higher bits. For
  /// example, MacStyle 3 gives Bold | Italic, and 0 gives Regular.
  /// </summary>
  internal FontStyle GetFontStyle()
  {
    FontStyle fontStyle = FontStyle.Regular;
    fontStyle |= (this.MacStyle & 1) == 0 ? 0 : FontStyle.Bold;
    fontStyle |= (this.MacStyle & 2) != 0 ? FontStyle.Italic : 0;
    fontStyle |= (this.MacStyle & 4) != 0 ? FontStyle.Underline : 0;
    return fontStyle;
  }

  internal static FontRecord2 Read(ByteReader2 reader)
  {
    FontRecord2 record = new FontRecord2();
    record.Version = reader.aaze();
    // Both checks throw before the rest is read, so a mismatched record leaves the reader partway
    // through its bytes.
    if (record.Version != 65536U)
      throw new NotSupportedException(PdfNamedAction.b("\0", 9));
    record.FontRevision = reader.aaze();
    record.CheckSumAdjustment = reader.aaze();
    record.MagicNumber = reader.aaze();
    if (record.MagicNumber != 1594834165U)
      throw new NotSupportedException(PdfNamedAction.b("\0", 9));
    record.Flags = reader.aazg();
    record.UnitsPerEm = reader.aazg();
    record.Created = reader.aazh();
    record.Modified = reader.aazh();
    record.XMin = reader.aazf();
    record.YMin = reader.aazf();
    record.XMax = reader.aazf();
    record.YMax = reader.aazf();
    record.MacStyle = reader.aazg();
    record.LowestRecPpem = reader.aazg();
    record.FontDirectionHint = reader.aazf();
    record.IndexToLocFormat = reader.aazf();
    record.GlyphDataFormat = reader.aazf();
    return record;
  }

  /// <summary>
  /// Field order must match Read exactly, or a written record will not read back. No validation
  /// happens here, so any Version or MagicNumber value is written as is.
  /// </summary>
  internal override void Write(ByteWriter writer)
  {
    writer.aayx(this.Version);
    writer.aayx(this.FontRevision);
    writer.aayx(this.CheckSumAdjustment);
    writer.aayx(this.MagicNumber);
    writer.aayz((int) this.Flags);
    writer.aayz((int) this.UnitsPerEm);
    writer.aayx(this.Created);
    writer.aayx(this.Modified);
    writer.aayy(this.XMin);
    writer.aayy(this.YMin);
    writer.aayy(this.XMax);
    writer.aayy(this.YMax);
    writer.aayz((int) this.MacStyle);
    writer.aayz((int) this.LowestRecPpem);
    writer.aayy(this.FontDirectionHint);
    writer.aayy(this.IndexToLocFormat);
    writer.aayy(this.GlyphDataFormat);
  }
}
