using LanvoDex.Exporting;

internal partial class PdfContentStream
{
    private string contextName;
    private string contextOperater;
    private LanvoDex.PdfPageBase contextPage;
    private PdfDictionary contextCurrent;

    internal string Name
    {
        get
        {
            return this.contextName;
        }
        set
        {
            this.contextName = value;
        }
    }

    internal PdfDictionary Source
    {
        get
        {
            return this.contextCurrent;
        }
        set
        {
            this.contextCurrent = value;
        }
    }

    internal string Kind
    {
        get
        {
            return this.contextOperater;
        }
        set
        {
            this.contextOperater = value;
        }
    }

    public PdfContentStream(PdfDictionary source, string name)
    {
        this.contextCurrent = source;
        this.contextName = name;
        this.Initialize();
    }
    public OperatorCollection ParseOperators(LanvoDex.Exporting.PdfPageResources resources, System.Collections.Generic.Stack<System.Drawing.Drawing2D.GraphicsState> states)
    {
        if (this.Kind == LanvoDex.Actions.PdfNamedAction.b("", 0))
        {
            PdfStreamContent d = this.contextCurrent as PdfStreamContent;
            d.Decompress();
            ContentStreamParser PdfManualGraphics = new ContentStreamParser(d.GetContentStream().ToArray());
            OperatorCollection contextShape = PdfManualGraphics.Parse();

            return contextShape;
        }
        return null;
    }
    public ItemCollection ParseObject()
    {
        if (this.Kind == LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            PdfStreamContent d = this.contextCurrent as PdfStreamContent;
            d.Decompress();
            ContentParser2 PdfManualGraphics = new ContentParser2(d.GetContentStream().ToArray());
            ItemCollection contextShape = PdfManualGraphics.Parse();

            return contextShape;
        }
        return null;
    }
}

#if LANVODEX_015_OPERATORCOLLECTION_COPY
// Out: the same list as 062 OperationCollection (alias OperatorCollection = OperationCollection, RenamedTypes.PdfCore.cs).
/// <summary>
/// Represents a collection of content shape items. 
/// </summary>
internal class OperatorCollection : System.Collections.IEnumerable
{
    private System.Collections.Generic.List<ContentOperation> operations;

    internal OperatorCollection()
    {
        this.operations = new System.Collections.Generic.List<ContentOperation>();
    }

    public void Add(ContentOperation operation)
    {

        this.operations.Add(operation);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {

        return this.operations.GetEnumerator();
    }
}
#endif
