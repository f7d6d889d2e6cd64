/*
 * Serializes a 32-bit offset, a packed 32-bit flag word and, only when the word's child bit is
 * set, a ListItemSpec child.
 */
using System.IO;

internal class FlaggedRecord2 : RecordBase
{
  private int offset;
  private byte kind;
  private bool isFlagged;
  private bool hasChild;
  private byte extraBits;
  private ListItemSpec child;

  public int Offset()
  {
    return this.offset;
  }

  public byte Kind()
  {
    return this.kind;
  }

  public ListItemSpec Child()
  {
    return this.child;
  }

  protected override void Read(BinaryReader br)
  {
    this.offset = br.ReadInt32();
    // Bits 0-3 are the kind, bit 4 the flag, bit 5 the child bit and bits 6-13 extra bits; for
    // example 101 gives kind 5, child set and extra bits 1, while bits above 13 are dropped and
    // written back as zero.
    uint num = br.ReadUInt32();
    this.kind = (byte) (num & 15U);
    this.isFlagged = (num & 16U) == 16U;
    this.hasChild = (num & 32U) == 32U;
    this.extraBits = (byte) (num >> 6 & (uint) byte.MaxValue);
    if (this.hasChild)
    {
      this.child = new ListItemSpec();
      this.child.__n5feceb66ffc86f38d952786c(br);
    }
  }

  protected override void Write(BinaryWriter bw)
  {
    bw.Write(this.offset);
    bw.Write((uint) (this.kind | (this.isFlagged ? 16 : 0) | (this.hasChild ? 32 : 0)) | (uint) this.extraBits << 6);
    if (this.hasChild)
      this.child.__n06de973bb45531d52cdbd483(bw);
  }
}
