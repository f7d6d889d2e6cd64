/*
 * Writes an id, then four enum settings packed into 4+2+1+1 bits, a 32-bit Revision and the
 * Children contents, under code 14. The bit layout matches BorderRecord's Right fields followed by
 * its Flags.
 */
using System;
using System.Collections;
internal class ObjectRecord
{
  public ushort Id;
  public Orientation Kind;
  public Style Align;
  public Weight Valign;
  public Unit Border;
  public uint Revision;
  public ArrayList Children;
  public ObjectRecord(ushort id)
  {
    this.Id = id;
    this.Kind = Orientation.Default;
    this.Align = Style.Standard;
    this.Valign = Weight.Normal;
    this.Border = Unit.Default;
    this.Revision = 0u;
    this.Children = new ArrayList();
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteUInt16(this.Id);
    writer.WriteBits((uint) this.Kind, 4);
    writer.WriteBits((uint) this.Align, 2);
    writer.WriteBits((uint) this.Valign, 1);
    writer.WriteBits((uint) this.Border, 1);
    writer.WriteUInt32(this.Revision);
    writer.WriteBytes(this.Children.ToArray());
    return BitWriter.EncodeVariableLength(14u, writer.Buffer);
  }
}
