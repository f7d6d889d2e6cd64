/// <summary>
/// Passes each visited element to the handler for its kind.
/// </summary>
internal class ContentExporter : IDocumentVisitor
{
    /// <summary>
    /// The document context.
    /// </summary>
    private DocumentContext3 context;

    /// <summary>
    /// The streams written to.
    /// </summary>
    private DocumentStreams stream;

    /// <summary>
    /// The export settings.
    /// </summary>
    private ExportSettings settings;

    /// <summary>
    /// Each handler is built once in the constructor and reused for every visit of its node kind,
    /// so any state a handler keeps carries across all nodes of one export.
    /// </summary>
    private readonly LinkHandler linkHandler;

    private readonly ResourceHandler resourceHandler;

    /// <summary>
    /// Unlike the other handlers this one is internal, so other code in the assembly can reach the
    /// same image handler that the visits use.
    /// </summary>
    internal readonly ImageHandler imageHandler;

    private readonly TextHandler textHandler;

    private readonly ParagraphSprmWriter paragraphSprmWriter;

    private readonly FrameSprmWriter frameSprmWriter;

    /// <summary>
    /// Starts as an empty string rather than null, so Name returns a string even before the setter
    /// is called.
    /// </summary>
    private string name;

    /// <summary>
    /// The constructor of this class.
    /// </summary>
    /// <param name="context">The document context.</param>
    /// <param name="stream">The streams.</param>
    /// <param name="settings">The export settings.</param>
    public ContentExporter(DocumentContext3 context, DocumentStreams stream, ExportSettings settings)
    {
        this.linkHandler = new LinkHandler();
        this.resourceHandler = new ResourceHandler();
        this.imageHandler = new ImageHandler();
        this.textHandler = new TextHandler();
        this.paragraphSprmWriter = new ParagraphSprmWriter();
        this.frameSprmWriter = new FrameSprmWriter();
        this.name = "";
        this.context = context;
        this.stream = stream;
        this.settings = settings;
    }

    /// <summary>
    /// The document context.
    /// </summary>
    public DocumentContext3 Context
    {
        get
        {
            return this.context;
        }
    }

    /// <summary>
    /// The streams.
    /// </summary>
    public DocumentStreams Stream
    {
        get
        {
            return this.stream;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public void Visit(ResourceNode node)
    {
        // Every handler gets this exporter as its last argument, which is how it reaches Context,
        // Stream and Name.
        this.resourceHandler.Export(node, this);
    }

    public void Visit(LinkNode node)
    {
        this.linkHandler.Export(node, this);
    }

    public void Visit(DocumentSource node)
    {
        // The mode is read from the settings on each visit rather than cached, so a change to the
        // options between visits applies to the next node.
        this.imageHandler.Export(node, (LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)this.settings.GetOptions().GetMode(), this);
    }

    public void Visit(VisitableNode node)
    {
        this.textHandler.Export(node, (LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)this.settings.GetOptions().GetMode(), this);
    }

    public void Visit(FormNode node)
    {
        this.paragraphSprmWriter.AppendParagraphSprms(node, this);
    }

    public void Visit(NodeCollection nodes)
    {
        // Each item gets this exporter in the order GetItems returns them, so the output follows
        // the collection's order.
        foreach (VisitableNode element in nodes.GetItems())
        {
            element.Accept(this);
        }
    }

    public void Visit(BoundedElement node)
    {
        // Frame properties go through their own writer, kept apart from the paragraph writer that
        // handles FormNode.
        this.frameSprmWriter.AppendFrameSprms(node, this);
    }
}
