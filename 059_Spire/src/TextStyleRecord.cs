/*
 * Serializes a text style under code 37. It writes the id, the margin, two bytes of option bits,
 * the parent id, the font height, the RGBA color, an optional max length, an optional layout
 * block, the font name and, when present, the text. Each optional part is guarded by the same test
 * that sets its bit, so the bits tell a reader which parts follow.
 */
using System;
internal class TextStyleRecord
{
  public ushort Id = 0;
  public ushort Parent = 0;
  public Point Margin = new Point();
  public System.Drawing.Color Color = System.Drawing.Color.Black;
  public string FontName = "";
  public string Text = "";
  public bool WordWrap = false;
  public bool Multiline = false;
  public bool Password = false;
  public bool ReadOnly = true;
  public double MaxLength = 0;
  public bool NoSelect = true;
  public bool HasBorder = false;
  public bool UseOutlines = false;
  public bool IsHtml = false;
  public double FontHeight = 0;
  public Spire.TextAlign Alignment = Spire.TextAlign.Left;
  public double LeftMargin = 0;
  public double RightMargin = 0;
  public double Indent = 0;
  public double Leading = 0;
  public TextStyleRecord(ushort id, ushort parent)
  {
    this.Id = id;
    this.Parent = parent;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    // Layout is written when any of alignment, margins, indent or leading differs from its
    // default. The else-if chain stops at the first difference it finds, so Indent 2 alone is
    // enough to set it.
    bool hasLayout = false;
    if (this.Alignment != Spire.TextAlign.Left)
    {
      hasLayout = true;
    }
    else if (this.LeftMargin != 0)
    {
      hasLayout = true;
    }
    else if (this.RightMargin != 0)
    {
      hasLayout = true;
    }
    else if (this.Indent != 0)
    {
      hasLayout = true;
    }
    else if (this.Leading != 0)
    {
      hasLayout = true;
    }
    writer.WriteUInt16(this.Id);
    writer.WriteBytes(this.Margin.Serialize());
    // First byte, in order: has text, word wrap, multiline, password, read-only, a fixed 1, has
    // max length, a fixed 1. The second byte holds layout, no-select, border, html and outlines
    // among fixed zero bits.
    writer.WriteBit(this.Text.Length != 0);
    writer.WriteBit(this.WordWrap);
    writer.WriteBit(this.Multiline);
    writer.WriteBit(this.Password);
    writer.WriteBit(this.ReadOnly);
    writer.WriteBit(true);
    writer.WriteBit(this.MaxLength != 0);
    writer.WriteBit(true);
    writer.WriteBits(0u, 1);
    writer.WriteBits(0u, 1);
    writer.WriteBit(hasLayout);
    writer.WriteBit(this.NoSelect);
    writer.WriteBit(this.HasBorder);
    writer.WriteBits(0u, 1);
    writer.WriteBit(this.IsHtml);
    writer.WriteBit(this.UseOutlines);
    writer.WriteUInt16(this.Parent);
    // FontHeight, the margins, the indent and the leading all pass through ToTwipsInt and are then
    // cast to uint for the 16-bit writes.
    writer.WriteUInt16((uint) BitWriter.ToTwipsInt(this.FontHeight));
    writer.WriteByte(this.Color.R);
    writer.WriteByte(this.Color.G);
    writer.WriteByte(this.Color.B);
    writer.WriteByte(this.Color.A);
    if (this.MaxLength != 0)
    {
      // The double is truncated to a whole number by the cast; a MaxLength of 0 writes nothing
      // here.
      writer.WriteUInt16((uint) this.MaxLength);
    }
    if (hasLayout)
    {
      writer.WriteByte((uint) ((int) this.Alignment));
      writer.WriteUInt16((uint) BitWriter.ToTwipsInt(this.LeftMargin));
      writer.WriteUInt16((uint) BitWriter.ToTwipsInt(this.RightMargin));
      writer.WriteUInt16((uint) BitWriter.ToTwipsInt(this.Indent));
      writer.WriteUInt16((uint) BitWriter.ToTwipsInt(this.Leading));
    }
    // The font name is always written, even when empty. Text is written only when it is nonempty,
    // matching the first flag bit.
    PrefixedStringEncoder nameEncoder = new PrefixedStringEncoder(this.FontName);
    byte[] nameBytes = nameEncoder.Encode();
    writer.WriteBytes(nameBytes);
    if (this.Text.Length != 0)
    {
      PrefixedStringEncoder textEncoder = new PrefixedStringEncoder(this.Text);
      byte[] textBytes = textEncoder.Encode();
      writer.WriteBytes(textBytes);
    }
    return BitWriter.EncodeVariableLength(37u, writer.Buffer);
  }
}
