#if _USE_GUID_ID_

using System;
using System.Collections;
using System.IO;

internal class RecordReader : BinaryReader
{
    private Hashtable records;

    public RecordReader(Stream A_0)
        : base(A_0)
    {
        records = new Hashtable();
    }

    public Record GetRecord(Type A_0)
    {
        return (Record)records[A_0];
    }

    public void RegisterRecord(Record A_0)
    {
        records[A_0.GetType()] = A_0;
    }

    public void WriteRecords(TimingRecord A_0, Stream A_1)
    {
        BinaryWriter binaryWriter = new BinaryWriter(A_1);
        base.BaseStream.Position = 0L;
        binaryWriter.Write(ReadBytes((int)(base.BaseStream.Length)));
        foreach (Record record in records.Values)
        {
            long position = binaryWriter.BaseStream.Position;
            record.Save(binaryWriter);
            UpdateOffsets(A_0, record, position, binaryWriter.BaseStream.Position - position);
        }
    }

    private void UpdateOffsets(TimingRecord A_0, Record A_1, long A_2, long A_3)
    {
        if (A_1 is InfoRecord)
        {
            A_0.ValueSlot027 = A_2;
            A_0.ValueSlot028 = A_3;
        }
        else if (A_1 is ItemArrayRecord)
        {
            A_0.ValueSlot025 = A_2;
            A_0.ValueSlot026 = A_3;
        }
        else if (A_1 is ItemCollectionRecord)
        {
            A_0.ValueSlot067 = A_2;
        }
        else if (A_1 is ObjectListRecord)
        {
            A_0.ValueSlot013 = A_2;
            A_0.ValueSlot014 = A_3;
        }
        else if (A_1 is KeyedEntryRecord)
        {
            A_0.ValueSlot031 = A_2;
            A_0.ValueSlot032 = A_3;
        }
    }
}

#endif
