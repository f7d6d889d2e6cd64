/*
 * Holds an extent's offset, length, count and flags together with a nested header and footer, and
 * converts them to and from a fixed binary layout. ReadFields and WriteFields follow the same
 * order: a 32-bit offset, the header, the footer, a 32-bit length, then one byte for count and one
 * byte for flags. The two methods must stay in step. The constructor creates the header and footer
 * so that both methods can use them without null checks.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
internal partial class ExtentRecord : RecordBase2
{
  public long GetOffset()
  {
    return offset;
  }

  public void SetOffset(long value)
  {
    offset = value;
  }

  internal ExtentHeader GetHeader()
  {
    return header;
  }

  internal ExtentFooter GetFooter()
  {
    return footer;
  }

  public long GetLength()
  {
    return length;
  }

  public void SetLength(long value)
  {
    length = value;
  }

  public short GetCount()
  {
    return count;
  }

  public void SetCount(short value)
  {
    count = value;
  }

  public short GetFlags()
  {
    return flags;
  }

  public void SetFlags(short value)
  {
    flags = value;
  }

  public ExtentRecord()
  {
    header = new ExtentHeader();
    footer = new ExtentFooter();
  }

  protected override void ReadFields(BinaryReader reader)
  {
    // The offset is stored as an unsigned 32-bit value and held in a long, so every stored value
    // fits without going negative.
    SetOffset(ByteUtils.ReadUInt32(reader));
    GetHeader().Read(reader);
    GetFooter().Read(reader);
    SetLength(ByteUtils.ReadUInt32(reader));
    SetCount(ByteUtils.ReadByte(reader));
    SetFlags(ByteUtils.ReadByte(reader));
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    ByteUtils.WriteUInt32(writer, GetOffset());
    GetHeader().Write(writer);
    GetFooter().Write(writer);
    ByteUtils.WriteUInt32(writer, GetLength());
    ByteUtils.WriteByte(writer, GetCount());
    ByteUtils.WriteByte(writer, GetFlags());
  }
}
