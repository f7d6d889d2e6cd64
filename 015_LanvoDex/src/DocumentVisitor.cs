/*
 * Routes each visited element to a dedicated writer or converter and passes this visitor along, so
 * that writer can reach the source loader, the output archive and the shared action name. The
 * writers are built once with the visitor and reused on every call. The host is read only for the
 * recognition mode handed to the page converter and the section writer.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

class DocumentVisitor : Visitor
{
    private TableLoader source;
    private DocumentArchive output;
    private DocumentHost host;
    private readonly DocTableWriter tableWriter = new DocTableWriter();
    private readonly RunFormatWriter runWriter = new RunFormatWriter();
    internal readonly DocumentConverter converter = new DocumentConverter();
    private readonly SectionLayoutWriter sectionWriter = new SectionLayoutWriter();
    private readonly ParagraphFormatWriter paragraphWriter = new ParagraphFormatWriter();
    private readonly ShapeListWriter shapeWriter = new ShapeListWriter();
    private string actionName = PdfNamedAction.b("", 1);

    public DocumentVisitor(TableLoader A_0, DocumentArchive A_1, DocumentHost A_2)
    {
        this.source = A_0;
        this.output = A_1;
        this.host = A_2;
    }

    public TableLoader Source
    {
        get { return this.source; }
    }

    public DocumentArchive Output
    {
        get { return this.output; }
    }

    public string ActionName
    {
        get { return this.actionName; }
        set { this.actionName = value; }
    }

    public void __n5feceb66ffc86f38d952786c(ReportItem A_0)
    {
        this.runWriter.WriteRunProperties(A_0, this);
    }

    public void VisitTextRun(TableSource A_0)
    {
        this.tableWriter.WriteTable(A_0, this);
    }

    public void VisitTable(OrderedElement A_0)
    {
        // The recognition mode is read from the host's conversion options on each call, so option
        // changes made between visits take effect.
        this.converter.ConvertPage(A_0, (RecognitionMode)this.host.ConversionOptions.xga(), this);
    }

    public void VisitShape(GeometryBounds A_0)
    {
        this.sectionWriter.WriteSectionProperties(A_0, (RecognitionMode)this.host.ConversionOptions.xga(), this);
    }

    public void VisitAnnotation(Paragraph2 A_0)
    {
        this.paragraphWriter.WriteParagraphProperties(A_0, this);
    }

    public void VisitGroup(ItemList A_0)
    {
        // Each item is handed this same visitor, so every item in the group shares its writers and
        // state.
        foreach (GeometryBounds item in A_0.Items)
        {
            item.__n5feceb66ffc86f38d952786c(this);
        }
    }

    public void VisitForm(ShapeNode A_0)
    {
        this.shapeWriter.WriteShapes(A_0, this);
    }
}
