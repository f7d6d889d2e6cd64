/*
 * Reads and writes nine consecutive 16-bit values, keeping six of them as properties and skipping
 * the other three.
 */
using System.IO;

class TableHeader : RecordBase
{
  private ushort majorVersion;
  /// <summary>
  /// Assigned only by ReadFields, since its property has no setter, so a new instance writes 0.
  /// </summary>
  private ushort checksum;
  private ushort minorVersion;
  private short ascent;
  private short descent;
  private short lineGap;

  internal ushort MajorVersion
  {
    get => this.majorVersion;
    set => this.majorVersion = value;
  }

  internal ushort Checksum
  {
    get => this.checksum;
  }

  internal ushort MinorVersion
  {
    get => this.minorVersion;
    set => this.minorVersion = value;
  }

  internal short Ascent
  {
    get => this.ascent;
    set => this.ascent = value;
  }

  internal short Descent
  {
    get => this.descent;
    set => this.descent = value;
  }

  internal short LineGap
  {
    get => this.lineGap;
    set => this.lineGap = value;
  }

  protected override void ReadFields(BinaryReader reader)
  {
    this.MajorVersion = reader.ReadUInt16();
    this.checksum = reader.ReadUInt16();
    // This value and the two skipped below are not kept; on write their slots receive the fixed
    // values 1, 15 and 0, so a read followed by a write does not preserve what was there.
    reader.ReadUInt16();
    this.MinorVersion = reader.ReadUInt16();
    reader.ReadUInt16();
    reader.ReadUInt16();
    this.Ascent = reader.ReadInt16();
    this.Descent = reader.ReadInt16();
    this.LineGap = reader.ReadInt16();
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    writer.Write(this.MajorVersion);
    writer.Write(this.Checksum);
    writer.Write((short) 1);
    writer.Write(this.MinorVersion);
    writer.Write((ushort) 15);
    writer.Write((ushort) 0);
    writer.Write(this.Ascent);
    writer.Write(this.Descent);
    writer.Write(this.LineGap);
  }
}
