/*
 * Describes a container record whose header has version 15 and type 61441. Reading only checks
 * that header, and writing measures the child containers to fill the header's length and count
 * fields.
 */
using System;
using System.IO;

internal class EncryptionRecord : StreamObject
{
    public static RecordHeader CreateDefaultRecord()
    {
        RecordHeader header = new RecordHeader();
        header.SetVersion(15);
        header.SetType(61441);
        return header;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        if (!RecordHeader.Matches(CreateDefaultRecord(), reader))
        {
            throw new Exception("");
        }
    }

    private void CountEntries(ref short count, BlipContainer container)
    {
        BlipContainer current;
        // Follows the ChildContainer chain while each record is a ShapeRecord3, adding one per
        // link and then one more. For example, a container whose record isn't a ShapeRecord3 adds
        // 1, and one ShapeRecord3 with a null child adds 2.
        for (current = container; current != null && current.GetRecord() is ShapeRecord3; current = ((ShapeRecord3)current.GetRecord()).ChildContainer)
        {
            count += 1;
        }
        count += 1;
    }

    protected override RecordHeaderData SerializeItems()
    {
        RecordHeaderData header = CreateDefaultRecord().CreateHeader();
        BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
        short num = 0;
        foreach (BlipContainer item in GetItems())
        {
            CountEntries(ref num, item);
            item.Serialize(binaryWriter);
        }
        header.Value = binaryWriter.BaseStream.Length;
        header.Index = num;
        binaryWriter.Close();
        return header;
    }

    protected override BinaryRecord CreateEntry()
    {
        return new BlipContainer();
    }
}
