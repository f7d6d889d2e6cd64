/// <summary>
/// Holds the header, content and meta parts of a session for one sheet model. Each part is created
/// on first access, with the model and this context as its owner. CopyFrom copies only the parts
/// the source has already created.
/// </summary>
internal class SessionContext
{
    private FillFormat2 content;
    private CellValue4 headers;
    private SheetModel model;
    private CellFormat meta;

    internal SessionContext(SheetModel model)
    {
        this.model = model;
    }

    public CellValue4 Headers
    {
        get
        {
            if (headers == null)
            {
                headers = new CellValue4(model, this);
            }
            return headers;
        }
    }

    /// <summary>
    /// Unlike Headers, this returns the field as it is, so the result is null until Headers has
    /// been read or CopyFrom has created it.
    /// </summary>
    internal CellValue4 GetHeaders()
    {
        return headers;
    }

    internal FillFormat2 GetContent()
    {
        return content;
    }

    public FillFormat2 Content
    {
        get
        {
            if (content == null)
            {
                content = new FillFormat2(model, this);
            }
            return content;
        }
    }

    /// <summary>
    /// Meta is built fresh before the source's style is copied into it, while content and headers
    /// go through their getters and reuse any existing instance.
    /// </summary>
    internal void CopyFrom(SessionContext source)
    {
        if (source.content != null)
        {
            Content.CopyFrom(source.content);
        }
        if (source.headers != null)
        {
            Headers.CopyFrom(source.headers);
        }
        if (source.meta != null)
        {
            meta = new CellFormat(model, (object)this, CellKind5.Session);
            meta.CopyStyleFrom(source.meta);
        }
    }

    internal CellFormat Meta
    {
        get
        {
            if (meta == null)
            {
                meta = new CellFormat(model, (object)this, CellKind5.Session);
            }
            return meta;
        }
    }
}
