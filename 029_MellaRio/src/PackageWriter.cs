/*
 * Serializes a chart sheet part into an in-memory stream as a sequence of records, then stores the
 * stream under the given name in the archive. The order is a begin record (129), the sheet name,
 * the views block, the page setup and style, the optional status and relation records, and an end
 * record (130). The stream is created only in the constructor and dropped after Write, so one
 * instance serves a single Write.
 */
using System.IO;

internal partial class PackageWriter
{
    private PackageWriter5 owner;
    private Workbook2 workbook;
    private MemoryStream stream;
    private SpreadsheetPackageWriter packageWriter;
    private PackageWriter4 part;

    internal PackageWriter(SpreadsheetPackageWriter packageWriter, PackageWriter5 owner)
    {
        this.owner = owner;
        this.packageWriter = packageWriter;
        this.workbook = owner.Workbook;
        this.stream = new MemoryStream();
    }

    internal void Write(PackageWriter4 part, string name, ArchiveWriter target)
    {
        this.part = part;
        // All records must be in the stream before it is handed to WriteStreamEntry; closing it
        // afterwards releases the buffer.
        this.WriteRecords();
        SpreadsheetPackageWriter.WriteStreamEntry(name, this.stream, target);
        this.stream.Close();
        this.stream = null;
    }

    private void WriteRecords()
    {
        Worksheet2 sheet = this.part.Workbook;
        BiffRecord begin = new BiffRecord(129);
        begin.WriteTo(this.stream);
        StringWriter name = new StringWriter();
        name.WriteString(sheet);
        name.WriteTo(this.stream);
        this.WriteViewRecords();
        this.WritePageSetup(sheet);
        // The status record is written only when the sheet has a current format.
        if (this.part.Workbook.CurrentFormat() != null)
        {
            StatusPayload status = new StatusPayload(sheet.Format());
            status.WriteTo(this.stream);
        }
        BiffRecord record;
        // Each of the next four records is written only when its id or output is non-null, and
        // they always appear in this fixed order.
        if (this.part.PrimaryPart.MarkupRelationId != null)
        {
            record = new StringPacket3(this.part.PrimaryPart.MarkupRelationId);
            record.WriteTo(this.stream);
        }
        if (this.part.ImageRelations.Output != null)
        {
            record = new UnicodeStringRecord2(this.part.ImageRelations.Output);
            record.WriteTo(this.stream);
        }
        if (this.part.DefinedNames.Output != null)
        {
            record = new StringRecord5(this.part.DefinedNames.Output);
            record.WriteTo(this.stream);
        }
        if (this.part.ImageRelationId != null)
        {
            record = new LabelPacket(this.part.ImageRelationId);
            record.WriteTo(this.stream);
        }
        record = new BiffRecord(130);
        record.WriteTo(this.stream);
    }

    private void WriteViewRecords()
    {
        // Writes the block 139, pane, 142, 140. ObjectReader treats 139–142 as the auto-filter
        // span and skips 140 as unknown.
        BiffRecord viewsBegin = new BiffRecord(139);
        viewsBegin.WriteTo(this.stream);
        SheetPaneRecord pane = new SheetPaneRecord();
        pane.WritePane(this.part.Workbook);
        pane.WriteTo(this.stream);
        BiffRecord viewEnd = new BiffRecord(142);
        viewEnd.WriteTo(this.stream);
        BiffRecord viewsEnd = new BiffRecord(140);
        viewsEnd.WriteTo(this.stream);
    }

    private void WritePageSetup(Worksheet2 sheet)
    {
        PageSetup2 setup = sheet.ActiveCell();
        SixPartHeaderPacket header = new SixPartHeaderPacket(sheet.ActiveCell());
        header.WriteTo(this.stream);
        FlaggedHeaderPayload payload = new FlaggedHeaderPayload(sheet.ActiveCell());
        payload.WriteTo(this.stream);
        this.WritePageStyle(setup);
    }

    private void WritePageStyle(PageSetup2 setup)
    {
        StyleSerializer serializer = new StyleSerializer();
        serializer.SerializeStyle(setup);
        serializer.WriteTo(this.stream);
        // Record 480 closes the page-style section begun by the serializer.
        BiffRecord end = new BiffRecord(480);
        end.WriteTo(this.stream);
    }
}
