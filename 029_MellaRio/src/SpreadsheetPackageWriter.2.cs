/*
 * Serializes a workbook model as a flat sequence of records into an in-memory buffer, then hands
 * the buffer to DocumentSource.Save for the target path. SavePackage drives the pass. WriteRecords
 * emits an opening record, a resource record, the header and page-setup records, then optional
 * chart, title, message, series and legend records, and finally a closing record, in that fixed
 * order.
 */
using System.IO;

internal partial class SpreadsheetPackageWriter
{
    WorkbookContext4 context;
    EvaluationContext evaluationContext;
    MemoryStream stream;

    DocumentSource source;
    WorkbookModel model;

    internal SpreadsheetPackageWriter(DocumentSource source, WorkbookContext4 context)
    {
        this.context = context;
        this.source = source;
        this.evaluationContext = context.EvaluationContext;
        // The buffer is created once per writer, and SavePackage closes and clears it, so each
        // instance saves a single package.
        this.stream = new MemoryStream();
    }

    internal void SavePackage(WorkbookModel model, string path, ExportOptions options)
    {
        // The model must be set before WriteRecords runs, since every record reads from it.
        this.model = model;
        this.WriteRecords();
        DocumentSource.Save(path, this.stream, options);
        this.stream.Close();
        this.stream = null;
    }

    private void WriteRecords()
    {
        WorkbookContext book = this.model.Context;
        // The opening record here and the closing record at the end bracket everything written
        // between them.
        RecordBase2 bof = new RecordBase2(129);
        bof.Write(this.stream);

        ResourceRecord codePage = new ResourceRecord();
        codePage.Initialize(book);
        codePage.Write(this.stream);

        this.WriteHeaderRecords();

        this.WritePageSetup(book);

        // Each optional record is written only when its data is non-null, so an absent part leaves
        // no record in the buffer.
        if (this.model.Context.GetChart() != null)
        {
            ChartRecord chart = new ChartRecord(book.GetChartSource());
            chart.Write(this.stream);
        }

        if (this.model.Title.Value != null)
        {
            TitleRecord title = new TitleRecord(this.model.Title.Value);
            title.Write(this.stream);
        }

        if (this.model.Message.Data != null)
        {
            TextMessage message = new TextMessage(this.model.Message.Data);
            message.Write(this.stream);
        }

        if (this.model.Series.Data != null)
        {
            SeriesRecord2 series = new SeriesRecord2(this.model.Series.Data);
            series.Write(this.stream);
        }

        if (this.model.Legend != null)
        {
            LegendRecord legend = new LegendRecord(this.model.Legend);
            legend.Write(this.stream);
        }

        RecordBase2 end = new RecordBase2(130);
        end.Write(this.stream);
    }

    /// <summary>
    /// Writes three plain records and a PacketWriter header built from the model context, in the
    /// order shown.
    /// </summary>
    private void WriteHeaderRecords()
    {
        RecordBase2 header = new RecordBase2(139);
        header.Write(this.stream);

        PacketWriter window2 = new PacketWriter();
        window2.WriteHeader(this.model.Context);
        window2.Write(this.stream);

        header = new RecordBase2(142);
        header.Write(this.stream);

        header = new RecordBase2(140);
        header.Write(this.stream);
    }

    /// <summary>
    /// Writes item header and tail records from the book's style, then WriteStyle adds that style's
    /// link record and a trailing plain record.
    /// </summary>
    private void WritePageSetup(WorkbookContext book)
    {
        StyleRecord4 page = book.GetStyle();

        ItemHeaderRecord itemHeader = new ItemHeaderRecord(book.GetStyle());
        itemHeader.Write(this.stream);

        ItemTailRecord itemTail = new ItemTailRecord(book.GetStyle());
        itemTail.Write(this.stream);

        WriteStyle(page);
    }

    private void WriteStyle(StyleRecord4 style)
    {
        LinkRecord link = new LinkRecord();
        link.Initialize(style);
        link.Write(this.stream);

        RecordBase2 pls = new RecordBase2(480);
        pls.Write(this.stream);
    }
}
