/*
 * Packs a 12-bit code and a marker bit into one 16-bit word, followed by a 32-bit offset and a
 * word holding the level shifted left by four.
 */
#region Namespaces

using System.IO;

#endregion

/// <summary>
/// Record holding a code with a marker bit, an offset and a level.
/// </summary>
internal class FlaggedRecord : RecordBase
{
  #region Fields

  private short code;
  private bool isMarked;
  private uint offset;
  private short level;

  #endregion

  #region Properties

  public short Code
  {
    get { return code; }
    set { code = value; }
  }

  public bool IsMarked
  {
    get { return isMarked; }
    set { isMarked = value; }
  }

  public uint Offset
  {
    get { return offset; }
    set { offset = value; }
  }

  public short Level
  {
    get { return level; }
    set { level = value; }
  }

  #endregion

  #region Methods

  protected override void ReadFields(BinaryReader reader)
  {
    ushort value = reader.ReadUInt16();
    // The low 12 bits hold the code and bit 12 holds the marker. For example, 0x1ABC gives code
    // 0xABC with IsMarked true.
    code = (short)(value & 4095);
    isMarked = (value >> 12 & 1) == 1;
    offset = reader.ReadUInt32();
    value = reader.ReadUInt16();
    // Only the upper 12 bits carry the level, so the low four bits are dropped on read and written
    // back as zero.
    level = (short)(value >> 4);
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    ushort value = (ushort)(code | (isMarked ? 4096 : 0));
    writer.Write(value);
    writer.Write(offset);
    writer.Write((ushort)(level << 4));
  }

  #endregion
}
