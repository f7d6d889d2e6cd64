/*
 * Reads and writes the header that comes before an Escher record: one 32-bit word that packs
 * version, instance and record type, followed by a 32-bit length. ReadHeader splits the word into
 * three fields, and WriteHeader packs them back in the same layout.
 */
using System.IO;
using WelriTec.Core.Escher;

internal class EscherRecordHeader : BinaryHelper
{
  private uint version;
  private uint instance;
  private MSOFBT recordType;
  private uint length;

  public EscherRecordHeader()
  {
  }

  public void ReadHeader(Stream stream)
  {
    uint num = BinaryHelper.dvz(stream);
    // The low 4 bits are the version, bits 4 to 15 are the instance and the top 16 bits are the
    // record type. For example, the word 0x00120034 gives version 4, instance 3 and type 0x0012.
    this.version = num & 15U /*0x0F*/;
    this.instance = (num & 65520U /*0x00FFF0*/) >> 4;
    this.recordType = (MSOFBT) (ushort) ((num & 4294901760U /*0xFFFF0000*/) >> 16 /*0x10*/);
    this.length = BinaryHelper.dvz(stream);
  }

  public void WriteHeader(Stream stream)
  {
    // The fields are joined by addition, so a version must fit in 4 bits and an instance in 12
    // bits. A larger value spills into the next field.
    uint num = this.version + (this.instance << 4) + ((uint) (ushort) this.recordType << 16 /*0x10*/);
    BinaryHelper.dvw(stream, num);
    BinaryHelper.dvw(stream, this.length);
  }

  public uint Version
  {
    get { return this.version; }
    set { this.version = value; }
  }

  public uint Instance
  {
    get { return this.instance; }
    set { this.instance = value; }
  }

  internal MSOFBT RecordType
  {
    get { return this.recordType; }
    set { this.recordType = value; }
  }

  public uint Length
  {
    get { return this.length; }
    set { this.length = value; }
  }
}
