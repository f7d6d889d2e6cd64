/*
 * Serializes a frame as a byte of presence bits, its size, and then each optional part in a fixed
 * order, under code 26. Each presence bit tests the same condition as the guard on its field, so
 * the header byte tells a reader which fields follow.
 */
using System;
internal class FrameRecord
{
  public ushort Id;
  public ushort Size = 0;
  public ChannelState Fill;
  public ColorTransform Border;
  public Children Children;
  /// <summary>
  /// -1 marks that there is no link; only values of 0 and up are written.
  /// </summary>
  public int Link = -1;
  public string Caption = "";
  public bool IsHidden = false;
  public bool IsEnabled = true;
  public ushort Padding = 0;
  public FrameRecord(ushort id, ushort size)
  {
    this.Id = id;
    this.Size = size;
    this.Fill = new ChannelState();
    this.Border = new ColorTransform();
    this.Children = new Children();
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    PrefixedStringEncoder encoder;
    // The bits run from Children down to IsHidden, the reverse of the order in which fields are
    // written below. IsHidden has no field of its own, and IsEnabled decides whether Id is
    // written.
    writer.WriteBit(this.Children.Items.Count > 0);
    writer.WriteBit(this.Padding > 0);
    writer.WriteBit(this.Caption.Length > 0);
    writer.WriteBit(this.Link >= 0);
    writer.WriteBit(this.Border.IsActive());
    writer.WriteBit(this.Fill.IsActive());
    writer.WriteBit(this.IsEnabled);
    writer.WriteBit(this.IsHidden);
    writer.WriteUInt16(this.Size);
    if (this.IsEnabled)
    {
      writer.WriteUInt16(this.Id);
    }
    if (this.Fill.IsActive())
    {
      writer.WriteBytes(this.Fill.Serialize());
    }
    if (this.Border.IsActive())
    {
      writer.WriteBytes(this.Border.Serialize());
    }
    if (this.Link >= 0)
    {
      writer.WriteUInt16(((ushort) this.Link));
    }
    if (this.Caption.Length > 0)
    {
      encoder = new PrefixedStringEncoder(this.Caption);
      writer.WriteBytes(encoder.Encode());
    }
    if (this.Padding > 0)
    {
      writer.WriteUInt16(this.Padding);
    }
    if (this.Children.Items.Count > 0)
    {
      writer.WriteBytes(this.Children.Serialize());
    }
    return BitWriter.EncodeVariableLength(26u, writer.Buffer);
  }
}
