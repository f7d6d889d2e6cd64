/*
 * Stores a range as a start and a length, and serializes them as two Int64 values, start first,
 * through overrides of the record base's Read and Write.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

internal partial class RangeRecord : RecordBase
{
    internal long Length
    {
      get
      {
        return this.length;
      }
      set
      {
        this.length = value;
      }
    }

    internal long Start
    {
      get
      {
        return this.start;
      }
      set
      {
        this.start = value;
      }
    }

    protected override void Read(BinaryReader reader)
    {
      // The read order must match Write, or start and length swap.
      this.Start = BinaryHelper.ReadInt64(reader);
      this.Length = BinaryHelper.ReadInt64(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
      BinaryHelper.WriteInt64(writer, this.Start);
      BinaryHelper.WriteInt64(writer, this.Length);
    }
}
