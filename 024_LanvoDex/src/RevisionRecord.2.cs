/*
 * Holds a revision number between three other fields, which are read and written in the same
 * order.
 */
using System.IO;

class RevisionRecord : RecordBase
{
    internal int GetRevision()
    {
        return wer;
    }

    internal void SetRevision(int value)
    {
        wer=value;
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // This field order must match WriteFields, or a written record would read back with its
        // fields shifted.
        wes=BinaryHelper.htu(reader); SetRevision(reader.ReadInt32()); wet=BinaryHelper.htu(reader); weu=BinaryHelper.htt(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        BinaryHelper.hts(writer, wes); writer.Write(GetRevision()); BinaryHelper.hts(writer, wet); BinaryHelper.hts(writer, weu);
    }
}
