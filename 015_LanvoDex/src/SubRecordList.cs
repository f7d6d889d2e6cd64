/*
 * Stores a list of Record items behind a 16-bit byte count. Reading loads records until that many
 * bytes have been consumed, and writing saves them and patches the count in afterward.
 */
using System.Collections;
using System.IO;

internal class SubRecordList : RecordBase2
{

    readonly ArrayList subRecords;

    internal ArrayList SubRecords
    {
        get
        {
            return this.subRecords;
        }
    }

    internal SubRecordList()
    {
        this.subRecords = new ArrayList();
    }

    protected override void ReadBody(BinaryReader reader)
    {
        short length = reader.ReadInt16();
        long end = reader.BaseStream.Position + length;
        // A record that runs past end is still kept before the loop stops, and a length of zero
        // yields an empty list.
        while (reader.BaseStream.Position < end)
        {
            Record item = new Record();
            item.Load(reader);
            this.SubRecords.Add(item);
        }
    }
    protected override void WriteBody(BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        writer.Write((short)(0));
        foreach (Record item in this.SubRecords)
        {
            item.Save(writer);
        }
        // Seeking back over the placeholder needs a seekable stream. The count leaves out the
        // 2-byte field itself, so 30 record bytes give position minus start of 32 and a count of
        // 30.
        long position = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        writer.Write((short)((position - start) - (2L)));
        writer.BaseStream.Position = position;
    }
}
