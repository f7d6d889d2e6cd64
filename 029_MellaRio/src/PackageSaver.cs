/*
 * Writes a workbook's chunk source as records into a memory stream and stores that stream in an
 * archive as one entry. Save runs WriteRecords, hands the stream to
 * OoxmlPackageWriter.WriteMemoryEntry, then closes it and sets it to null, so Save works once per
 * instance.
 */
using System.IO;

internal class PackageSaver
{
    private Workbook3 workbook;
    private MemoryStream stream;
    private OoxmlPackageWriter writer;

    internal PackageSaver(OoxmlPackageWriter writer, Workbook3 workbook)
    {
        this.writer = writer;
        this.workbook = workbook;
        this.stream = new MemoryStream();
    }

    internal void Save(string entryName, ArchiveWriter archive)
    {
        this.WriteRecords();
        OoxmlPackageWriter.WriteMemoryEntry(entryName, this.stream, archive);
        this.stream.Close();
        this.stream = null;
    }

    internal void WriteRecords()
    {
        ChunkSource source = this.workbook.GetDocument().Source;
        LongRecord header = new LongRecord();
        // The header record, carrying the source's header value, must come before any tag records.
        header.WriteLongPair(source.GetHeaderValue(), 0);
        header.WriteTo(this.stream);
        RecordSerializer2 serializer = new RecordSerializer2();
        int count = source.GetCount();
        // One serializer is reused for every tag: each tag is added, either as an anchor together
        // with the workbook or by its label, and then written at once.
        for (int i = 0; i < count; i++)
        {
            AnchorTag tag = source.Tags[i];
            if (tag.IsAnchor())
            {
                serializer.Add((Anchor)(object)tag, this.workbook);
            }
            else
            {
                serializer.Add(tag.Label);
            }

            serializer.WriteTo(this.stream);
        }

        // A record with id 160 closes the sequence after the last tag.
        BiffRecord end = new BiffRecord(160);
        end.WriteTo(this.stream);
    }
}
