/*
 * Writes an id and eight flag bits, where only the fourth fixed bit is 1 and the last two are
 * IsVisible and IsLocked. It then writes a zero byte, a length byte, the text, a zero byte and
 * three zero 16-bit values, under code 48.
 */
using System;
internal class TextRecord
{
  public ushort Id;
  public string Text;
  public bool IsVisible;
  public bool IsLocked;
  public TextRecord(ushort id, string text)
  {
    this.Id = id;
    this.Text = text;
    this.IsVisible = false;
    this.IsLocked = false;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    writer.WriteBits(0u, 1);
    writer.WriteBits(0u, 1);
    writer.WriteBits(0u, 1);
    writer.WriteBits(1u, 1);
    writer.WriteBits(0u, 1);
    writer.WriteBits(0u, 1);
    writer.WriteBit(this.IsVisible);
    writer.WriteBit(this.IsLocked);
    writer.WriteByte(0u);
    // The length byte counts chars, and each char is written as one byte.
    writer.WriteByte((uint) this.Text.Length);
    foreach (char character in this.Text)
    {
      writer.WriteByte(character);
    }
    writer.WriteByte(0u);
    writer.WriteUInt16(0u);
    writer.WriteUInt16(0u);
    writer.WriteUInt16(0u);
    return BitWriter.EncodeVariableLength(48u, writer.Buffer);
  }
}
