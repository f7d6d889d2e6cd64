/*
 * Reads and writes a binary index of records. The layout is a header, then one 20-byte entry per
 * record (a 16-byte GUID and an int32 absolute offset), then the record bodies. Loading reads the
 * whole entry table first and then seeks to each offset to build a RecordTableSerializer. Saving
 * writes fixed header values, the GUID and count, and computes each offset from the end of the
 * table plus the sizes of earlier bodies.
 */
using System;
using System.IO;
using System.Text;

internal class RecordIndex3
{
    private const int EntrySize = 20;
    private Guid guid = Guid.Empty;
    private EntityList records = new EntityList();
    internal RecordIndex3()
    {
    }
    internal RecordIndex3(Stream stream)
    {
        stream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(stream, Encoding.Unicode);
        binaryReader.ReadUInt16();
        ushort num = binaryReader.ReadUInt16();
        // Any non-zero value in the second header field is rejected.
        if (num != 0)
        {
            throw new NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ҨϚԖӖҐϙ", 2));
        }
        binaryReader.ReadUInt32();
        this.guid = new Guid(binaryReader.ReadBytes(16));
        int num2 = binaryReader.ReadInt32();
        // The count may not exceed the remaining bytes divided by 20. For example, 100 bytes left
        // allows at most 5 entries, so a corrupt count cannot force a huge allocation.
        if (num2 < 0 || num2 > (stream.Length - stream.Position) / EntrySize)
        {
            throw new EndOfStreamException();
        }
        Guid[] array = new Guid[num2];
        int[] array2 = new int[num2];
        for (int i = 0; i < num2; i++)
        {
            array[i] = new Guid(binaryReader.ReadBytes(16));
            array2[i] = binaryReader.ReadInt32();
        }
        // This is a second pass because seeking to a body moves the reader away from the entry
        // table.
        for (int i = 0; i < num2; i++)
        {
            binaryReader.BaseStream.Position = array2[i];
            this.records.Add(new RecordTableSerializer(array[i], binaryReader));
        }
    }
    internal void Save(Stream stream)
    {
        BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
        binaryWriter.Write((ushort)65534);
        binaryWriter.Write((ushort)0);
        binaryWriter.Write(131333u);
        binaryWriter.Write(this.guid.ToByteArray());
        binaryWriter.Write(this.records.Count);
        // Offsets are absolute stream positions. If writing began at 0, the header ends at 28, so
        // with 3 records the bodies start at 28 + 60 = 88.
        int num = (int)stream.Position + EntrySize * this.records.Count;
        MemoryStream memoryStream = new MemoryStream();
        int i = 0;
        while (i < this.records.Count)
        {
            binaryWriter.Write(this.records[i].OwnerGuid().ToByteArray());
            int value = num + (int)memoryStream.Length;
            binaryWriter.Write(value);
            byte[] array = this.records[i].ToBytes();
            memoryStream.Write(array, 0, array.Length);
            i++;
        }
        // Only Length bytes are written, because GetBuffer can return a larger backing array.
        stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
    }
    internal EntityList Records
    {
        get
        {
            return this.records;
        }
    }
}
