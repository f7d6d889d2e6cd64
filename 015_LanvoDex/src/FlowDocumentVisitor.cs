/*
 * Routes each kind of document node to its own writer, passing the node and this visitor so the
 * writer can read ParentContext, Options and Title back. The writers are created once in the
 * constructor and reused for every node this instance visits.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class FlowDocumentVisitor : IDocumentVisitor
{
    private readonly IContext _driver;
    private readonly sprᾣ _exportInfo;
    private readonly spr᳚ _settings;
    private readonly ImageWriter imageWriter;
    private readonly TextWriter textWriter;
    /// <summary>
    /// Unlike the other writers this field is internal, so other code in the assembly can reach the
    /// same table writer instance the visitor uses.
    /// </summary>
    internal readonly sprᴫ tableWriter;
    private readonly ListWriter listWriter;
    private readonly sprῗ blockWriter;
    private readonly SectionWriter sectionWriter;
    private string title;
    public FlowDocumentVisitor(IContext driver, sprᾣ pdf2WordExportInfo, spr᳚ settings)
    {
        // Title starts as the PdfNamedAction.ffab constant and can be replaced later through the
        // Title setter.
        var type = PdfNamedAction.ffab;

        imageWriter = new ImageWriter();
        textWriter = new TextWriter();
        tableWriter = new sprᴫ();
        listWriter = new ListWriter();
        blockWriter = new sprῗ();
        sectionWriter = new SectionWriter();

        title = type;
        _driver = driver;
        _exportInfo = pdf2WordExportInfo;
        _settings = settings;
    }

    public IContext ParentContext
    {
        get
        {
            return _driver;
        }
    }

    public sprᾣ Options
    {
        get
        {
            return _exportInfo;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public void VisitText(TextNode node)
    {
        textWriter.ᜀ(node, this);
    }

    public void VisitImage(spr᷉ node)
    {
        imageWriter.ᜀ(node, this);
    }

    public void VisitTable(sprợ node)
    {
        // The RecognitionMode is read from the settings on each call rather than stored in the
        // constructor, and the list visit does the same.
        tableWriter.ᜀ(node, (RecognitionMode)_settings.ᜀ().ᜀ(), this);
    }

    public void VisitList(ListNode node)
    {
        listWriter.ᜀ(node, (RecognitionMode)_settings.ᜀ().ᜀ(), this);
    }

    public void VisitBlock(sprΏ node)
    {
        blockWriter.ᜀ(node, this);
    }

    public void VisitChildren(ChildContainer container)
    {
        // Naming ListNode in the foreach casts each element to that type, and this visitor is
        // passed to each element's ᜀ method in enumeration order.
        foreach (ListNode current in container.ᜀ())
        {
            current.ᜀ(this);
        }
    }

    public void VisitSection(SectionNode node)
    {
        sectionWriter.ᜀ(node, this);
    }
}
