/*
 * Serializes a fixed header record. The fields are read as a code, an Int32 id, the flags and the
 * length, and are written back in that same order. Both methods must keep this order for a round
 * trip to work.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal partial class HeaderRecord : RecordBase
{
  [SpecialName]
  internal int Id()
  {
    return this.recordId;
  }

  [SpecialName]
  internal void SetId(int value)
  {
    this.recordId = value;
  }

  protected override void ykt(BinaryReader reader)
  {
    this.code = BinaryHelper.ise(reader);
    this.SetId(reader.ReadInt32());
    this.flags = BinaryHelper.ise(reader);
    // The length is read with isd, while the other fields use ise.
    this.length = BinaryHelper.isd(reader);
  }

  protected override void ykt(BinaryWriter writer)
  {
    BinaryHelper.isc(writer, this.code);
    writer.Write(this.Id());
    BinaryHelper.isc(writer, this.flags);
    BinaryHelper.isc(writer, this.length);
  }
}
