/// <summary>
/// Holds an 18-byte record of nine 16-bit values: kind, flags, length and three signed coordinates,
/// plus three slots that ReadFields discards and WriteFields fills with constants. Reading and
/// writing use the same slot order, so a read followed by a write keeps the named fields but not
/// the discarded slots.
/// </summary>
internal class HeaderRecord : OperationBase
{
  private ushort kind;
  private ushort flags;
  private ushort length;
  private short left;
  private short top;
  private short right;

  internal ushort GetKind()
  {
    return this.kind;
  }

  internal void SetKind(ushort value)
  {
    this.kind = value;
  }

  internal ushort GetFlags()
  {
    return this.flags;
  }

  internal ushort GetLength()
  {
    return this.length;
  }

  internal void SetLength(ushort value)
  {
    this.length = value;
  }

  internal short GetLeft()
  {
    return this.left;
  }

  internal void SetLeft(short value)
  {
    this.left = value;
  }

  internal short GetTop()
  {
    return this.top;
  }

  internal void SetTop(short value)
  {
    this.top = value;
  }

  internal short GetRight()
  {
    return this.right;
  }

  internal void SetRight(short value)
  {
    this.right = value;
  }

  protected override void ReadFields(System.IO.BinaryReader reader)
  {
    this.SetKind(reader.ReadUInt16());
    // Flags has no setter, so within this class only this read changes it from zero.
    this.flags = reader.ReadUInt16();
    reader.ReadUInt16();
    this.SetLength(reader.ReadUInt16());
    reader.ReadUInt16();
    reader.ReadUInt16();
    this.SetLeft(reader.ReadInt16());
    this.SetTop(reader.ReadInt16());
    this.SetRight(reader.ReadInt16());
  }

  protected override void WriteFields(System.IO.BinaryWriter writer)
  {
    writer.Write(this.GetKind());
    writer.Write(this.GetFlags());
    // The three discarded slots are written as 1, 15 and 0, whatever values were read into them.
    writer.Write((short) 1);
    writer.Write(this.GetLength());
    writer.Write((ushort) 15);
    writer.Write((ushort) 0);
    writer.Write(this.GetLeft());
    writer.Write(this.GetTop());
    writer.Write(this.GetRight());
  }
}
