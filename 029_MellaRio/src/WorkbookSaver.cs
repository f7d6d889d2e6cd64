/*
 * Serializes a sheet region into a memory stream and stores it as an archive entry. WriteHeader
 * writes the header, an optional formulas node, a series list framed by records 345 and 346, the
 * text flags, and a closing 344 record. Save closes and drops the stream afterwards, so each
 * instance supports a single Save.
 */
using System.IO;

partial class WorkbookSaver
{
    private SheetRegion region;
    private MemoryStream stream;
    private SpreadsheetPackageWriter writer;
    internal WorkbookSaver(SpreadsheetPackageWriter packageWriter, SheetRegion sheetRegion)
    {
        this.writer = packageWriter;
        this.region = sheetRegion;
        this.stream = new MemoryStream();
    }
    /// <summary>
    /// WriteHeader must run before the stream is written out; a second call would find the stream
    /// null.
    /// </summary>
    internal void Save(string entryName, ArchiveWriter target)
    {
        this.WriteHeader();
        SpreadsheetPackageWriter.WriteStreamEntry(entryName, this.stream, target);
        this.stream.Close();
        this.stream = null;
    }
    internal void WriteHeader()
    {
        new HeaderSerializer(this.region).WriteTo(this.stream);
        // The formulas node is written only when the formulas object exists and has a positive
        // Extent.
        if (this.region.GetFormulas() != null && this.region.GetFormulas().Extent > 0)
        {
            ProjectWriter.WriteNode(this.region.GetFormulas(), this.stream);
        }
        this.WriteSeriesList();
        this.WriteTextFlags();
        new BiffRecord(344).WriteTo(this.stream);
    }
    private void WriteSeriesList()
    {
        int count = this.region.Cells().Count;
        // The opening record carries the series count; each series then ends with its own 348
        // record.
        new BiffRecord(345, count).WriteTo(this.stream);
        for (int i = 0; i < count; i++)
        {
            ChartSeries5 series = this.region.Cells().Item(i);
            this.WriteSeries(series);
        }
        new BiffRecord(346).WriteTo(this.stream);
    }
    private void WriteSeries(ChartSeries5 series)
    {
        new ListColumnRecord(series).WriteTo(this.stream);
        // The raw header and raw data parts are each optional and are written only when present.
        if (series.RawHeader != null)
        {
            new ExtraDataWriter(series).WriteTo(this.stream);
        }
        if (series.RawData != null)
        {
            new StringPacket2(series).WriteTo(this.stream);
        }
        new BiffRecord(348).WriteTo(this.stream);
    }
    private void WriteTextFlags()
    {
        new TextFlagsRecord(this.region).WriteTo(this.stream);
    }
}
